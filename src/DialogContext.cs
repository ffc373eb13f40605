/*
 * Extends the behavior-tree Context with the node a dialog started from and four optional
 * callbacks, one for each of the log, wait, character-state and signal node kinds.
 */
using Core;
using BehaviorTree;

namespace Talkative
{
    public class DialogContext : Context
    {
        public Node StartNode { get; set; }
        public Func<DialogContext, LogNode, bool> OnLog { get; set; }
        public Func<DialogContext, WaitNode, bool> OnWait { get; set; }
        public Func<DialogContext, WaitForCharacterStateNode, bool> OnWaitForCharacterState { get; set; }
        public Func<DialogContext, WaitForSignalNode, bool> OnWaitForSignal { get; set; }

        public DialogContext() { }

        /// <summary>
        /// Sets all four callbacks back to null and leaves StartNode as it is.
        /// </summary>
        public void ResetNodeHandlers()
        {
            OnLog = null;
            OnWait = null;
            OnWaitForCharacterState = null;
            OnWaitForSignal = null;
        }
    }
}
