/*
 * Checks that an expression refers to a null value. After parsing and resolving on the blackboard,
 * only the first resolved value counts. A TextValue or an empty result raises a context exception,
 * and otherwise the node returns true exactly when that value is a NullValue.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;

namespace Talkative
{
    public class IsNullNode : Node
    {
        private string value;
        public string Value
        {
            get { return value; }
        }

        private IsNullNode() {}
        
        public IsNullNode(string value)
            : base("IsNull")
        {
            this.value = value;
        }

        public override FlowControl Execute(IContext context)
        {
            VariableExprParser parser = context.Blackboard.ExprParser;
            parser.Parse(value, false);
            parser.ResolveVariableRef(context.Blackboard, value);

            List<IBValue> resolved = parser.GetResolvedValues();
            if (resolved.Count > 0)
            {
                // Plain text is rejected outright instead of being treated as a non-null value.
                if (resolved[0] is TextValue)
                    return context.Exception("Requires a variable, not text. (@IsNullNode): Value=" + value);

                return context.Return(resolved[0] is NullValue);
            }

            return context.Exception("Requires variable expr. (@IsNullNode): Value=" + value);
        }
    }
}
