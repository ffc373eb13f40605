using System.Collections.Generic;

namespace BehaviorTree
{
    /// <summary>
    /// Applied to a node's result before its parent sees it: True and False force it, Not
    /// inverts it.
    /// </summary>
    public enum NodeModifier
    {
        None,
        True,
        False,
        Not,
    }

    /// <summary>
    /// A node of a behaviour tree. A leaf overrides Execute; SequenceNode and SelectorNode run
    /// their children.
    /// </summary>
    public abstract class Node
    {
        protected string nodeName;
        protected Node parent;
        private List<Node> children;
        private int depth;

        private NodeModifier outModifier = NodeModifier.None;
        public NodeModifier OutModifier
        {
            get { return outModifier; }
            protected set { outModifier = value; }
        }

        public string Name { get { return nodeName; } }

        /// <summary>
        /// Null until the first child is added.
        /// </summary>
        public List<Node> Children { get { return children; } }

        protected Node()
            : this(string.Empty)
        {
        }

        protected Node(string name)
        {
            nodeName = name;
        }

        public virtual void AddChild(Node node)
        {
            if (children == null)
                children = new List<Node>();
            children.Add(node);
            node.parent = this;
            node.SetDepth(depth + 1);
        }

        public int GetChildCount()
        {
            return (children == null) ? 0 : children.Count;
        }

        public Node GetChild(int index)
        {
            return children[index];
        }

        public void SetDepth(int depth)
        {
            this.depth = depth;
        }

        public virtual FlowControl Execute(IContext context)
        {
            return context.Return(true);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Runs its children in order until one returns false; true when all return true.
    /// </summary>
    public class SequenceNode : Node
    {
        public SequenceNode()
            : base()
        {
        }

        public SequenceNode(string name)
            : base(name)
        {
        }

        public override FlowControl Execute(IContext context)
        {
            Context ctx = (Context)context;
            FlowControl flow = FlowControl.Return;
            for (int i = ctx.GetChildIndex(this); i < GetChildCount(); ++i)
            {
                // A child that suspended with its result pauses the run before the next child.
                if (flow == FlowControl.Suspend)
                    return ctx.Pause(this, i);
                if (!ctx.ExecuteChild(this, i, out flow))
                    return flow;
                if (!ctx.LastResult)
                    return ctx.Done(this, false, flow);
            }
            return ctx.Done(this, true, flow);
        }
    }

    /// <summary>
    /// Runs the children that GetNextChildIndex names until one returns true; false when the
    /// index runs out.
    /// </summary>
    public class SelectorNode : Node
    {
        public SelectorNode()
            : base()
        {
        }

        public SelectorNode(string name)
            : base(name)
        {
        }

        /// <summary>
        /// 0 first, then the index after the child that returned false.
        /// </summary>
        protected virtual int GetNextChildIndex(IContext context, bool isFirstTime)
        {
            return isFirstTime ? 0 : ((Context)context).GetChildIndex(this) + 1;
        }

        public override FlowControl Execute(IContext context)
        {
            Context ctx = (Context)context;
            FlowControl flow = FlowControl.Return;
            int i = ctx.IsRunning(this) ? ctx.GetChildIndex(this) : GetNextChildIndex(context, true);
            while (i >= 0 && i < GetChildCount())
            {
                if (flow == FlowControl.Suspend)
                    return ctx.Pause(this, i);
                if (!ctx.ExecuteChild(this, i, out flow))
                    return flow;
                if (ctx.LastResult)
                    return ctx.Done(this, true, flow);
                i = GetNextChildIndex(context, false);
            }
            return ctx.Done(this, false, flow);
        }
    }
}
