/*
 * Checks that an expression refers to a value that is present. After parsing and resolving on the
 * blackboard, only the first resolved value counts. A TextValue or an empty result raises a
 * context exception, and otherwise the node returns true when that value is not a NullValue.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;

namespace Talkative
{
    public class IsNotNullNode : Node
    {
        private string value;
        public string Value
        {
            get { return value; }
        }

        private IsNotNullNode() {}

        public IsNotNullNode(string value)
            : base("IsNotNull")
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
                    return context.Exception("Requires a variable, not text. (@IsNotNullNode): Value=" + value);

                return context.Return(!(resolved[0] is NullValue));
            }

            return context.Exception("Requires variable expr. (@IsNotNullNode): Value=" + value);
        }
    }
}
