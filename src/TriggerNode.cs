/*
 * A sequence node that carries trigger settings fixed at construction, plus an event priority and
 * an inheritable flag that can be changed later. The constants name preset values, for example
 * NO_PERIOD 0, ALWAYS_RATIO 100 and INFINITE_COUNT -1. AddChild also records the first Wait child
 * so callers can reach it through WaitNode.
 */
namespace Talkative
{
	public class TriggerNode : BehaviorTree.SequenceNode
	{
		public const int EVENT_PRIORITY_LOW          = 0;
		public const int EVENT_PRIORITY_BELOW_NORMAL = 30;
		public const int EVENT_PRIORITY_NORMAL       = 50;
		public const int EVENT_PRIORITY_ABOVE_NORMAL = 80;
		public const int EVENT_PRIORITY_HIGH         = 100;

		public const int NO_PERIOD = 0;
		public const int ALWAYS_RATIO = 100;
		public const int INFINITE_COUNT = -1;

		private TriggerScope scope;
		public TriggerScope Scope
        {
			get { return scope; }
		}

		private int priority;
		public int Priority
        {
			get { return priority; }
		}

		private int period;
		public int Period
        {
			get { return period; }
		}

		private int ratio;
		public int Ratio
        {
			get { return ratio; }
		}

		private int count;
		public int Count
        {
			get { return count; }
		}

		/// <summary>
		/// eventPriority is not a constructor parameter, so it starts at 0, which equals
		/// EVENT_PRIORITY_LOW, until the setter changes it.
		/// </summary>
		private int eventPriority;
		public int EventPriority
        {
			get { return eventPriority; }
			set { eventPriority = value; }
		}

		private bool inheritable;
		public bool Inheritable
        {
			get { return inheritable; }
			set { inheritable = value; }
		}

		private WaitNode waitNode;
		public WaitNode WaitNode
        {
			get { return waitNode; }
		}

		private TriggerNode() {}
		public TriggerNode(TriggerScope scope, int priority, int period, int ratio, int count, bool inheritable)
            : base("Trigger")
        {
			this.scope = scope;
			this.priority = priority;
			this.period = period;
			this.ratio = ratio;
			this.count = count;
			this.inheritable = inheritable;
		}

		/// <summary>
		/// Every child joins the sequence first. Only the first child named Wait is kept; later
		/// ones are added but not stored. The cast relies on the name, which both WaitNode
		/// constructors set to Wait.
		/// </summary>
		public override void AddChild(BehaviorTree.Node node)
        {
			base.AddChild(node);
			if (node.Name == "Wait" && waitNode == null)
            {
				waitNode = (WaitNode)node;
			}
		}
   }
}
