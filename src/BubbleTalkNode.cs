/*
 * Defines a selector node for speech bubbles whose id, priority, speaker and timeout are set once
 * in the public constructor and then exposed read-only.
 */
namespace Talkative
{
    using BehaviorTree;

    public class BubbleTalkNode : SelectorNode
    {
        private string id;
        public string ID { get { return this.id; } }

        private int priority;
        public int Priority { get { return this.priority; } }

        private string speaker;
        public string Speaker { get { return this.speaker; } }

        private float timeout;
        public float Timeout { get { return this.timeout; } }

        private BubbleTalkNode()
            : base() { }

        /// <summary>
        /// Passes the fixed name "BubbleTalk" to the base class and stores every argument
        /// unchecked, so null ids or negative timeouts are kept as given.
        /// </summary>
        public BubbleTalkNode(string id, int priority, string speaker, float timeout)
            : base("BubbleTalk")
        {
            this.id = id;
            this.priority = priority;
            this.speaker = speaker;
            this.timeout = timeout;
        }
    }
}
