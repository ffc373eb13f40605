/*
 * Marks itself as the context's pending node and finishes the run. The text is left for the code
 * that reads PendingNode; Execute does not resolve it.
 */
using BehaviorTree;

namespace Talkative
{
    public class SpeakNode: Node
    {
        private string text;
        public string Text
        {
            get { return text; }
        }

        private SpeakNode() {}

        public SpeakNode(string text)
            : base("Speak")
        {
            this.text = text;
        }

        public override FlowControl Execute(IContext context)
        {
            context.PendingNode = this;
            return context.Finish();
        }
    }
}
