/*
 * Defines three tree nodes that carry read-only data set once in their constructors: a dialog
 * sequence with id, priority, speaker and hide settings, a sequence holding only an id, and a
 * selector that picks a child at random. Each passes a fixed name to its base class and stores its
 * arguments unchecked. Only the random selector changes base behaviour, by overriding how the next
 * child index is chosen.
 */
namespace Talkative
{
    using System;

    using BehaviorTree;

    public class DialogNode : SequenceNode
    {
        private string id;
        public string ID { get { return this.id; } }

        private int priority;
        public int Priority { get { return this.priority; } }

        private string speaker;
        public string Speaker { get { return this.speaker; } }

        private float autoHide;
        public float AutoHide { get { return this.autoHide; } }

        private bool touchHide;
        public bool TouchHide { get { return this.touchHide; } }

        private DialogNode()
            : base() { }

        public DialogNode(string id, int priority, string speaker, float autoHide, bool touchHide)
            : base("Dialog")
        {
            this.id = id;
            this.priority = priority;
            this.speaker = speaker;
            this.autoHide = autoHide;
            this.touchHide = touchHide;
        }
    }

    // Helper nodes

    public class SeqNode : SequenceNode
    {
        private string id;
        public string ID { get { return this.id; } }

        private SeqNode()
            : base() { }

        public SeqNode(string id)
            : base("Seq")
        {
            this.id = id;
        }
    }

    /// <summary>
    /// RandNode is a selector that tries only one of the child nodes a time and it shuffles which
    /// node it tries first.
    /// </summary>
    public class RandNode : SelectorNode
    {
        private string id;
        public string ID { get { return this.id; } }

        private string value;
        public string Value { get { return this.value; } }

        /// <summary>
        /// Each RandNode owns a separate generator, created along with the instance.
        /// </summary>
        private Random rand = new Random();

        private RandNode()
            : base() { }

        public RandNode(string id, string value)
            : base("Rand")
        {
            this.id = id;
            this.value = value;
        }

        protected override int GetNextChildIndex(IContext context, bool isFirstTime)
        {
            var childCount = base.GetChildCount();
            // Only a first-time request with at least one child yields an index; the upper bound
            // of Next is exclusive, so with three children it returns 0, 1 or 2.
            if (isFirstTime && (childCount > 0))
            {
                return rand.Next(0, childCount);
            }

            // Every later request, and any request when there are no children, returns -1 instead
            // of another child index.
            return -1;
        }
    }
}
