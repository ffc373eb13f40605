/*
 * String constants for the element names used in scripts, grouped by the kind of node they
 * describe.
 */
namespace Talkative
{
	public static class TagName
	{
		public const string True = "True";
		public const string False = "False";
		public const string Not = "Not";

		// For flow control
		public const string Until = "Until";
		/// <summary>
		/// These values match the names that IfNode and UntilNode pass to their base constructors,
		/// and Initializer matches InitializerNode.
		/// </summary>
		public const string If = "If";
		public const string Rand = "Rand";

		// Event Nodes
		public const string Event = "Event";
		public const string Continue = "Continue";

		// Wait Node
		public const string WaitForSeconds = "WaitForSeconds";
		public const string WaitForCharacterState = "WaitForCharacterState";
		public const string WaitForSignal = "WaitForSignal";

		// Condition
		public const string IsNull = "IsNull";
		public const string IsNotNull = "IsNotNull";
		public const string IsTrue = "IsTrue";
		public const string IsFalse = "IsFalse";
		public const string AreEqual = "AreEqual";
		public const string AreNotEqual = "AreNotEqual";
		public const string Greater = "Greater";
		public const string GreaterOrEqual = "GreaterOrEqual";
		public const string Less = "Less";
		public const string LessOrEqual = "LessOrEqual";

		// Numeric
		public const string Add = "Add";
		public const string Subtract = "Subtract";
		public const string Inc = "Inc";
		public const string Dec = "Dec";

		// General Nodes
		public const string Set = "Set";
		public const string Unset = "Unset";
		public const string Eval = "Eval";
		public const string Log = "Log";
		public const string Initializer = "Initializer";

		/// <summary>
		/// The warning in CreateWaitNode calls the parent a Trigger when a Wait is not its first
		/// child.
		/// </summary>
		public const string Trigger = "Trigger";
		public const string Wait = "Wait";
		/// <summary>
		/// Cond is the only child tag that CreateWaitNode accepts.
		/// </summary>
		public const string Cond = "Cond";

		public const string Quest = "Quest";
		public const string Dialog = "Dialog";
		public const string Seq = "Seq";

		public const string Say = "Say";
		/// <summary>
		/// SayAbbr and SpeakAbbr share the value "S", so a comparison against either one matches
		/// the same tag.
		/// </summary>
		public const string SayAbbr = "S";

		public const string Choose = "Choose";
		public const string Option = "Option";

		public const string BubbleTalk = "BubbleTalk";
		public const string BubbleTalkAbbr = "Bubble";

		public const string Speak = "Speak";
		public const string SpeakAbbr = "S";
		public const string SpeakAndWait = "SpeakAndWait";
	}
}
