/*
 * Removes the named variable from the blackboard and returns true. The name goes to UnsetVar as
 * written, without the expression parsing that SetNode applies to its target.
 */
using BehaviorTree;

namespace Talkative
{
    public class UnsetNode : Node
    {
        private string name;
        public string VarName
        {
            get { return name; }
        }

        private UnsetNode() {}

        public UnsetNode(string name)
            : base("Unset")
        {
            this.name = name;
        }

        public override FlowControl Execute(IContext context)
        {
            context.Blackboard.UnsetVar(VarName);
            return context.Return(true);
        }
    }
}
