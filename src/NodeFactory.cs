/*
 * Builds behavior-tree nodes from parsed XML elements. Each Create method reads attributes,
 * usually under a short and a long name such as N or Name, builds one node, attaches it to the
 * given parent and returns it. When an element is rejected, the method logs on the dialog channel
 * and returns null without attaching anything, so callers must check for null. Only the wait
 * factory reads child elements, taking Cond children as extra conditions.
 */
namespace Talkative
{
	using BehaviorTree;
	using BehaviorTree.XMLReader;
	using Core;
	using GameMessages;
	using System;

	public static class NodeFactory
	{
		/// <summary>
		/// Every error and warning from the factory goes to this one log channel.
		/// </summary>
		private const int DialogChannel = MessageType.Talkative;

		/// <summary>
		/// Reports a child tag that the calling factory does not accept, naming both the tag and
		/// the factory.
		/// </summary>
		private static void PrintUnknownNode(XMLNode xmlNode, string funcName)
		{
			Debug.LogError(DialogChannel, "Unknown node (@" + funcName + "): " + xmlNode.tagName);
		}

		/// <summary>
		/// The Type attribute is optional, and an absent Type leaves the value type as Const.ANY.
		/// For example, Type="Int" gives Const.INT, while Type="Double" logs an error and returns
		/// null with no node added.
		/// </summary>
		public static SetNode CreateSetNode(Node parent, XMLNode xmlNode, bool isStatic)
		{
			string value;
            int valueType = Const.ANY;

			if (xmlNode.TryGetAttribute("Type", out value))
			{
				// A switch on a string is case-sensitive, so "int" falls to the default branch and
				// is rejected.
				switch (value)
				{
					case "Bool":
                        valueType = Const.BOOL;
						break;
                    case "Int":
                        valueType = Const.INT;
						break;
                    case "Long":
                        valueType = Const.LONG;
						break;
                    case "Float":
                        valueType = Const.FLOAT;
						break;
                    case "String":
                        valueType = Const.STRING;
						break;
                    case "Reference":
                        valueType = Const.VARIABLE;
						break;
					default:
						Debug.LogError(DialogChannel, "Unsupported type. (@CreateSetNode): Type=" + value);
                        return null;
				}
			}

			// The node is built only after the type check, so a rejected element leaves the
			// parent's children unchanged.
			SetNode obj = new SetNode(
				xmlNode.GetAttribute("N", "Name"),
				xmlNode.GetAttribute("V", "Value"),
                valueType,
				isStatic);

			parent.AddChild(obj);
			return obj;
		}

		public static UnsetNode CreateUnsetNode(Node parent, XMLNode xmlNode)
		{
			UnsetNode obj = new UnsetNode(xmlNode.GetAttribute("N", "Name"));
			parent.AddChild(obj);
			return obj;
		}

		public static EvalNode CreateEvalNode(Node parent, XMLNode xmlNode)
		{
			// The expression attribute has only the single name Expr and no short form.
			EvalNode obj = new EvalNode(xmlNode.GetAttribute("Expr"));
			parent.AddChild(obj);
			return obj;
		}

		public static LogNode CreateLogNode(Node parent, XMLNode xmlNode)
		{
			// Log, Say and Speak take the element's text content rather than an attribute.
			LogNode obj = new LogNode(xmlNode.textValue);
			parent.AddChild(obj);
			return obj;
		}

		public static IsNullNode CreateIsNullNode(Node parent, XMLNode xmlNode)
		{
			IsNullNode obj = new IsNullNode(xmlNode.GetAttribute("V", "Value"));
			parent.AddChild(obj);
			return obj;
		}

		public static IsNotNullNode CreateIsNotNullNode(Node parent, XMLNode xmlNode)
		{
			IsNotNullNode obj = new IsNotNullNode(xmlNode.GetAttribute("V", "Value"));
			parent.AddChild(obj);
			return obj;
		}

		public static IsTrueNode CreateIsTrueNode(Node parent, XMLNode xmlNode)
		{
			IsTrueNode obj = new IsTrueNode(xmlNode.GetAttribute("V", "Value"));
			parent.AddChild(obj);
			return obj;
		}

		public static IsFalseNode CreateIsFalseNode(Node parent, XMLNode xmlNode)
		{
			IsFalseNode obj = new IsFalseNode(xmlNode.GetAttribute("V", "Value"));
			parent.AddChild(obj);
			return obj;
		}

		public static AreEqualNode CreateAreEqualNode(Node parent, XMLNode xmlNode)
		{
			// Each comparison node reads two operands, from V1 or Value1 and from V2 or Value2.
			AreEqualNode obj = new AreEqualNode(xmlNode.GetAttribute("V1", "Value1"), xmlNode.GetAttribute("V2", "Value2"));
			parent.AddChild(obj);
			return obj;
		}

		public static AreNotEqualNode CreateAreNotEqualNode(Node parent, XMLNode xmlNode)
		{
			AreNotEqualNode obj = new AreNotEqualNode(xmlNode.GetAttribute("V1", "Value1"), xmlNode.GetAttribute("V2", "Value2"));
			parent.AddChild(obj);
			return obj;
		}

		public static GreaterNode CreateGreaterNode(Node parent, XMLNode xmlNode)
		{
			GreaterNode obj = new GreaterNode(xmlNode.GetAttribute("V1", "Value1"), xmlNode.GetAttribute("V2", "Value2"));
			parent.AddChild(obj);
			return obj;
		}

		public static GreaterOrEqualNode CreateGreaterOrEqualNode(Node parent, XMLNode xmlNode)
		{
			GreaterOrEqualNode obj = new GreaterOrEqualNode(xmlNode.GetAttribute("V1", "Value1"), xmlNode.GetAttribute("V2", "Value2"));
			parent.AddChild(obj);
			return obj;
		}

		public static LessNode CreateLessNode(Node parent, XMLNode xmlNode)
		{
			LessNode obj = new LessNode(xmlNode.GetAttribute("V1", "Value1"), xmlNode.GetAttribute("V2", "Value2"));
			parent.AddChild(obj);
			return obj;
		}

		public static LessOrEqualNode CreateLessOrEqualNode(Node parent, XMLNode xmlNode)
		{
			LessOrEqualNode obj = new LessOrEqualNode(xmlNode.GetAttribute("V1", "Value1"), xmlNode.GetAttribute("V2", "Value2"));
			parent.AddChild(obj);
			return obj;
		}

		public static AddNode CreateAddNode(Node parent, XMLNode xmlNode)
		{
			AddNode obj = new AddNode(xmlNode.GetAttribute("N", "Name"), xmlNode.GetAttribute("V", "Value"));
			parent.AddChild(obj);
			return obj;
		}

		public static SubtractNode CreateSubtractNode(Node parent, XMLNode xmlNode)
		{
			SubtractNode obj = new SubtractNode(xmlNode.GetAttribute("N", "Name"), xmlNode.GetAttribute("V", "Value"));
			parent.AddChild(obj);
			return obj;
		}

		public static IncNode CreateIncNode(Node parent, XMLNode xmlNode)
		{
			IncNode obj = new IncNode(xmlNode.GetAttribute("N", "Name"));
			parent.AddChild(obj);
			return obj;
		}

		public static DecNode CreateDecNode(Node parent, XMLNode xmlNode)
		{
			DecNode obj = new DecNode(xmlNode.GetAttribute("N", "Name"));
			parent.AddChild(obj);
			return obj;
		}

		public static EventNode CreateEventNode(Node parent, XMLNode xmlNode)
		{
			// The event attributes ID, Actor and Param have no short forms.
			EventNode obj = new EventNode(xmlNode.GetAttribute("ID"), xmlNode.GetAttribute("Actor"), xmlNode.GetAttribute("Param"));
			parent.AddChild(obj);
			return obj;
		}

		public static ContinueNode CreateContinueNode(Node parent, XMLNode xmlNode)
		{
			ContinueNode obj = new ContinueNode(xmlNode.GetAttribute("RefID"));
			parent.AddChild(obj);
			return obj;
		}

		/// <summary>
		/// Accepts a Wait only as the first child of its parent. The element's EventID becomes
		/// EventBits, its optional P, V and Operation form a first condition, and each Cond child
		/// adds another condition.
		/// </summary>
		public static WaitNode CreateWaitNode(Node parent, XMLNode xmlNode)
		{
			string eventID = xmlNode.GetAttribute("EventID");
			string propType = xmlNode.GetAttribute("P", "Property");
			string value = xmlNode.GetAttribute("V", "Value");
			string operation = xmlNode.GetAttribute("Operation");

			// If the parent already has any child, the Wait is skipped with a warning. For
			// example, a Trigger holding Say and then Wait gets no wait node.
			if (parent.GetChildCount() > 0)
			{
				Debug.LogWarning(DialogChannel, "Skipped a Wait is not the first child in Trigger. EventID=" + eventID);
				return null;
			}

			WaitNode node = null;
			// An EventID equal to the empty string is reported as missing and yields null.
			if (eventID != string.Empty)
			{
				try
				{
					// Enum.Parse is case-sensitive. It also accepts comma-separated names such as
					// "Click, TimedOut", which combine both bits, as well as numeric text.
					EventBits eventBits = (EventBits)System.Enum.Parse(typeof(EventBits), eventID);
					// Without a property the wait is keyed on the event bits alone; with one, the
					// element's own value and operation form the first condition.
					if (string.IsNullOrEmpty(propType))
					{
						node = new WaitNode(eventBits);
					}
					else
					{
						node = new WaitNode(
							eventBits,
							WaitNode.ParsePropertyType(propType),
							value,
							WaitNode.ParseOperationType(operation));
					}

					// AddChild is the last step inside the try block. Any exception before it,
					// from Enum.Parse or either Parse helper, returns null with the parent
					// untouched and is logged as an unmatched EventID.
					parent.AddChild(node);
				}
				catch(Exception)
				{
					Debug.LogError(DialogChannel, "No matched EventID=" + eventID);
					return null;
				}
			}
			else
			{
				Debug.LogError(DialogChannel, "WaitNode is required EventID attribute.");
				return null;
			}

			// The loop runs only when node is non-null, because every failure above has already
			// returned. Any tag other than Cond is logged and ignored.
			for (int i = 0; i < xmlNode.GetChildCount(); ++i)
			{
				XMLNode child = xmlNode.children[i];

				if (child.tagName == TagName.Cond)
				{
					// These assignments reuse the locals and overwrite the element-level values,
					// which were already consumed above.
					propType = child.GetAttribute("P", "Property");
					value = child.GetAttribute("V", "Value");
					operation = child.GetAttribute("Operation");
					node.AddCondition(WaitNode.ParsePropertyType(propType), value, WaitNode.ParseOperationType(operation));
				}
				else
				{
					PrintUnknownNode(child, "CreateWaitNode");
				}
			}

			return node;
		}

		public static WaitForSecondsNode CreateWaitForSecondsNode(Node parent, XMLNode xmlNode)
		{
			string seconds = xmlNode.GetAttribute("V", "Value", "1");
			// float.Parse reads the text with the current culture and throws FormatException on
			// text that is not a number, and that exception propagates to the caller.
			WaitForSecondsNode node = new WaitForSecondsNode(float.Parse(seconds));
			parent.AddChild(node);

			return node;
		}

		public static WaitForCharacterStateNode CreateWaitForCharacterStateNode(Node parent, XMLNode xmlNode)
		{
			string state = xmlNode.GetAttribute("V", "Value");
			WaitForCharacterStateNode node = new WaitForCharacterStateNode(state);
			parent.AddChild(node);

			return node;
		}

		public static WaitForSignalNode CreateWaitForSignalNode(Node parent, XMLNode xmlNode)
		{
			// The signal wait reads no attributes from the element.
			WaitForSignalNode node = new WaitForSignalNode();
			parent.AddChild(node);

			return node;
		}

		public static SayNode CreateSayNode(Node parent, XMLNode xmlNode)
		{
			SayNode node = new SayNode(xmlNode.textValue);
			parent.AddChild(node);

			return node;
		}

		public static SpeakNode CreateSpeakNode(Node parent, XMLNode xmlNode)
		{
			SpeakNode node = new SpeakNode(xmlNode.textValue);
			parent.AddChild(node);

			return node;
		}

		public static SpeakAndWaitNode CreateSpeakAndWaitNode(Node parent, XMLNode xmlNode)
		{
			// SpeakAndWait combines the text content with V or Value and with RefID.
			SpeakAndWaitNode node = new SpeakAndWaitNode(
				xmlNode.textValue, 
				xmlNode.GetAttribute("V", "Value"), 
				xmlNode.GetAttribute("RefID"));
			parent.AddChild(node);

			return node;
		}
	}
}
