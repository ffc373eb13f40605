/*
 * Checks that two strings differ by reusing Operators.AreEqual and inverting its answer. EXCEPTION
 * still becomes a context exception with the filled log.
 */
using System;
using BehaviorTree;

namespace Talkative
{
    public class AreNotEqualNode : Node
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

        private AreNotEqualNode() {}
        
        public AreNotEqualNode(string value1, string value2)
            : base("AreNotEqual")
        {
            this.value1 = value1;
            this.value2 = value2;
        }
        
        public override FlowControl Execute(IContext context)
        {
            string log = string.Empty;
            Operators.OpResult opResult = Operators.AreEqual(context.Blackboard, value1, value2, "AreNotEqualNode", ref log);

            if (opResult == Operators.OpResult.EXCEPTION)
                return context.Exception(log);

            // This is the inversion: Success, meaning equal, returns false, and any other
            // non-EXCEPTION result returns true.
            return context.Return(opResult != Operators.OpResult.Success);
        }
    }
}
