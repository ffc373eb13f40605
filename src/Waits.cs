/*
 * Wait nodes yield until a condition holds and then return true; a sequence node tagged
 * "Initializer" is included alongside them. The seconds wait keeps its start time on the node
 * between calls. The character-state and signal waits ask a DialogContext callback on every call
 * and finish at once when no callback is set.
 */
namespace Talkative
{
	using BehaviorTree;

	public class WaitForSecondsNode : Node
	{
		private float seconds;
		private bool waiting;
		private float startTime;

		private WaitForSecondsNode()
			: base()
		{
		}

		public WaitForSecondsNode(float secs)
			: base("WaitForSeconds")
		{
			seconds = secs;
		}

		/// <summary>
		/// The first call records the start time and yields, and later calls compare elapsed time.
		/// For example, with seconds 2 and a start at 10, the node still yields at 12 because 2 is
		/// not greater than 2, and at 12.1 it returns true. It then clears waiting, so the next
		/// execution starts a new wait.
		/// </summary>
		public override FlowControl Execute(IContext context)
		{
			if (!waiting)
			{
				waiting = true;
				startTime = Time.time;
				return context.Yield();
			}
			else
			{
				if (waiting)
				{
					float dt = Time.time - startTime;
					if (dt > seconds)
					{
						waiting = false;
						return context.Return(true);
					}
				}
				return context.Yield();
			}
		}
	}

	public class WaitForCharacterStateNode : Node
	{
		private string state;

		public string State { get { return state; } }

		private WaitForCharacterStateNode()
			: base()
		{
		}

		public WaitForCharacterStateNode(string state)
			: base("WaitForCharacterState")
		{
			this.state = state;
		}

		public override FlowControl Execute(IContext ctx)
		{
			// ctx must be a DialogContext, because the as cast gives null otherwise.
			DialogContext context = ctx as DialogContext;

			if (context.OnWaitForCharacterState != null)
			{
				if (!context.OnWaitForCharacterState(context, this))
				{
					return context.Yield();
				}
			}

			return context.Return(true);
		}
	}

	public class WaitForSignalNode : Node
	{
		public WaitForSignalNode()
			: base("WaitForSignal")
		{
		}

		public override FlowControl Execute(IContext ctx)
		{
			DialogContext context = ctx as DialogContext;

			if (context.OnWaitForSignal != null)
			{
				// A false result from the callback keeps the node yielding, and it asks the
				// callback again on the next call.
				if (!context.OnWaitForSignal(context, this))
				{
					return context.Yield();
				}
			}

			return context.Return(true);
		}
	}

	public class InitializerNode : SequenceNode
	{
		public InitializerNode()
			: base("Initializer")
		{
		}
	}
}
