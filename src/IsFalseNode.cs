/*
 * Tests that an expression resolves to false. The value is parsed, its variable references are
 * resolved on the blackboard, and the first resolved value is converted to a bool. A NullValue
 * after conversion, a failed conversion or no resolved value ends in a context exception;
 * otherwise the negated bool is returned.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;

namespace Talkative
{
    public class IsFalseNode : Node
    {
        private string value;
        public string Value
        {
            get { return value; }
        }

        private IsFalseNode() {}
        
        public IsFalseNode(string value)
            : base("IsFalse")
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
                // Only the first resolved value is checked; any later ones are ignored.
                IBValue val = resolved[0].ConvertTo(Const.BOOL);
                // A null from ConvertTo skips this block and reaches the generic exception at the
                // end.
                if (val != null)
                {
                    if (val is NullValue)
                        return context.Exception("Expr is not valid or variable is not existed (@IsFalseNode): Value=" + value);

                    return context.Return( !((BoolValue)val).Value );
                }
            }

            return context.Exception("Requires variable expr. (@IsFalseNode): Value=" + value);
        }
    }
}
