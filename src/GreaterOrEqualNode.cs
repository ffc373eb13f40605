/*
 * A numeric comparison node that passes both strings and CompareOp.GreaterEqual to
 * Operators.CompareNumber together with the blackboard. EXCEPTION becomes a context exception
 * carrying the filled log, Success returns true, and any other result returns false.
 */
using System;
using BehaviorTree;

namespace Talkative
{
    public class GreaterOrEqualNode : Node
    {
        private string value1;
        public string Value1
        {
            get { return value1; }
        }
        
        private string value2;
        public string Value2
        {
            get { return value2; }
        }

        private GreaterOrEqualNode() {}
        
        public GreaterOrEqualNode(string value1, string value2)
            : base("GreaterOrEqual")
        {
            this.value1 = value1;
            this.value2 = value2;
        }

        public override FlowControl Execute(IContext context)
        {
            // log is filled by ref inside CompareNumber and used only when the result is
            // EXCEPTION.
            string log = string.Empty;
            Operators.OpResult opResult = Operators.CompareNumber(context.Blackboard, value1, value2, Operators.CompareOp.GreaterEqual, "GreaterOrEqualNode", ref log);

            if (opResult == Operators.OpResult.EXCEPTION)
                return context.Exception(log);

            return context.Return(opResult == Operators.OpResult.Success);
        }
    }
}
