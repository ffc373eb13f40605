/*
 * Loads a script through DialogStorage with a file-reading resource and drives Talkative's clock
 * from a stopwatch. It prints the script's counts and triggers, then runs each initializer to its
 * end. With a second argument it runs the dialog or bubble of that ID, or else every trigger whose
 * wait mask shares a bit with that event. RunNode is the caller's loop: suspended nodes are shown
 * and resumed, yields sleep and retry, and a finished run with a pending choice or Continue starts
 * a new context at the referenced node.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BehaviorTree;
using Talkative;

/// <summary>
/// Reads a script file for DialogStorage.Load.
/// </summary>
public class FileResource : Core.IResource
{
    /// <summary>
    /// Reads the whole file at once, so a missing or unreadable file throws from here into Load.
    /// </summary>
    public string OpenText(string filename)
    {
        return File.ReadAllText(filename);
    }

    /// <summary>
    /// Nothing to release, since File.ReadAllText opens and closes the file itself.
    /// </summary>
    public void Close() { }
}

/// <summary>
/// Does the game's part: reads a script file, feeds the clock, runs the initializers, then a
/// dialog or bubble by its ID, or the triggers and quests that wait for an event.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: dotnet run --project example -- <script.xml> [<dialog or bubble ID> | <event>]");
            return 1;
        }

        Stopwatch clock = Stopwatch.StartNew();
        // Timed nodes see seconds since start-up as a float.
        Talkative.Time.SetTimeGetter(() => (float)clock.Elapsed.TotalSeconds);

        DialogStorage storage = new DialogStorage();
        // Any result but OK exits with 1 before anything runs.
        if (storage.Load<FileResource>(args[0]) != DialogResult.OK)
            return 1;
        // The script is fetched by the same path it was loaded under.
        DialogResource script = storage.GetDialog(args[0]);

        Console.WriteLine("Initializers {0}, triggers {1}, quests {2}, dialogs {3}, bubbles {4}",
            script.initializerCount, script.triggerCount, script.questCount, script.dialogCount, script.bubbleTalkCount);
        foreach (TriggerNode trigger in script.Triggers)
            Console.WriteLine("  {0} waits for {1}: priority {2}, event priority {3}",
                trigger, trigger.WaitNode.EventBitMask, trigger.Priority, trigger.EventPriority);

        // Initializers run first, each in its own context, before any dialog or event.
        foreach (InitializerNode initializer in script.Initializers)
            RunNode(script.Root, initializer);

        if (args.Length < 2)
            return 0;

        // An ID is tried first, so an argument names an event only when no node has that ID.
        Node node = DialogExecutor.FindNode(script.Root, args[1]);
        EventBits bits;
        if (node != null)
            RunNode(script.Root, node);
        else if (Enum.TryParse(args[1], out bits))
        {
            foreach (TriggerNode trigger in script.Triggers)
            {
                // Enum.TryParse also reads comma-joined names or a number, so one argument can
                // raise several bits, and a trigger runs if any bit overlaps; triggers run in
                // listed order, and the printed priorities are not used here.
                if ((trigger.WaitNode.EventBitMask & bits) == 0)
                    continue;
                Console.WriteLine("> " + trigger);
                RunNode(script.Root, trigger);
            }
        }
        else
        {
            Console.WriteLine("No dialog, bubble or event named " + args[1]);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// The caller's loop: shows what suspends, waits on a yield, and goes on where a choice or a
    /// Continue points.
    /// </summary>
    static void RunNode(Node root, Node node)
    {
        DialogContext context = DialogExecutor.CreateContext(node);
        while (true)
        {
            FlowControl flow = DialogExecutor.Run(context);
            // Suspend means a node paused after its result, so the current node is shown and the
            // next Run resumes after it.
            if (flow == FlowControl.Suspend)
            {
                Show(context, context.CurrentNode);
                continue;
            }
            if (flow == FlowControl.Yield)
            {
                // Yield means the node is not done; the short sleep lets the clock advance instead
                // of spinning.
                Thread.Sleep(50);
                continue;
            }
            // Return, Exception, or a Finish with no pending node all end this dialog.
            if (flow != FlowControl.Finish || context.PendingNode == null)
                return;

            string refID = null;
            Node pending = context.PendingNode;
            if (pending is ChooseNode)
            {
                ChooseNode choose = (ChooseNode)pending;
                Console.WriteLine(choose.Text);
                for (int i = 0; i < choose.Count; ++i)
                    Console.WriteLine("  {0}. {1}", i + 1, choose.Labels[i]);
                int chosen;
                string line = Console.ReadLine();
                // End of input, non-numeric text or a number outside 1..Count ends the dialog;
                // with three labels, "2" picks RefIDs[1].
                if (line == null || !int.TryParse(line, out chosen) || chosen < 1 || chosen > choose.Count)
                    return;
                refID = choose.RefIDs[chosen - 1];
            }
            else if (pending is ContinueNode)
                refID = ((ContinueNode)pending).RefID;
            else
                Show(context, pending);

            // A pending node that is neither a choice nor a Continue is shown and leaves refID
            // null, so the loop ends; an unknown RefID ends it too.
            Node next = (refID != null) ? DialogExecutor.FindNode(root, refID) : null;
            if (next == null)
                return;
            context = DialogExecutor.CreateContext(next);
        }
    }

    /// <summary>
    /// Node types not listed here print nothing.
    /// </summary>
    static void Show(DialogContext context, Node node)
    {
        Blackboard blackboard = context.Blackboard;
        if (node is SayNode)
            Console.WriteLine(blackboard.GetStringFromExpr(((SayNode)node).Text));
        else if (node is SpeakNode)
            Console.WriteLine(blackboard.GetStringFromExpr(((SpeakNode)node).Text));
        else if (node is SpeakAndWaitNode)
        {
            SpeakAndWaitNode speak = (SpeakAndWaitNode)node;
            Console.WriteLine("{0} (for {1}, then {2})", blackboard.GetStringFromExpr(speak.Text), speak.Value, speak.RefID);
        }
        else if (node is EventNode)
        {
            EventNode e = (EventNode)node;
            Console.WriteLine("Event {0} Actor={1} Param={2}", e.ID, e.Actor, e.Param);
        }
    }
}
