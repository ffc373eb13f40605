/*
 * Execute returns true and suspends the tree through ReturnAndSuspend, unlike SpeakNode, which
 * parks itself as PendingNode. Execute does not read the stored text.
 */
using BehaviorTree;

namespace Talkative
{
    public class SayNode: Node
    {
        private string text;
        public string Text
        {
            get { return text; }
        }

        private SayNode() {}

        public SayNode(string text)
            : base("Say")
        {
            this.text = text;
        }

        public override FlowControl Execute(IContext context)
        {
            return context.ReturnAndSuspend(true);
        }
    }
}
