/*
 * Selector node tagged "Until" whose out modifier is set at construction.
 */
namespace Talkative
{
	using BehaviorTree;

	public class UntilNode : SelectorNode
	{
		public UntilNode(NodeModifier outModifier)
			: base("Until")
		{
			OutModifier = outModifier;
		}
	}
}
