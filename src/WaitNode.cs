/*
 * Describes a wait on game events: an event bit mask plus conditions, each made of a property
 * type, a value string and an operation. Static helpers turn configuration strings into the enums,
 * ignoring case. Execute asks the DialogContext's OnWait handler whether to proceed; with no
 * handler the node returns true.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;

namespace Talkative
{
    public class WaitNode : Node
    {
        /// <summary>
        /// Names what a condition inspects. Undefined is also what ParsePropertyType returns when
        /// nothing matches.
        /// </summary>
        public enum PropertyType
        {
            Undefined,
            Range,
            ID,
            RefID,
            InstanceID,
            Type,
            Health,
            GrowthLevel,
            MessageID,
            ActionType,
            Actor,
            ActorType,
            ActorID,
            Position,
            InteriorRefID,
            WidgetID,
            Level,
            GroupID,
            Weather,
            HourTime,
            Tag,
            MyTown,
            FriendTown,
            OtherTown,
            NpcTown,
            Indoor,
            Outdoor,
            Unsettled,
        }

        /// <summary>
        /// Equal is also what ParseOperationType returns for blank or unknown input.
        /// </summary>
        public enum OperationType
        {
            Equal,
            NotEqual,
            StartsWith,
            NotStartsWith,
            Greater,
            GreaterOrEqual,
            Less,
            LessOrEqual,
            IsNotNull,
            IsTrue,
            IsFalse,
            InRange,
        }


        private EventBits eventMask;
        public EventBits EventBitMask
        {
            get { return eventMask; }
        }

        /// <summary>
        /// AddCondition appends to all three lists together, so index i in each list forms one
        /// condition. The mask-only constructor leaves the lists empty.
        /// </summary>
        private List<PropertyType> propertyTypes = new List<PropertyType>();
        public List<PropertyType> Properties
        {
            get { return propertyTypes; }
        }

        private List<string> values = new List<string>();
        public List<string> Values
        {
            get { return values; }
        }

        private List<OperationType> operationTypes = new List<OperationType>();
        public List<OperationType> Operations
        {
            get { return operationTypes; }
        }

        private WaitNode() {}
        public WaitNode(EventBits eventMask)
            : base("Wait")
        {
            this.eventMask = eventMask;
        }

        /// <summary>
        /// Shortcut for a wait with exactly one condition.
        /// </summary>
        public WaitNode(EventBits eventMask, PropertyType propertyType, string value, OperationType operationType)
            : base("Wait")
        {
            this.eventMask = eventMask;
            AddCondition(propertyType, value, operationType);
        }

        public void AddCondition(PropertyType propertyType, string value, OperationType operationType)
        {
            propertyTypes.Add(propertyType);
            values.Add(value);
            operationTypes.Add(operationType);
        }

        /// <summary>
        /// Matches enum names while ignoring case; for example, "hourtime" gives HourTime. Null,
        /// empty or unmatched strings give Undefined.
        /// </summary>
        public static PropertyType ParsePropertyType(string propertyString)
        {
            if (string.IsNullOrEmpty(propertyString))
                return PropertyType.Undefined;

            foreach( PropertyType propertyType in Enum.GetValues(typeof(PropertyType)) )
            {
                if (string.Compare(propertyString, propertyType.ToString(), true) == 0)
                {
                    return propertyType;
                }
            }

            return PropertyType.Undefined;
        }

        /// <summary>
        /// Uses the same case-ignoring match, but a blank or unmatched string falls back to Equal,
        /// so a missing operation reads as equality.
        /// </summary>
        public static OperationType ParseOperationType(string operationString)
        {
            if (string.IsNullOrEmpty(operationString))
                return OperationType.Equal;

            foreach (OperationType operationType in Enum.GetValues(typeof(OperationType)))
            {
                if (string.Compare(operationString, operationType.ToString(), true) == 0)
                {
                    return operationType;
                }
            }

            return OperationType.Equal;
        }

        public override FlowControl Execute(IContext ctx)
        {
            // OnWait receives the context and this node. A false answer makes the node return
            // false; a true answer, or no handler, returns true.
            DialogContext dlgCtx = ctx as DialogContext;
            if (dlgCtx.OnWait != null)
            {
                if (!dlgCtx.OnWait(dlgCtx, this))
                    return dlgCtx.Return(false);
            }

            return dlgCtx.Return(true);
        }

        /// <summary>
        /// Formats as the node name, the event mask in brackets, then "of" and the parent's text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}[E={1}] of {2}", Name, eventMask, parent.ToString());
        }
    }
}
