/*
 * Two leaf nodes for dialog scripts. The continue node stores itself as the context's pending node
 * and then finishes the run. The event node carries an ID, actor and parameter, and suspends the
 * run with a true result.
 */
namespace Talkative
{
	using BehaviorTree;

	public class ContinueNode : Node
	{
		private string refID;

		public string RefID { get { return refID; } }

		private ContinueNode()
			: base()
		{
		}

		public ContinueNode(string refID)
			: base("Continue")
		{
			this.refID = refID;
		}

		public override FlowControl Execute(IContext context)
		{
			// The pending node is assigned before Finish is called, so it is already set when the
			// finish runs and RefID can be read from it.
			context.PendingNode = this;
			return context.Finish();
		}
	}

	public class EventNode : Node
	{
		private string eventID;
		private string actor;
		private string parameter;

		public string ID { get { return eventID; } }
		public string Actor { get { return actor; } }
		public string Param { get { return parameter; } }

		private EventNode()
			: base()
		{
		}

		public EventNode(string eventID, string actor, string parameter)
			: base("Event")
		{
			this.eventID = eventID;
			this.actor = actor;
			this.parameter = parameter;
		}

		public override FlowControl Execute(IContext context)
		{
			return context.ReturnAndSuspend(true);
		}
	}
}
