/*
 * Indexes a parsed dialog tree. At construction, DialogResource scans the root's direct children
 * once, counts each block kind and collects initializers, quests and triggers. It then sorts the
 * trigger list by ascending Priority with TriggerNodeComparer. Quests go into the trigger list as
 * well, cast to TriggerNode. Dialogs and bubble talks are only counted.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorTree;

namespace Talkative
{
    public class TriggerNodeComparer : IComparer<TriggerNode>
    {
        /// <summary>
        /// Sorts in ascending order, so the lower Priority comes first: priorities 5 and 2 give 3,
        /// which puts 2 ahead. List.Sort is not stable, so triggers of equal priority may end up in
        /// any order.
        /// </summary>
        public int Compare(TriggerNode lhs, TriggerNode rhs)
        {
            return lhs.Priority - rhs.Priority;
        }
    }

    public class DialogResource
    {
        private string filename;
        private RootNode rootNode;

        List<InitializerNode> initializerNodes = new List<InitializerNode>();
        List<QuestNode> questNodes = new List<QuestNode>();
        List<TriggerNode> triggerNodes = new List<TriggerNode>();

        /// <summary>
        /// These are filled by MakeTriggerList. They count every block of a kind, while the lists
        /// hold only the blocks that were accepted.
        /// </summary>
        public int initializerCount = 0;
        public int triggerCount = 0;
        public int questCount = 0;
        public int dialogCount = 0;
        public int bubbleTalkCount = 0;
        public RootNode Root { get { return rootNode; } }
        public List<InitializerNode> Initializers { get { return initializerNodes; } }
        public List<QuestNode> Quests { get { return questNodes; } }
        public List<TriggerNode> Triggers { get { return triggerNodes; } }
        public string Filename { get { return filename;} }

        private DialogResource() { } // Default Ctor for Reflection/IO
        public DialogResource(string filename, RootNode rootNode)
        {
            this.filename = filename;
            this.rootNode = rootNode;
            MakeTriggerList();
        }

        /// <summary>
        /// Classifies children by Node.Name, not by type. A Trigger or Quest enters the lists only
        /// when its first child is named Wait; blocks without one are still counted.
        /// </summary>
        void MakeTriggerList()
        {
            triggerNodes.Clear();
            triggerCount = bubbleTalkCount = dialogCount = 0;
            if (rootNode.Children != null)
            {
                for (int i = 0; i < rootNode.Children.Count; ++i)
                {
                    Node node = rootNode.Children[i];
                    if (node.Name == "Initializer")
                    {
                        initializerCount += 1;
                        initializerNodes.Add((InitializerNode)node);
                    }
                    else if (node.Name == "Trigger")
                    {
                        triggerCount += 1;
                        if (node.GetChildCount() > 0 && node.GetChild(0).Name == "Wait")
                            triggerNodes.Add((TriggerNode)node);
                    }
                    else if (node.Name == "Quest")
                    {
                        questCount += 1;
                        if (node.GetChildCount() > 0 && node.GetChild(0).Name == "Wait")
                        {
                            triggerNodes.Add((TriggerNode)node);
                            questNodes.Add((QuestNode)node);
                        }
                    }
                    else if (node.Name == "Dialog")
                    {
                        dialogCount += 1;
                    }
                    else if (node.Name == "BubbleTalk")
                    {
                        bubbleTalkCount += 1;
                    }
                }
            }
            triggerNodes.Sort(new TriggerNodeComparer());
        }
    }
}
