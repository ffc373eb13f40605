/*
 * Logs a dialog message and returns true.
 */
using Core;
using GameMessages;
using BehaviorTree;

namespace Talkative
{
    public class LogNode : Node
    {
        private string value;
        public string Value
        {
            get { return value; }
        }

        private LogNode() { }

        public LogNode(string value)
            : base("Log")
        {
            this.value = value;
        }
        
        public override FlowControl Execute(IContext ctx)
        {
            // The context is treated as a DialogContext, which supplies OnLog.
            DialogContext dlgCtx = ctx as DialogContext;

            // An OnLog handler receives the context and this node and replaces the default output.
            // Without a handler, the blackboard turns the value expression into a string, which is
            // written to the debug log under the Talkative message type.
            if (dlgCtx.OnLog != null)
            {
                dlgCtx.OnLog(dlgCtx, this);
            }
            else
            {
                Debug.Log(MessageType.Talkative, dlgCtx.Blackboard.GetStringFromExpr(value));
            }
            return dlgCtx.Return(true);
        }
    }
}
