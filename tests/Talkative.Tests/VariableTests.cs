/*
 * Tests dialog-script variables: the Set, Unset and numeric nodes, Eval, the conditions, the error
 * logging, the expression parser, and which contexts see which variables. Most tests run markup
 * through the Script helper and compare its transcript ("yes|Finish", "Return" or "Exception").
 * They then read variables back through Describe. Script.Log captures the log text written while
 * its action runs, and the tests match error messages in it.
 */
using System.Linq;
using BehaviorTree;
using Xunit;

namespace Talkative.Tests
{
    public class VariableTests
    {
        /// <summary>
        /// Joins the runtime type name and the text form, such as "IntValue:8", so one string
        /// checks both the kind of value and its content.
        /// </summary>
        private static string Describe(IBValue value)
        {
            return value.GetType().Name + ":" + value;
        }

        [Fact]
        public void SetConvertsKeepsTypesCreatesPathsAndBindsDictionaries()
        {
            DialogContext context;
            // Trace: i starts as 7, so t becomes "Hi 7" at that moment. Then '8.0' is converted
            // into i's existing int type. alias takes the same dictionary that p.q.r created, and
            // alias.q.z writes y into it.
            Script.Run(
                "<Set N='i' V='7'/><Set N='l' V='7' Type='Long'/><Set N='fl' V='0.5' Type='Float'/>" +
                "<Set N='b' V='true' Type='Bool'/><Set N='s' V='7' Type='String'/><Set N='t' V='Hi {i}'/>" +
                "<Set N='i' V='8.0'/><Set N='p.q.r' V='x'/><Set N='alias' V='{p}'/>" +
                "<Set N='ref' V='{p}' Type='Reference'/><Set N='alias.q.z' V='y'/>", out context);

            Assert.Equal(new[] { "IntValue:8", "LongValue:7", "FloatValue:0.5", "BoolValue:true", "StringValue:7", "StringValue:Hi 7" },
                new[] { "i", "l", "fl", "b", "s", "t" }.Select(n => Describe(Script.Value(context, n))));
            // ref.q.z reads the y that was written through alias, so p, alias and ref all point to
            // one dictionary.
            Assert.Equal("x y", context.Blackboard.GetStringFromExpr("{p.q.r} {ref.q.z}"));
            Assert.Same(context.Blackboard.GetVar("p"), context.Blackboard.GetVar("alias"));
        }

        [Fact]
        public void SetWithAnUnknownTypeLeavesNoNode()
        {
            DialogResource script = null;
            // Script.Load is wrapped so the parse-time log can be checked. The unknown type is
            // reported there, and no Set node is added under the first child of the root.
            string log = Script.Log(() => script = Script.Load("<Dialog ID='T'><Set N='x' V='1' Type='Text'/></Dialog>"));
            Assert.Equal(0, script.Root.GetChild(0).GetChildCount());
            Assert.Contains("Unsupported type. (@CreateSetNode): Type=Text", log);
        }

        [Fact]
        public void SetTakesTheTypeOfAnExistingVariableForThatRunOnly()
        {
            DialogResource script = Script.Load("<Dialog ID='T'><Set N='k' V='abc'/></Dialog>");
            DialogContext context = Script.Context(script, "T");
            // The int is planted before the run, so the Set of 'abc' must convert to int and
            // fails.
            context.Blackboard.SetVar("k", new PrimitiveVariable(new IntValue(1)));
            string transcript = null;
            Script.Log(() => transcript = Script.Transcript(context));
            Assert.Equal("Exception", transcript);

            // A new context from the same script has no k, so the same Set creates a string.
            context = Script.Context(script, "T");
            Assert.Equal("Return", Script.Transcript(context));
            Assert.Equal("StringValue:abc", Describe(Script.Value(context, "k")));
        }

        [Fact]
        public void UnsetRemovesAVariable()
        {
            // IsNull passes only because Unset removed u, so "gone" is printed.
            Assert.Equal("gone|Finish", Script.Run("<Set N='u' V='1'/><Unset N='u'/><IsNull V='u'/><S>gone</S>"));
        }

        [Fact]
        public void NumericNodesChangeANumberInPlaceAndFailOnAMissingVariable()
        {
            DialogContext context;
            // Trace: n goes 5 + 5 = 10, then 10 - 3 = 7, then Inc gives 8. big goes from 1 to 0,
            // and x adds big's 0. Inc on an undefined variable ends the run with "Return", so
            // "never" is not printed.
            Assert.Equal("Return", Script.Run(
                "<Set N='n' V='5'/><Set N='big' V='1' Type='Long'/><Set N='x' V='1.5'/>" +
                "<Add N='n' V='{n}'/><Subtract N='n' V='3'/><Inc N='n'/><Dec N='big'/><Add N='x' V='big'/>" +
                "<Inc N='missing'/><S>never</S>", out context));
            Assert.Equal("IntValue:8", Describe(Script.Value(context, "n")));
            Assert.Equal("LongValue:0", Describe(Script.Value(context, "big")));
            Assert.Equal("FloatValue:1.5", Describe(Script.Value(context, "x")));
        }

        [Fact]
        public void EvalComputesWithPrecedenceAndAssigns()
        {
            DialogContext context = null;
            // Trace: total = 4 * 3 + 1 = 13. label joins text and an int into a TextValue. half =
            // 13 / 2.0 - -1 = 7.5, a float. nothing is undefined, so bad is never assigned and the
            // error is logged.
            string log = Script.Log(() => Script.Run(
                "<Set N='price' V='4'/><Set N='count' V='3'/><Eval Expr='total = price * count + 1'/>" +
                "<Eval Expr=\"label = 'Total: ' + total\"/><Eval Expr='half = total / 2.0 - -1'/>" +
                "<Eval Expr='bad = price * nothing'/>", out context));

            Assert.Equal("IntValue:13", Describe(Script.Value(context, "total")));
            Assert.Equal("TextValue:Total: 13", Describe(Script.Value(context, "label")));
            Assert.Equal("FloatValue:7.5", Describe(Script.Value(context, "half")));
            Assert.Null(Script.Value(context, "bad"));
            Assert.Contains("Cannot evaluate (@Evaluate): Expr=bad = price * nothing", log);
        }

        [Theory]
        [InlineData("<IsNull V='nothing'/>", true)]
        [InlineData("<IsNull V='{a}'/>", false)]
        [InlineData("<IsNotNull V='a'/>", true)]
        [InlineData("<IsTrue V='b'/>", true)]
        [InlineData("<IsFalse V='b'/>", false)]
        [InlineData("<AreEqual V1='a' V2='5.0'/>", true)]
        [InlineData("<AreEqual V1='s' V2=\"'5.0'\"/>", false)]
        [InlineData("<AreEqual V1='nothing' V2='a'/>", false)]
        [InlineData("<AreNotEqual V1='nothing' V2='none'/>", false)]
        [InlineData("<Greater V1='a' V2='4.5'/>", true)]
        [InlineData("<GreaterOrEqual V1='a' V2='5'/>", true)]
        [InlineData("<Less V1='a' V2='{s}'/>", false)]
        [InlineData("<LessOrEqual V1='big' V2='a'/>", false)]
        public void ConditionsGiveTrueOrFalse(string condition, bool expected)
        {
            // 5000000000 does not fit an int, and a is an int while s is a string of the same
            // digits. The cases use these to compare across types: 5 equals 5.0, but "5" does not
            // equal '5.0'. When both sides are missing, AreNotEqual fails.
            string body = "<Set N='a' V='5'/><Set N='s' V='5' Type='String'/><Set N='b' V='true' Type='Bool'/>" +
                "<Set N='big' V='5000000000'/>";
            // A passing condition lets "yes" print and the run finish. A failing one ends it with
            // "Return".
            Assert.Equal(expected ? "yes|Finish" : "Return", Script.Run(body + condition + "<S>yes</S>"));
        }

        [Theory]
        [InlineData("<IsNull V='hello world'/>", "Requires a variable, not text. (@IsNullNode)")]
        [InlineData("<IsNotNull V=''/>", "Requires variable expr. (@IsNotNullNode)")]
        [InlineData("<IsFalse V='missing'/>", "Expr is not valid or variable is not existed (@IsFalseNode)")]
        [InlineData("<IsTrue V='a'/>", "Requires variable expr (@IsTrueNode)")]
        [InlineData("<AreEqual V1='a' V2=' '/>", "(@AreEqualNode)")]
        [InlineData("<Greater V1='a' V2='abc'/>", "(@GreaterNode)")]
        [InlineData("<Add N='a' V='abc'/>", "(@AddNode)")]
        [InlineData("<Set N='two words' V='1'/>", "Requires a variable expr (@SetNode)")]
        [InlineData("<Set N='x' V='abc' Type='Int'/>", "Cannot resolve value string (@SetNode)")]
        public void BadInputRaisesAnException(string node, string message)
        {
            string transcript = null;
            // Every case runs after a=5 is set. The bad node must both end the run with an
            // exception and log the given message fragment.
            string log = Script.Log(() => transcript = Script.Run("<Set N='a' V='5'/>" + node));
            Assert.Equal("Exception", transcript);
            Assert.Contains(message, log);
        }

        [Fact]
        public void TheParserReadsTermsInExpressionAndTextMode()
        {
            Blackboard blackboard = new Blackboard();
            blackboard.SetVar("n", new PrimitiveVariable(new IntValue(3)));
            DictionaryVariable d = new DictionaryVariable();
            d.SetProperty("name", new StringValue("Bo"));
            blackboard.SetVar("d", d);

            // Parses with the given mode, resolves against this blackboard, and reports the first
            // resolved value, or "none" if nothing resolved.
            System.Func<string, bool, string> read = (text, isText) =>
            {
                blackboard.ExprParser.Parse(text, isText);
                blackboard.ExprParser.ResolveVariableRef(blackboard, text);
                var values = blackboard.ExprParser.GetResolvedValues();
                return values.Count == 0 ? "none" : Describe(values[0]);
            };
            // In expression mode, a bare name such as n resolves to its variable and unquoted
            // words become text. A missing key under d.name gives NullValue, and a blank gives no
            // value at all.
            Assert.Equal(new[] { "IntValue:-7", "LongValue:5000000000", "FloatValue:1.5", "BoolValue:false",
                "TextValue:a b", "TextValue:hello world", "IntValue:3", "IntValue:3", "StringValue:Bo", "NullValue:", "none" },
                new[] { "-7", "5000000000", "1.5", "false", "'a b'", "hello world", "n", "{n}", "d.name", "d.name.x", " " }
                    .Select(t => read(t, false)));
            // In text mode, only braced names resolve. The spaces in "{ d }" are allowed, and it
            // yields a reference to the dictionary. A missing name renders as empty, and a plain n
            // stays text.
            Assert.Equal(new[] { "IntValue:3", "RefValue:BehaviorTree.DictionaryVariable", "IntValue:7", "TextValue:n is 3!", "TextValue:n" },
                new[] { "{n}", "{ d }", "7", "n is {n}{missing}!", "n" }.Select(t => read(t, true)));
        }

        [Fact]
        public void AnInitializersSetIsSeenByOtherContextsAndADialogsIsNot()
        {
            DialogResource script = Script.Load(
                "<Initializer><Set N='town' V='Oak'/></Initializer><Dialog ID='T'><Set N='mood' V='glad'/><S>{town} {mood}</S></Dialog>");
            // The initializer runs in its own context, and its Set of town stays visible to the
            // dialog context made afterwards.
            Script.Transcript(DialogExecutor.CreateContext(script.Initializers[0]));
            Assert.Equal("Oak glad|Finish", Script.Transcript(Script.Context(script, "T")));
            // A fresh context still sees town but not the dialog's mood, which renders empty.
            Assert.Equal("Oak/", new DialogContext().Blackboard.GetStringFromExpr("{town}/{mood}"));
            // Removes town through another fresh context, so the shared variable no longer appears
            // in later contexts.
            new DialogContext().Blackboard.UnsetVar("town");
        }
    }
}
