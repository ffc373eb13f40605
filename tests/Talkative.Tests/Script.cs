using System;
using System.Collections.Generic;
using System.IO;
using BehaviorTree;
using Talkative;
using Xunit;

// The tests swap the console and share the static variables, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talkative.Tests
{
    internal static class Script
    {
        public static DialogResource Load(string xml)
        {
            return new DialogStorage().LoadFromString("<Script>" + xml + "</Script>", "test");
        }

        public static DialogContext Context(DialogResource script, string id)
        {
            return DialogExecutor.CreateContext(DialogExecutor.FindNode(script.Root, id));
        }

        /// <summary>
        /// Runs the context as the caller's loop does until it stops: each suspended Say's text
        /// (references filled) or node name, then the last flow control and any pending node.
        /// </summary>
        public static string Transcript(DialogContext context)
        {
            List<string> lines = new List<string>();
            FlowControl flow;
            while ((flow = DialogExecutor.Run(context)) == FlowControl.Suspend)
            {
                SayNode say = context.CurrentNode as SayNode;
                lines.Add(say != null ? context.Blackboard.GetStringFromExpr(say.Text) : context.CurrentNode.Name);
            }
            lines.Add(flow + (context.PendingNode != null ? ":" + context.PendingNode.Name : ""));
            return string.Join("|", lines);
        }

        /// <summary>
        /// Runs a dialog made of the body, with a bool variable f that is false.
        /// </summary>
        public static string Run(string body, out DialogContext context)
        {
            context = Context(Load("<Dialog ID=\"T\"><Set N=\"f\" V=\"false\" Type=\"Bool\"/>" + body + "</Dialog>"), "T");
            return Transcript(context);
        }

        public static string Run(string body)
        {
            DialogContext context;
            return Run(body, out context);
        }

        /// <summary>
        /// What the action writes to standard output and standard error.
        /// </summary>
        public static string Log(Action action)
        {
            TextWriter output = Console.Out, error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            Console.SetError(log);
            try { action(); }
            finally { Console.SetOut(output); Console.SetError(error); }
            return log.ToString();
        }

        public static IBValue Value(DialogContext context, string name)
        {
            IBVariable variable = context.Blackboard.GetVar(name);
            return variable != null ? variable.GetValue() : null;
        }
    }
}
