/*
 * Runs loaded scripts through DialogExecutor and checks the flow control each call returns, the
 * node it stops at and the transcript. Each Run call resumes where the previous one stopped: Say
 * and Event suspend, timed and handler-driven waits yield, Choose, Continue and Speak finish with
 * a pending node, and a failure at the top gives Return. Handlers set on the context answer for
 * waits, signals, character states and logs. The Time getter is replaced so that waits by seconds
 * can be traced with fixed clock values.
 */
using System.Collections.Generic;
using BehaviorTree;
using Xunit;

namespace Talkative.Tests
{
    public class RunningTests
    {
        [Fact]
        public void ADialogSuspendsAtEachSayAndEventAndFinishesAtAChoice()
        {
            DialogResource script = Script.Load(
                "<Dialog ID='T'><S>Hi</S><Event ID='Gift' Actor='baker' Param='bread'/><Seq ID='S'><Say>In seq</Say></Seq>" +
                "<Choose><S>Pick, {n}</S><Option RefID='A' EventID='e1' Param='p1' DisableIf='x'>One</Option><Option RefID='B'>Two</Option></Choose>" +
                "<S>Never</S></Dialog>");
            DialogContext context = Script.Context(script, "T");

            // Each Run resumes after the node where the previous call suspended.
            Assert.Equal(FlowControl.Suspend, DialogExecutor.Run(context));
            Assert.Equal("Hi", ((SayNode)context.CurrentNode).Text);
            Assert.Equal(FlowControl.Suspend, DialogExecutor.Run(context));
            EventNode gift = (EventNode)context.CurrentNode;
            Assert.Equal(new[] { "Gift", "baker", "bread" }, new[] { gift.ID, gift.Actor, gift.Param });
            // A Seq is not a stop of its own; its child Say is the next place the run suspends.
            Assert.Equal(FlowControl.Suspend, DialogExecutor.Run(context));
            Assert.Equal("In seq", ((SayNode)context.CurrentNode).Text);
            // Set before the Choose is reached, and the question's text reads it.
            context.Blackboard.SetVar("n", new PrimitiveVariable(new StringValue("Bo")));
            // A Choose ends the run and is kept as the pending node; the Say after it is never
            // reached.
            Assert.Equal(FlowControl.Finish, DialogExecutor.Run(context));

            ChooseNode choose = (ChooseNode)context.PendingNode;
            Assert.Equal("Pick, Bo", choose.Text);
            Assert.Equal(new[] { "One", "Two" }, choose.Labels);
            Assert.Equal(new[] { "A", "B" }, choose.RefIDs);
            // An option without EventID, Param or DisableIf gives an empty string, not null.
            Assert.Equal(new[] { "e1", "" }, choose.EventIDs);
            Assert.Equal(new[] { "p1", "" }, choose.Params);
            Assert.Equal(new[] { "x", "" }, choose.DisableIfs);
            // Running a finished context again still gives Finish.
            Assert.Equal(FlowControl.Finish, DialogExecutor.Run(context));

            // The question is resolved again from the variables of the run that reaches it.
            DialogContext again = Script.Context(script, "T");
            again.Blackboard.SetVar("n", new PrimitiveVariable(new StringValue("Al")));
            Assert.Equal("Hi|Event|In seq|Finish:Choose", Script.Transcript(again));
            Assert.Equal("Pick, Al", choose.Text);
        }

        [Fact]
        public void AContinueFinishesWithItsRefIDAndTheRunIsOver()
        {
            DialogContext context;
            // The Continue finishes the run, so the Say after it is not reached.
            Assert.Equal("Finish:Continue", Script.Run("<Continue RefID='Next'/><S>Never</S>", out context));
            Assert.Equal("Next", ((ContinueNode)context.PendingNode).RefID);
            // The run stays over: another call on the same context gives Finish again.
            Assert.Equal(FlowControl.Finish, DialogExecutor.Run(context));
        }

        [Fact]
        public void ASequenceStopsAtTheFirstFalseAndASelectorAtTheFirstTrue()
        {
            // Trace: the If with Out True stops at the failing IsTrue f before 'skipped', and True
            // turns that into success; the Until fails on IsTrue f, then 'first' succeeds and
            // 'second' is skipped; the last Until fails and Not turns that into success, so 'end'
            // is reached.
            Assert.Equal("first|end|Finish", Script.Run(
                "<If Out='True'><IsTrue V='f'/><S>skipped</S></If>" +
                "<Until><IsTrue V='f'/><S>first</S><S>second</S></Until>" +
                "<Until Out='Not'><IsTrue V='f'/></Until>" +
                "<S>end</S>"));
            // IsFalse f succeeds, so the first Until succeeds; the second Until's only child
            // fails, so the dialog stops with Return and 'never' is not said.
            Assert.Equal("Return", Script.Run("<Until><IsFalse V='f'/></Until><Until><IsTrue V='f'/></Until><S>never</S>"));
        }

        [Theory]
        [InlineData("None", "false", "Return")]
        [InlineData("True", "false", "after|Finish")]
        [InlineData("False", "true", "Return")]
        [InlineData("Not", "true", "Return")]
        [InlineData("Not", "false", "after|Finish")]
        public void TheOutModifierChangesTheResultThatTheParentSees(string modifier, string condition, string expected)
        {
            // From the cases: None passes a failure up, True forces success, False forces failure
            // even after success, and Not inverts either result.
            Assert.Equal(expected, Script.Run("<If Out='" + modifier + "'><IsTrue V='" + condition + "'/></If><S>after</S>"));
        }

        [Fact]
        public void AnUnknownOutModifierIsLoggedAndNoneKept()
        {
            string transcript = null;
            // Maybe is logged and None is kept, so the failing Until ends the run with Return.
            string log = Script.Log(() => transcript = Script.Run("<Until Out='Maybe'><IsTrue V='f'/></Until><S>after</S>"));
            Assert.Equal("Return", transcript);
            Assert.Contains("Unknown attribute value (@CreateUntilNode): Out=Maybe of Until", log);
        }

        [Fact]
        public void RandRunsExactlyOneChild()
        {
            HashSet<string> seen = new HashSet<string>();
            for (int i = 0; i < 60; ++i)
            {
                string[] lines = Script.Run("<Rand ID='R'><S>a</S><S>b</S><S>c</S></Rand>").Split('|');
                // Two entries per run: the one spoken line and the final flow control.
                Assert.Equal(2, lines.Length);
                seen.Add(lines[0]);
            }
            // Across the 60 runs, each of the three children must have been chosen at least once.
            Assert.Equal(3, seen.Count);
        }

        [Fact]
        public void ABubbleTalkSpeaksItsFirstChildThatSucceeds()
        {
            // The If in B1 fails, so its Speak is skipped and the next child, an S read as a
            // Speak, ends the bubble with Hello.
            DialogResource script = Script.Load(
                "<Bubble ID='B1'><If><IsNotNull V='f'/><Speak>no</Speak></If><S>Hello</S><Speak>never</Speak></Bubble>" +
                "<Bubble ID='B2'><SpeakAndWait V='3' RefID='D'>Wait</SpeakAndWait></Bubble>" +
                "<BubbleTalk ID='B3'><WaitForSignal/><Event ID='Wave'/><S>never</S></BubbleTalk>");

            DialogContext context = Script.Context(script, "B1");
            Assert.Equal("Finish:Speak", Script.Transcript(context));
            Assert.Equal("Hello", ((SpeakNode)context.PendingNode).Text);
            context = Script.Context(script, "B2");
            Assert.Equal("Finish:SpeakAndWait", Script.Transcript(context));
            SpeakAndWaitNode speak = (SpeakAndWaitNode)context.PendingNode;
            // SpeakAndWait keeps its V and RefID attributes as text.
            Assert.Equal(new[] { "Wait", "3", "D" }, new[] { speak.Text, speak.Value, speak.RefID });
            Assert.Equal("Return", Script.Transcript(Script.Context(script, "B3")));
        }

        [Fact]
        public void WaitForSecondsYieldsAndIsExecutedAgainUntilItsTimeHasPassed()
        {
            // The executor reads the clock through this getter, so assigning now moves time.
            float now = 10f;
            Time.SetTimeGetter(() => now);
            DialogContext context = Script.Context(Script.Load(
                "<Dialog ID='T'><WaitForSeconds V='2'/><WaitForSeconds/><S>done</S></Dialog>"), "T");

            // The first call starts the 2-second wait at time 10 and yields.
            Assert.Equal(FlowControl.Yield, DialogExecutor.Run(context));
            now = 12f;
            Assert.Equal(FlowControl.Yield, DialogExecutor.Run(context));
            now = 12.5f;
            Assert.Equal(FlowControl.Yield, DialogExecutor.Run(context));
            now = 13.25f;
            // The wait with no V has a default length that has not passed by 13.25 but has by
            // 13.75.
            Assert.Equal(FlowControl.Yield, DialogExecutor.Run(context));
            now = 13.75f;
            // Both waits are over, so the run goes on to the Say and suspends there.
            Assert.Equal(FlowControl.Suspend, DialogExecutor.Run(context));
        }

        [Fact]
        public void SignalAndCharacterStateWaitsYieldWhileTheirHandlerSaysNo()
        {
            DialogResource script = Script.Load(
                "<Dialog ID='T'><WaitForSignal/><WaitForCharacterState V='Idle'/><S>done</S></Dialog>");
            // With no handlers set, both waits pass at once.
            Assert.Equal("done|Finish", Script.Transcript(Script.Context(script, "T")));

            bool signalled = false;
            string state = null;
            DialogContext context = Script.Context(script, "T");
            context.OnWaitForSignal = (c, node) => signalled;
            context.OnWaitForCharacterState = (c, node) => node.State == state;
            // The signal handler still says no, so the run yields at the first wait.
            Assert.Equal(FlowControl.Yield, DialogExecutor.Run(context));
            signalled = true;
            // The signal now passes, but the character-state wait yields until the state matches.
            Assert.Equal(FlowControl.Yield, DialogExecutor.Run(context));
            state = "Idle";
            Assert.Equal("done|Finish", Script.Transcript(context));
        }

        [Fact]
        public void InitializerTriggerAndQuestRunAndATriggerHandsOutItsEvent()
        {
            DialogResource script = Script.Load(
                "<Initializer><Set N='runVisits' V='0'/></Initializer>" +
                "<Trigger><Wait EventID='Click'/><Inc N='runVisits'/><Event ID='Hello'/></Trigger>" +
                "<Quest ID='1' Phase='1'><Wait EventID='Click'/><Continue RefID='Q'/></Quest>");
            // The Initializer runs to its end and returns with no pending node.
            Assert.Equal("Return", Script.Transcript(DialogExecutor.CreateContext(script.Initializers[0])));

            TriggerNode trigger = script.Triggers[0];
            DialogContext context = DialogExecutor.CreateContext(trigger);
            // The handler accepts only a wait whose mask is exactly Click, which this Wait is.
            context.OnWait = (c, wait) => wait.EventBitMask == EventBits.Click;
            Assert.Equal("Event|Finish", Script.Transcript(context));
            // Without an OnWait handler the Wait passes as well.
            Assert.Equal("Event|Finish", Script.Transcript(DialogExecutor.CreateContext(trigger)));
            // Two successful runs raised runVisits from 0 to 2, and a new context still reads 2,
            // so the contexts share one variable.
            Assert.Equal("2", DialogExecutor.CreateContext(trigger).Blackboard.GetStringFromExpr("{runVisits}"));

            context = DialogExecutor.CreateContext(trigger);
            context.OnWait = (c, wait) => false;
            // A refusing handler fails the Wait, so nothing after it runs and the trigger returns.
            Assert.Equal("Return", Script.Transcript(context));
            Assert.Equal("Finish:Continue", Script.Transcript(DialogExecutor.CreateContext(script.Quests[0])));
        }

        [Fact]
        public void LogCallsOnLogOrLogsItsTextOnTheLibrarysChannel()
        {
            string log = Script.Log(() => Script.Run("<Set N='n' V='Bo'/><Log>Hello {n}</Log>"));
            // With no OnLog handler the text is resolved and written on channel 12.
            Assert.Contains("[12] Hello Bo", log);

            DialogContext context = Script.Context(Script.Load("<Dialog ID='T'><Log>Hi {n}</Log></Dialog>"), "T");
            string logged = null;
            // A handler that returns true takes over: nothing is written, and it receives the raw
            // text with {n} unresolved.
            context.OnLog = (c, node) => { logged = node.Value; return true; };
            Assert.Equal("", Script.Log(() => DialogExecutor.Run(context)));
            Assert.Equal("Hi {n}", logged);
        }

        [Fact]
        public void AnExceptionEndsTheRunAndIsLogged()
        {
            DialogContext context = null;
            string transcript = null;
            // IsTrue on an unset variable throws inside the run; the run reports Exception and
            // logs the error instead of letting it out.
            string log = Script.Log(() => transcript = Script.Run("<IsTrue V='missing'/><S>never</S>", out context));
            Assert.Equal("Exception", transcript);
            Assert.Contains("Error: Expr is not valid or variable is not existed (@IsTrueNode): Value=missing", log);
            // After the exception the context counts as finished.
            Assert.Equal(FlowControl.Finish, DialogExecutor.Run(context));
        }
    }
}
