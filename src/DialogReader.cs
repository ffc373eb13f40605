/*
 * Builds a dialog behavior tree from XML text. Read parses the text and hands each top-level
 * element to a Create method, which makes a node, attaches it to the root and then walks that
 * element's children. Each child is offered first to CreateLeafNodes, then to CreateGroupNodes,
 * and is logged as unknown if both refuse it. The rootType argument carries the kind of top-level
 * block down through nested If, Until, Rand and Seq, so the leaf tags allowed at any depth depend
 * on it. Unknown elements and attribute values are logged rather than thrown, and parsing
 * continues.
 */
using System;
using Core;
using GameMessages;
using BehaviorTree;
using XMLNode = BehaviorTree.XMLReader.XMLNode;

namespace Talkative
{
    public class DialogReader
    {
        /// <summary>
        /// Shared by every Read call on this instance.
        /// </summary>
        private XMLReader xmlReader = new XMLReader();

        void PrintUnknownNode(XMLNode xmlNode, string funcName)
        {
            var parent = xmlNode.parentNode;
            var parentname = string.Empty;
            while (parent != null)
            {
                if (parent.tagName == "Quest")
                {
                    // Quests are identified by integer ID and Phase; the other block kinds are
                    // identified by string attributes.
                    parentname = "of QuestNode (ID=" + parent.GetAttributeAsInt("ID") +
                        ", Phase=" + parent.GetAttributeAsInt("Phase") + ")";
                    break;
                }
                else if (parent.tagName == "Trigger")
                {
                    parentname = "of TriggerNode (EventID=" + parent.GetAttribute("EventID") + ")";
                    break;
                }
                else if (parent.tagName == "Dialog")
                {
                    parentname = "of DialogNode (ID=" + parent.GetAttribute("ID") + ")";
                    break;
                }
                else if (parent.tagName == "BubbleTalk" || parent.tagName == "Bubble")
                {
                    parentname = "of BubbleTalkNode (ID=" + parent.GetAttribute("ID") + ")";
                    break;
                }
                parent = parent.parentNode;
            }
            if (string.IsNullOrEmpty(parentname))
                Debug.LogError(MessageType.Talkative, "Unknown node (@" + funcName + "): " + xmlNode.tagName);
            else
                Debug.LogError(MessageType.Talkative, "Unknown node (@" + funcName + "): " + xmlNode.tagName + " " + parentname);
        }

        /// <summary>
        /// Only logs. The caller keeps its default value for the attribute.
        /// </summary>
        void PrintUnknownAttributeValue(XMLNode xmlNode, string attrName, string attrValue, string funcName)
        {
            Debug.LogError(MessageType.Talkative, "Unknown attribute value (@" + funcName + "): " +
                attrName + "=" + attrValue + " of " + xmlNode.tagName);
        }

        /// <summary>
        /// Parses xmlData and appends one node to root for each known top-level element. A fresh
        /// RootNode is created only when root is null; a non-null root is extended, not cleared.
        /// Only top-level tags are checked here, and unknown ones are logged and skipped.
        /// </summary>
        public void Read(string xmlData, ref RootNode root)
        {
            xmlReader.Parse(xmlData);
            if (root == null) root = new RootNode();

            XMLNode xmlRoot = xmlReader.GetRootNode();
            int count = xmlRoot.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode xmlNode = xmlRoot.children[i];
                switch (xmlNode.tagName)
                {
                    case "Initializer":
                        CreateInitializerNode(root, xmlNode);
                        break;
                    case "Trigger":
                        CreateTriggerNode(root, xmlNode);
                        break;
                    case "Quest":
                        CreateQuestNode(root, xmlNode);
                        break;
                    case "Dialog":
                        CreateDialogNode(root, xmlNode);
                        break;
                    // Bubble and BubbleTalk are synonyms.
                    case "Bubble":
                    case "BubbleTalk":
                        CreateBubbleTalkNode(root, xmlNode);
                        break;
                    default:
                        PrintUnknownNode(xmlNode, "Read");
                        break;
                }
            }
        }

        /// <summary>
        /// Covers the tags a Trigger block accepts beyond the common set. Returns false for any
        /// other tag, so the caller can try the group tags next.
        /// </summary>
        bool CreateTriggerLeafNode(XMLNode childNode, Node newNode)
        {
            if (childNode.tagName == "Wait")
                NodeFactory.CreateWaitNode(newNode, childNode);
            else if (childNode.tagName == "Event")
                NodeFactory.CreateEventNode(newNode, childNode);
            else if (childNode.tagName == "Continue")
                NodeFactory.CreateContinueNode(newNode, childNode);
            else
                return false;
            return true;
        }

        /// <summary>
        /// Accepts exactly the same tags as the trigger variant.
        /// </summary>
        bool CreateQuestLeafNode(XMLNode childNode, Node newNode)
        {
            if (childNode.tagName == "Wait")
                NodeFactory.CreateWaitNode(newNode, childNode);
            else if (childNode.tagName == "Event")
                NodeFactory.CreateEventNode(newNode, childNode);
            else if (childNode.tagName == "Continue")
                NodeFactory.CreateContinueNode(newNode, childNode);
            else
                return false;
            return true;
        }

        /// <summary>
        /// Dialog blocks accept speech (S or Say), Choose menus and the three WaitFor tags, in
        /// addition to the Wait, Event and Continue tags they share with triggers and quests.
        /// Choose goes to CreateChooseNode, which reads its own Say and Option children instead of
        /// going through NodeFactory.
        /// </summary>
        bool CreateDialogLeafNodes(XMLNode childNode, Node newNode)
        {
            switch (childNode.tagName)
            {
                case "Wait":
                    NodeFactory.CreateWaitNode(newNode, childNode);
                    break;
                case "Event":
                    NodeFactory.CreateEventNode(newNode, childNode);
                    break;
                case "Continue":
                    NodeFactory.CreateContinueNode(newNode, childNode);
                    break;
                // In a dialog, S is shorthand for Say; in a bubble talk it means Speak.
                case "S":
                case "Say":
                    NodeFactory.CreateSayNode(newNode, childNode);
                    break;
                case "Choose":
                    CreateChooseNode(newNode, childNode);
                    break;
                case "WaitForSeconds":
                    NodeFactory.CreateWaitForSecondsNode(newNode, childNode);
                    break;
                case "WaitForSignal":
                    NodeFactory.CreateWaitForSignalNode(newNode, childNode);
                    break;
                case "WaitForCharacterState":
                    NodeFactory.CreateWaitForCharacterStateNode(newNode, childNode);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Bubble talks accept Speak, SpeakAndWait, Event and the three WaitFor tags, but not Wait,
        /// Continue, Say or Choose.
        /// </summary>
        bool CreateBubbleTalkLeafNodes(XMLNode childNode, Node newNode)
        {
            switch (childNode.tagName)
            {
                case "S":
                case "Speak":
                    NodeFactory.CreateSpeakNode(newNode, childNode);
                    break;
                case "SpeakAndWait":
                    NodeFactory.CreateSpeakAndWaitNode(newNode, childNode);
                    break;
                case "Event":
                    NodeFactory.CreateEventNode(newNode, childNode);
                    break;
                case "WaitForSeconds":
                    NodeFactory.CreateWaitForSecondsNode(newNode, childNode);
                    break;
                case "WaitForSignal":
                    NodeFactory.CreateWaitForSignalNode(newNode, childNode);
                    break;
                case "WaitForCharacterState":
                    NodeFactory.CreateWaitForCharacterStateNode(newNode, childNode);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// First tries the tags common to every block kind (variables, comparisons, arithmetic and
        /// Log), then falls through to the tag set for rootType. Initializer has no extra set, so
        /// any other tag inside it returns false. A false result lets the caller try group nodes
        /// next.
        /// </summary>
        bool CreateLeafNodes(XMLNode childNode, Node newNode, Type rootType)
        {
            switch (childNode.tagName)
            {
                case "Set":
                    // The flag is true only inside an Initializer block, including any If, Until
                    // or Rand nested in it, because rootType is passed down unchanged.
                    NodeFactory.CreateSetNode(newNode, childNode, rootType == typeof(InitializerNode));
                    break;
                case "Unset":
                    NodeFactory.CreateUnsetNode(newNode, childNode);
                    break;
                case "Eval":
                    NodeFactory.CreateEvalNode(newNode, childNode);
                    break;
                case "Log":
                    NodeFactory.CreateLogNode(newNode, childNode);
                    break;
                case "IsNull":
                    NodeFactory.CreateIsNullNode(newNode, childNode);
                    break;
                case "IsNotNull":
                    NodeFactory.CreateIsNotNullNode(newNode, childNode);
                    break;
                case "IsTrue":
                    NodeFactory.CreateIsTrueNode(newNode, childNode);
                    break;
                case "IsFalse":
                    NodeFactory.CreateIsFalseNode(newNode, childNode);
                    break;
                case "AreEqual":
                    NodeFactory.CreateAreEqualNode(newNode, childNode);
                    break;
                case "AreNotEqual":
                    NodeFactory.CreateAreNotEqualNode(newNode, childNode);
                    break;
                case "Greater":
                    NodeFactory.CreateGreaterNode(newNode, childNode);
                    break;
                case "GreaterOrEqual":
                    NodeFactory.CreateGreaterOrEqualNode(newNode, childNode);
                    break;
                case "Less":
                    NodeFactory.CreateLessNode(newNode, childNode);
                    break;
                case "LessOrEqual":
                    NodeFactory.CreateLessOrEqualNode(newNode, childNode);
                    break;
                case "Add":
                    NodeFactory.CreateAddNode(newNode, childNode);
                    break;
                case "Subtract":
                    NodeFactory.CreateSubtractNode(newNode, childNode);
                    break;
                case "Inc":
                    NodeFactory.CreateIncNode(newNode, childNode);
                    break;
                case "Dec":
                    NodeFactory.CreateDecNode(newNode, childNode);
                    break;
                default:
                    if (rootType == typeof(TriggerNode))
                        return CreateTriggerLeafNode(childNode, newNode);
                    if (rootType == typeof(QuestNode))
                        return CreateQuestLeafNode(childNode, newNode);
                    if (rootType == typeof(DialogNode))
                        return CreateDialogLeafNodes(childNode, newNode);
                    if (rootType == typeof(BubbleTalkNode))
                        return CreateBubbleTalkLeafNodes(childNode, newNode);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// If, Until and Rand may nest inside any block kind. Seq is allowed only when rootType is
        /// DialogNode. The group builders call back into CreateLeafNodes and CreateGroupNodes with
        /// the same rootType, so nesting depth is limited only by the XML.
        /// </summary>
        bool CreateGroupNodes(XMLNode childNode, Node newNode, Type rootType)
        {
            if (childNode.tagName == "If")
                CreateIfNode(newNode, childNode, rootType);
            else if (childNode.tagName == "Until")
                CreateUntilNode(newNode, childNode, rootType);
            else if (childNode.tagName == "Rand")
                CreateRandNode(newNode, childNode, rootType);
            else
            {
                // A Seq inside a BubbleTalk, Trigger, Quest or Initializer therefore returns false
                // and is logged as unknown by the caller.
                if (rootType == typeof(DialogNode))
                {
                    if (childNode.tagName == "Seq")
                        CreateSeqNode(newNode, childNode);
                    else
                        return false;
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the optional Out attribute into a NodeModifier (None, True, False or Not,
        /// defaulting to None). It then attaches the new node to parent and builds each child
        /// through the leaf-then-group dispatch.
        /// </summary>
        UntilNode CreateUntilNode(Node parent, XMLNode xmlNode, Type rootType)
        {
            string outValue;
            // default out is None
            NodeModifier outNodeResult = NodeModifier.None;
            // An unrecognised Out value is logged and the default stays: for example, Out="Yes"
            // gives an UntilNode with NodeModifier.None.
            if (xmlNode.TryGetAttribute("Out", out outValue))
            {
                if (outValue == "None")
                    outNodeResult = NodeModifier.None;
                else if (outValue == "True")
                    outNodeResult = NodeModifier.True;
                else if (outValue == "False")
                    outNodeResult = NodeModifier.False;
                else if (outValue == "Not")
                    outNodeResult = NodeModifier.Not;
                else
                    PrintUnknownAttributeValue(xmlNode, "Out", outValue, "CreateUntilNode");
            }

            UntilNode newNode = new UntilNode(outNodeResult);
            // The node is attached before its children are read, so it stays in the tree even when
            // every child is rejected.
            parent.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, rootType))
                    continue;
                if (CreateGroupNodes(childNode, newNode, rootType))
                    continue;
                PrintUnknownNode(childNode, "CreateUntilNode");
            }
            return newNode;
        }

        /// <summary>
        /// Uses the same Out parsing and child dispatch as CreateUntilNode, but produces an IfNode.
        /// </summary>
        IfNode CreateIfNode(Node parent, XMLNode xmlNode, Type rootType)
        {
            string outValue;
            // default out is None
            NodeModifier outNodeResult = NodeModifier.None;
            if (xmlNode.TryGetAttribute("Out", out outValue))
            {
                if (outValue == "None")
                    outNodeResult = NodeModifier.None;
                else if (outValue == "True")
                    outNodeResult = NodeModifier.True;
                else if (outValue == "False")
                    outNodeResult = NodeModifier.False;
                else if (outValue == "Not")
                    outNodeResult = NodeModifier.Not;
                else
                    PrintUnknownAttributeValue(xmlNode, "Out", outValue, "CreateIfNode");
            }

            IfNode newNode = new IfNode(outNodeResult);
            parent.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, rootType))
                    continue;
                if (CreateGroupNodes(childNode, newNode, rootType))
                    continue;
                PrintUnknownNode(childNode, "CreateIfNode");
            }
            return newNode;
        }

        /// <summary>
        /// Passes the ID and Value attributes to the RandNode constructor as raw strings and reads
        /// no Out modifier. Its ID makes it one of the node kinds that DialogExecutor.FindNode can
        /// match.
        /// </summary>
        RandNode CreateRandNode(Node parent, XMLNode xmlNode, Type rootType)
        {
            var newNode = new RandNode(xmlNode.GetAttribute("ID"), xmlNode.GetAttribute("Value"));
            parent.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, rootType))
                    continue;
                if (CreateGroupNodes(childNode, newNode, rootType))
                    continue;
                PrintUnknownNode(childNode, "CreateRandNode");
            }
            return newNode;
        }

        /// <summary>
        /// Initializer blocks read no attributes. Their rootType gives every Set node beneath them
        /// the initializer flag.
        /// </summary>
        InitializerNode CreateInitializerNode(RootNode root, XMLNode xmlNode)
        {
            InitializerNode newNode = new InitializerNode();
            root.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, typeof(InitializerNode)))
                    continue;
                if (CreateGroupNodes(childNode, newNode, typeof(InitializerNode)))
                    continue;
                PrintUnknownNode(childNode, "CreateInitializerNode");
            }
            return newNode;
        }

        /// <summary>
        /// Builds a trigger from its attributes and reads its children. It then sets event priority
        /// and inheritability from the WaitNode the node exposes afterwards. A trigger with no
        /// WaitNode is removed from the root again.
        /// </summary>
        TriggerNode CreateTriggerNode(RootNode root, XMLNode xmlNode)
        {
            string scopeValue;

            // Scope defaults to Any. An unrecognised Scope value is ignored without logging and
            // also leaves Any, unlike an unknown Out value, which is logged.
            TriggerScope scope = TriggerScope.Any;
            if (xmlNode.TryGetAttribute("Scope", out scopeValue))
            {
                switch (scopeValue)
                {
                    case "Mine": scope = TriggerScope.MyTown; break;
                    case "Friend": scope = TriggerScope.FriendTown; break;
                    case "Other": scope = TriggerScope.OtherTown; break;
                    case "Npc": scope = TriggerScope.NpcTown; break;
                    case "Resident": scope = TriggerScope.ResidentTown; break;
                }
            }

            bool inheritable = xmlNode.GetAttributeAsBool("Inherit");
            // A missing Period, Ratio or Count falls back to the matching TriggerNode constant.
            // Priority is read with no explicit default here.
            TriggerNode newNode = new TriggerNode(scope,
                                                  xmlNode.GetAttributeAsInt("Priority"),
                                                  xmlNode.GetAttributeAsInt("Period", TriggerNode.NO_PERIOD),
                                                  xmlNode.GetAttributeAsInt("Ratio", TriggerNode.ALWAYS_RATIO),
                                                  xmlNode.GetAttributeAsInt("Count", TriggerNode.INFINITE_COUNT),
                                                  inheritable);
            root.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, typeof(TriggerNode)))
                    continue;
                if (CreateGroupNodes(childNode, newNode, typeof(TriggerNode)))
                    continue;
                PrintUnknownNode(childNode, "CreateTriggerNode");
            }

            // The priority is chosen by exact match on the mask. PlayerApproached keeps normal
            // priority, the in-range and out-of-range events get low, and the near-item, plant and
            // building events get below normal. Any other mask, including a combination of bits,
            // keeps normal priority but forces Inheritable to true whatever the Inherit attribute
            // says.
            int eventPriority = TriggerNode.EVENT_PRIORITY_NORMAL;
            if (newNode.WaitNode != null)
            {
                EventBits bit = newNode.WaitNode.EventBitMask;
                switch (bit)
                {
                    case EventBits.PlayerApproached:
                        break;
                    case EventBits.PlayerInRange:
                    case EventBits.PlayerOutOfRange:
                        eventPriority = TriggerNode.EVENT_PRIORITY_LOW;
                        break;
                    case EventBits.PlayerNearItem:
                    case EventBits.PlayerNearPlant:
                    case EventBits.PlayerNearBuilding:
                        eventPriority = TriggerNode.EVENT_PRIORITY_BELOW_NORMAL;
                        break;
                    default:
                        inheritable = true;
                        break;
                }
                newNode.Inheritable = inheritable;
                newNode.EventPriority = eventPriority;
            }
            else
            {
                // The node was added to root before its children were read, so it is removed here,
                // and the node returned is detached from the tree.
                Debug.LogWarning(MessageType.Talkative, "Skipped a Quest has no Wait!");
                root.Children.Remove(newNode);
            }
            return newNode;
        }

        /// <summary>
        /// Works like CreateTriggerNode, except that scope defaults to MyTown, the node carries the
        /// quest's ID, Phase and Cond, and no Priority or Inherit attribute is read.
        /// </summary>
        QuestNode CreateQuestNode(RootNode root, XMLNode xmlNode)
        {
            string scopeValue;

            TriggerScope scope = TriggerScope.MyTown;
            if (xmlNode.TryGetAttribute("Scope", out scopeValue))
            {
                switch (scopeValue)
                {
                    case "Mine": scope = TriggerScope.MyTown; break;
                    case "Friend": scope = TriggerScope.FriendTown; break;
                    case "Other": scope = TriggerScope.OtherTown; break;
                    case "Npc": scope = TriggerScope.NpcTown; break;
                    case "Resident": scope = TriggerScope.ResidentTown; break;
                }
            }

            QuestNode newNode = new QuestNode(scope,
                                              xmlNode.GetAttributeAsInt("ID"),
                                              xmlNode.GetAttributeAsInt("Phase"),
                                              xmlNode.GetAttributeAsInt("Cond"),
                                              xmlNode.GetAttributeAsInt("Period", TriggerNode.NO_PERIOD),
                                              xmlNode.GetAttributeAsInt("Ratio", TriggerNode.ALWAYS_RATIO),
                                              xmlNode.GetAttributeAsInt("Count", TriggerNode.INFINITE_COUNT));
            root.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, typeof(QuestNode)))
                    continue;
                if (CreateGroupNodes(childNode, newNode, typeof(QuestNode)))
                    continue;
                PrintUnknownNode(childNode, "CreateQuestNode");
            }

            // Uses the same priority mapping as triggers, except that no case changes
            // inheritability; PlayerApproached and unlisted masks both keep normal priority.
            if (newNode.WaitNode != null)
            {
                int eventPriority = TriggerNode.EVENT_PRIORITY_NORMAL;
                switch (newNode.WaitNode.EventBitMask)
                {
                    case EventBits.PlayerInRange:
                    case EventBits.PlayerOutOfRange:
                        eventPriority = TriggerNode.EVENT_PRIORITY_LOW;
                        break;
                    case EventBits.PlayerNearItem:
                    case EventBits.PlayerNearPlant:
                    case EventBits.PlayerNearBuilding:
                        eventPriority = TriggerNode.EVENT_PRIORITY_BELOW_NORMAL;
                        break;
                }
                newNode.EventPriority = eventPriority;
            }
            else
            {
                Debug.LogWarning(MessageType.Talkative, "Skipped a Quest has no Wait! Q=" + xmlNode.GetAttributeAsInt("ID") + " P=" + xmlNode.GetAttributeAsInt("Phase"));
                // Removed the same way as a trigger without a Wait; the warning includes ID and
                // Phase to locate the block.
                root.Children.Remove(newNode);
            }
            return newNode;
        }

        /// <summary>
        /// Reads ID, Priority, Speaker, AutoHide as a float, and TouchHide, which defaults to true
        /// when absent. Children may include Say, Choose and Seq, which other block kinds reject.
        /// Unlike triggers and quests, a dialog is kept even when it has no children.
        /// </summary>
        DialogNode CreateDialogNode(RootNode root, XMLNode xmlNode)
        {
            DialogNode newNode = new DialogNode(xmlNode.GetAttribute("ID"),
                                                xmlNode.GetAttributeAsInt("Priority"),
                                                xmlNode.GetAttribute("Speaker"),
                                                xmlNode.GetAttributeAsFloat("AutoHide"),
                                                xmlNode.GetAttributeAsBool("TouchHide", true));
            root.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, typeof(DialogNode)))
                    continue;
                if (CreateGroupNodes(childNode, newNode, typeof(DialogNode)))
                    continue;
                PrintUnknownNode(childNode, "CreateDialogNode");
            }
            return newNode;
        }

        /// <summary>
        /// Reached only from dialog content, so it passes DialogNode as rootType to its children;
        /// this lets Seq nest inside Seq.
        /// </summary>
        SeqNode CreateSeqNode(Node parent, XMLNode xmlNode)
        {
            var newNode = new SeqNode(xmlNode.GetAttribute("ID"));
            parent.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, typeof(DialogNode)))
                    continue;
                if (CreateGroupNodes(childNode, newNode, typeof(DialogNode)))
                    continue;
                PrintUnknownNode(childNode, "CreateSeqNode");
            }
            return newNode;
        }

        /// <summary>
        /// Collects the question and the options from the child elements, then sets the text and
        /// attaches the node to parent after the loop, unlike the other builders, which attach
        /// first. With several S or Say children the last one wins; with none, SetText receives the
        /// empty string.
        /// </summary>
        ChooseNode CreateChooseNode(Node parent, XMLNode xmlNode)
        {
            string question = string.Empty;
            ChooseNode newNode = new ChooseNode(string.Empty, xmlNode.GetAttributeAsBool("Shuffle"));
            for (int i = 0; i < xmlNode.GetChildCount(); ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (childNode.tagName == "S" || childNode.tagName == "Say")
                {
                    question = childNode.textValue;
                }
                else if (childNode.tagName == "Option")
                {
                    // The option's label is the element text. RefID, EventID, Param and DisableIf
                    // are passed on as raw attribute strings, in that order.
                    newNode.AddOption(childNode.textValue,
                                      childNode.GetAttribute("RefID"),
                                      childNode.GetAttribute("EventID"),
                                      childNode.GetAttribute("Param"),
                                      childNode.GetAttribute("DisableIf"));
                }
                else
                {
                    PrintUnknownNode(childNode, "CreateChooseNode");
                }
            }
            newNode.SetText(question);
            parent.AddChild(newNode);
            return newNode;
        }

        /// <summary>
        /// Timeout defaults to 3f when the attribute is missing. No AutoHide or TouchHide
        /// attributes are read for bubble talks.
        /// </summary>
        BubbleTalkNode CreateBubbleTalkNode(RootNode root, XMLNode xmlNode)
        {
            BubbleTalkNode newNode = new BubbleTalkNode(xmlNode.GetAttribute("ID"),
                                                        xmlNode.GetAttributeAsInt("Priority"),
                                                        xmlNode.GetAttribute("Speaker"),
                                                        xmlNode.GetAttributeAsFloat("Timeout", 3f));
            root.AddChild(newNode);

            int count = xmlNode.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                XMLNode childNode = xmlNode.children[i];
                if (CreateLeafNodes(childNode, newNode, typeof(BubbleTalkNode)))
                    continue;
                if (CreateGroupNodes(childNode, newNode, typeof(BubbleTalkNode)))
                    continue;
                PrintUnknownNode(childNode, "CreateBubbleTalkNode");
            }
            return newNode;
        }
    }
}
