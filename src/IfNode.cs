/*
 * Sequence node tagged "If" whose out modifier is set at construction.
 */
namespace Talkative
{
	using BehaviorTree;

	public class IfNode : SequenceNode
	{
		public IfNode(NodeModifier outModifier)
			: base("If")
		{
			OutModifier = outModifier;
		}
	}
}
