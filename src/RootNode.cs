/*
 * Root of a dialog tree: a sequence node fixed at depth zero.
 */
using BehaviorTree;

namespace Talkative
{
    public class RootNode : SequenceNode
    {
        public RootNode() : base()
        {
            this.SetDepth(0);
        }
    }
}
