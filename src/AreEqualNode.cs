/*
 * Checks whether two strings are equal by calling Operators.AreEqual with the context's
 * blackboard. An EXCEPTION result turns into a context exception that carries the log text
 * Operators wrote. Any other result returns true only on Success.
 */
using System;
using BehaviorTree;

namespace Talkative
{
    public class AreEqualNode : Node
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

        private AreEqualNode() {}

        public AreEqualNode(string value1, string value2)
            : base("AreEqual")
        {
            this.value1 = value1;
            this.value2 = value2;
        }

        public override FlowControl Execute(IContext context)
        {
            string log = string.Empty;
            // log starts empty and is passed by ref so Operators can fill it; it is read only on
            // the EXCEPTION path.
            Operators.OpResult opResult = Operators.AreEqual(context.Blackboard, value1, value2, "AreEqualNode", ref log);

            if (opResult == Operators.OpResult.EXCEPTION)
                return context.Exception(log);

            return context.Return(opResult == Operators.OpResult.Success);
        }
    }
}
