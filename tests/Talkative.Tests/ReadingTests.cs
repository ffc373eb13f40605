/*
 * Loads small scripts and checks what the reader builds: one node per known top-level tag, typed
 * children with their attributes, triggers and quests indexed with their priorities and phases,
 * waits with their event masks and conditions, and lookup of nodes by ID. Unknown tags and skipped
 * nodes produce no exception; they are checked through the captured log text. One test reads
 * through an in-memory IResource to cover storage loading, the missing-file result and reset.
 */
using System.Collections.Generic;
using System.IO;
using BehaviorTree;
using Core;
using Xunit;

namespace Talkative.Tests
{
    public class ReadingTests
    {
        [Fact]
        public void LoadFromStringBuildsANodeForEachScriptAndSkipsUnknownTags()
        {
            DialogResource script = null;
            // Script.Log captures the console, so the load runs inside it and the warnings come
            // back as the returned text.
            string log = Script.Log(() => script = Script.Load(
                "<Initializer><Set N='a' V='1'/></Initializer>" +
                "<Trigger><Wait EventID='Click'/></Trigger>" +
                "<Quest ID='3' Phase='1'><Wait EventID='Click'/></Quest>" +
                "<Dialog ID='D'><S>Hi</S><Bogus/><Set Name='b' Value='2' Type='Int'/><AreEqual Value1='x' Value2='y'/></Dialog>" +
                "<Bubble ID='B'><S>Yo</S></Bubble><BubbleTalk ID='B2'/><Nonsense/>"));

            List<Node> scripts = script.Root.Children;
            // Seven tags give six scripts: Bubble is read as a BubbleTalk node and the unknown
            // Nonsense tag gives no node.
            Assert.Equal(new[] { "Initializer", "Trigger", "Quest", "Dialog", "BubbleTalk", "BubbleTalk" },
                scripts.ConvertAll(n => n.Name));
            Node dialog = scripts[3];
            Assert.IsType<SayNode>(dialog.GetChild(0));
            SetNode set = (SetNode)dialog.GetChild(1);
            // Set accepts Name and Value as well as N and V; the type Int is expected as the
            // number 2.
            Assert.Equal(new object[] { "b", "2", 2 }, new object[] { set.VarName, set.Value, set.Type });
            Assert.Equal("y", ((AreEqualNode)dialog.GetChild(2)).Value2);
            Assert.Equal("Yo", ((SpeakNode)scripts[4].GetChild(0)).Text);
            // Bogus is logged and left out, which is why Set sits at index 1 and AreEqual at 2.
            Assert.Contains("Unknown node (@CreateDialogNode): Bogus of DialogNode (ID=D)", log);
            Assert.Contains("Unknown node (@Read): Nonsense", log);
        }

        /// <summary>
        /// Serves one fixed script for town.xml and throws FileNotFoundException for any other
        /// name, which Load has to turn into a result.
        /// </summary>
        private class MemoryResource : IResource
        {
            public string OpenText(string filename)
            {
                if (filename != "town.xml")
                    throw new FileNotFoundException("No file", filename);
                return "<Script><Dialog ID='D'/></Script>";
            }

            public void Close() { }
        }

        [Fact]
        public void LoadReadsThroughTheCallersResource()
        {
            DialogStorage storage = new DialogStorage();
            Assert.Equal(DialogResult.OK, storage.Load<MemoryResource>("town.xml"));
            Assert.True(storage.Contains("town.xml"));
            // The single Dialog in the served script counts as one dialog.
            Assert.Equal(1, storage.GetDialog("town.xml").dialogCount);

            DialogResult result = DialogResult.OK;
            // Starts as a non-null resource, so the Null check below shows that GetDialog itself
            // returned null.
            DialogResource missing = new DialogResource("x", new RootNode());
            string log = Script.Log(() =>
            {
                result = storage.Load<MemoryResource>("gone.xml");
                missing = storage.GetDialog("gone.xml");
            });
            Assert.Equal(DialogResult.FileNotFound, result);
            Assert.Null(missing);
            Assert.Contains("Cannot find dialog resource (@GetDialog): Key=gone.xml", log);

            // Reset drops loaded resources, so the key is no longer known.
            storage.Reset();
            Assert.False(storage.Contains("town.xml"));
        }

        [Fact]
        public void DialogResourceIndexesTriggersAndQuestsByPriority()
        {
            DialogResource script = null;
            string log = Script.Log(() => script = Script.Load(
                "<Initializer/>" +
                "<Trigger Priority='20'><Wait EventID='PlayerInRange'/></Trigger>" +
                "<Trigger Priority='5' Inherit='false'><Wait EventID='Click'/></Trigger>" +
                "<Trigger Priority='1'><Wait EventID='PlayerNearItem'/></Trigger>" +
                "<Trigger Priority='2' Inherit='true'><Wait EventID='PlayerApproached'/></Trigger>" +
                "<Trigger><Event ID='NoWait'/></Trigger>" +
                "<Quest ID='1' Phase='2'><Wait EventID='Click'/></Quest>" +
                "<Quest ID='1' Phase='0'><Wait EventID='PlayerOutOfRange'/></Quest>" +
                "<Quest ID='2'><Event ID='NoWait'/></Quest>"));

            // Five Trigger and three Quest tags are written, but the Trigger and the Quest without
            // a Wait are skipped, leaving counts of 4 and 2.
            Assert.Equal(new[] { 1, 1, 4, 2, 0 }, new[] { script.initializerCount, script.Initializers.Count,
                script.triggerCount, script.questCount, script.dialogCount });
            // Checked in ascending priority order whatever the written order: Priority 1 was the
            // third trigger in the text.
            Assert.Equal(new[] { 1, 2, 5, 20, 90, 100 }, script.Triggers.ConvertAll(t => t.Priority));
            // Read against the priorities, PlayerNearItem gives 30, PlayerApproached and Click
            // give 50, and PlayerInRange gives 0.
            Assert.Equal(new[] { 30, 50, 50, 0, 0, 50 }, script.Triggers.ConvertAll(t => t.EventPriority));
            Assert.Equal(new[] { false, true, true, false }, script.Triggers.GetRange(0, 4).ConvertAll(t => t.Inheritable));
            Assert.Equal(new[] { 2, 0 }, script.Quests.ConvertAll(q => q.Phase));
            Assert.Contains("Skipped a Quest has no Wait!", log);
            // The Quest without a Phase attribute is reported with P=0.
            Assert.Contains("Skipped a Quest has no Wait! Q=2 P=0", log);
        }

        [Fact]
        public void WaitsAreReadFirstOnlyWithAKnownEventAndTheirConditions()
        {
            DialogResource script = null;
            string log = Script.Log(() => script = Script.Load(
                "<Trigger><Event ID='E'/><Wait EventID='Click'/></Trigger>" +
                "<Trigger><Wait EventID='Clack'/></Trigger>" +
                "<Trigger><Wait EventID='Click, TimedOut' P='id' V='baker'><Cond P='Range' V='3' Operation='less'/><Foo/></Wait></Trigger>"));

            // Only the third trigger survives: the first has its Wait after an Event, and the
            // second names an unknown event.
            WaitNode wait = Assert.Single(script.Triggers).WaitNode;
            // A comma-separated EventID combines flags, and a space after the comma is allowed.
            Assert.Equal(EventBits.Click | EventBits.TimedOut, wait.EventBitMask);
            // The Wait's own P and V form the first condition, with Equal when no operation is
            // given; each Cond child adds one more condition.
            Assert.Equal(new[] { WaitNode.PropertyType.ID, WaitNode.PropertyType.Range }, wait.Properties);
            Assert.Equal(new[] { "baker", "3" }, wait.Values);
            Assert.Equal(new[] { WaitNode.OperationType.Equal, WaitNode.OperationType.Less }, wait.Operations);
            Assert.Contains("Skipped a Wait is not the first child in Trigger. EventID=Click", log);
            Assert.Contains("No matched EventID=Clack", log);
            // An unknown child of a Wait is logged without losing the conditions read before it.
            Assert.Contains("Unknown node (@CreateWaitNode): Foo", log);
        }

        [Fact]
        public void FindNodeFindsTheFirstDialogBubbleSeqOrRandWithTheID()
        {
            DialogResource script = Script.Load(
                "<Dialog ID='D'><Seq ID='S'><Rand ID='R'/></Seq><Seq ID='X'/></Dialog>" +
                "<Bubble ID='B'/><Dialog ID='X'/>");

            Assert.IsType<RandNode>(DialogExecutor.FindNode(script.Root, "R"));
            // The Bubble is found by its ID and comes back as a BubbleTalkNode.
            Assert.IsType<BubbleTalkNode>(DialogExecutor.FindNode(script.Root, "B"));
            // Two nodes carry ID X; the Seq inside Dialog D is found before the later Dialog X, so
            // the search looks inside a script before moving to the next one.
            Assert.IsType<SeqNode>(DialogExecutor.FindNode(script.Root, "X"));
            Assert.Null(DialogExecutor.FindNode(script.Root, "Nope"));
        }
    }
}
