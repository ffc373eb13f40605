/*
 * Holds a line to speak with a value and a reference ID. Execute makes this node the context's
 * pending node and finishes the run. Execute itself reads none of the three fields, so they serve
 * whatever handles PendingNode afterwards.
 */
namespace Talkative
{
    public class SpeakAndWaitNode: BehaviorTree.Node
    {
        private string text;
        public string Text
        {
            get { return text; }
        }

        private string value;
        public string Value
        {
            get { return value; }
        }

        private string refID;
        public string RefID
        {
            get { return refID; }
        }

        private SpeakAndWaitNode() {}

        public SpeakAndWaitNode(string text, string value, string refID)
            : base("SpeakAndWait")
        {
            this.text = text;
            this.value = value;
            this.refID = refID;
        }

        public override BehaviorTree.FlowControl Execute(BehaviorTree.IContext context)
        {
            context.PendingNode = this;
            return context.Finish();
        }
    }
}
