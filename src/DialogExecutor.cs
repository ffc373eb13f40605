/*
 * Wraps the generic Executor for dialog trees. It creates a DialogContext for a tree and records
 * the root as its start node, runs that context, and offers a lookup of a node by ID. The lookup
 * tests IDs on only four node kinds and returns the first match in depth-first pre-order.
 */
using Core;
using BehaviorTree;

namespace Talkative
{
    public static class DialogExecutor
    {
        public static DialogContext CreateContext(Node root)
        {
            DialogContext newContext = Executor<DialogContext>.CreateContext(root);
            newContext.StartNode = root;
            return newContext;
        }

        public static FlowControl Run(DialogContext context)
        {
            return Executor<DialogContext>.Run(context);
        }

        public static Node FindNode(Node root, string id)
        {
            return FindNodeRecursively(root, id);
        }

        /// <summary>
        /// Searches depth-first in pre-order: the node is tested before its children, and children
        /// are visited in list order, so when IDs are duplicated the first one met wins. Nodes of
        /// other kinds are never matched, but their children are still searched. Returns null when
        /// nothing matches.
        /// </summary>
        static Node FindNodeRecursively(Node node, string id)
        {
            if (node is BubbleTalkNode)
            {
                if (((BubbleTalkNode)node).ID == id)
                    return node;
            }
            else if (node is DialogNode)
            {
                if (((DialogNode)node).ID == id)
                    return node;
            }
            else if (node is SeqNode)
            {
                if (((SeqNode)node).ID == id)
                    return node;
            }
            else if (node is RandNode)
            {
                if (((RandNode)node).ID == id)
                    return node;
            }

            if (node.Children != null)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    Node child = node.Children[i];
                    var found = FindNodeRecursively(child, id);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
    }
}
