using System.Collections.Generic;
using Core;
using GameMessages;

namespace BehaviorTree
{
    /// <summary>
    /// What a node's Execute gives, and what Executor.Run gives back to the caller.
    /// </summary>
    public enum FlowControl
    {
        /// <summary>The node is done: its result goes to its parent.</summary>
        Return,
        /// <summary>The node is done with its result, and the run pauses after handing it on.</summary>
        Suspend,
        /// <summary>The node is not done: the next Run executes it again.</summary>
        Yield,
        /// <summary>The whole run ends here.</summary>
        Finish,
        /// <summary>The run ends with an error.</summary>
        Exception,
    }

    public interface IContext
    {
        Blackboard Blackboard { get; }
        Node PendingNode { get; set; }
        FlowControl Return(bool result);
        FlowControl ReturnAndSuspend(bool result);
        FlowControl Yield();
        FlowControl Finish();
        FlowControl Exception(string message);
    }

    /// <summary>
    /// One run of a tree: its blackboard, the node left for the caller, and which composites are
    /// running at which child.
    /// </summary>
    public class Context : IContext
    {
        private Blackboard blackboard = new Blackboard();
        private Node pendingNode;
        private Node currentNode;
        private Node rootNode;
        private bool isOver;
        private bool lastResult;
        private Dictionary<Node, int> childIndices = new Dictionary<Node, int>();

        public Blackboard Blackboard { get { return blackboard; } }

        public Node PendingNode
        {
            get { return pendingNode; }
            set { pendingNode = value; }
        }

        /// <summary>
        /// The node whose Execute gave the last flow control.
        /// </summary>
        public Node CurrentNode { get { return currentNode; } }

        internal Node RootNode { get { return rootNode; } }
        internal bool IsOver { get { return isOver; } }
        internal bool LastResult { get { return lastResult; } }

        public Context() { }

        public FlowControl Return(bool result)
        {
            lastResult = result;
            return FlowControl.Return;
        }

        public FlowControl ReturnAndSuspend(bool result)
        {
            lastResult = result;
            return FlowControl.Suspend;
        }

        public FlowControl Yield()
        {
            return FlowControl.Yield;
        }

        public FlowControl Finish()
        {
            return FlowControl.Finish;
        }

        public FlowControl Exception(string message)
        {
            Debug.LogError(MessageType.Talkative, message);
            return FlowControl.Exception;
        }

        internal void Start(Node root)
        {
            rootNode = root;
        }

        internal void End()
        {
            isOver = true;
            childIndices.Clear();
        }

        /// <summary>
        /// A composite is running while it holds a child index here.
        /// </summary>
        internal bool IsRunning(Node node)
        {
            return childIndices.ContainsKey(node);
        }

        internal int GetChildIndex(Node node)
        {
            int index;
            return childIndices.TryGetValue(node, out index) ? index : 0;
        }

        /// <summary>
        /// Executes a node and applies its Out modifier once it is done with a result.
        /// </summary>
        internal FlowControl Execute(Node node)
        {
            currentNode = node;
            FlowControl flow = node.Execute(this);
            if ((flow == FlowControl.Return || flow == FlowControl.Suspend) && !IsRunning(node))
            {
                switch (node.OutModifier)
                {
                    case NodeModifier.True: lastResult = true; break;
                    case NodeModifier.False: lastResult = false; break;
                    case NodeModifier.Not: lastResult = !lastResult; break;
                }
            }
            return flow;
        }

        /// <summary>
        /// Executes the parent's child at index; true when the child is done with a result for the
        /// parent.
        /// </summary>
        internal bool ExecuteChild(Node parent, int index, out FlowControl flow)
        {
            childIndices[parent] = index;
            Node child = parent.GetChild(index);
            flow = Execute(child);
            return (flow == FlowControl.Return || flow == FlowControl.Suspend) && !IsRunning(child);
        }

        /// <summary>
        /// Pauses a composite that is not done; the next run goes on at the given child.
        /// </summary>
        internal FlowControl Pause(Node node, int nextIndex)
        {
            childIndices[node] = nextIndex;
            return FlowControl.Suspend;
        }

        /// <summary>
        /// Ends a composite with its result, handed on with the flow control of its last child.
        /// </summary>
        internal FlowControl Done(Node node, bool result, FlowControl flow)
        {
            childIndices.Remove(node);
            lastResult = result;
            return flow;
        }
    }

    public static class Executor<T> where T : Context, new()
    {
        public static T CreateContext(Node root)
        {
            T context = new T();
            context.Start(root);
            return context;
        }

        /// <summary>
        /// Runs from where the context stopped until a node suspends, yields, finishes or raises
        /// an exception, or until the root returns. A run that is over gives Finish.
        /// </summary>
        public static FlowControl Run(T context)
        {
            if (context.IsOver)
                return FlowControl.Finish;

            FlowControl flow = context.Execute(context.RootNode);
            if (flow == FlowControl.Yield || (flow == FlowControl.Suspend && context.IsRunning(context.RootNode)))
                return flow;

            context.End();
            return flow;
        }
    }
}
