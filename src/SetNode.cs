/*
 * Assigns a value to a blackboard variable or to a nested property path under one. The target name
 * is parsed into a root variable and a list of property names. Intermediate steps are followed or
 * created, and the value expression is resolved, typed either by the node's typeID or, for ANY, by
 * the value already at the target. The result is stored under the last property, or as the root
 * variable itself when there is no path.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;

namespace Talkative
{
    public class SetNode : Node
    {
        private string name;
        public string VarName
        {
            get { return name; }
        }

        private string value;
        public string Value
        {
            get { return value; }
        }

        private int typeID;
        public int Type
        {
            get { return typeID; }
        }

        /// <summary>
        /// Chooses SetStaticVar over SetVar for both places where the root is stored on the
        /// blackboard.
        /// </summary>
        private bool isStaticVar;
        
        private SetNode() {}

        public SetNode(string name, string value, int typeID, bool isStaticVar)
            : base("Set")
        {
            this.name = name;
            this.value = value;
            this.typeID = typeID;
            this.isStaticVar = isStaticVar;
        }

        public override FlowControl Execute(IContext context)
        {
            Blackboard blackboard = context.Blackboard;
            // A local copy: the type taken from an existing variable holds for this run only.
            int typeID = this.typeID;

            VariableExprParser parser = blackboard.ExprParser;
            parser.Parse(name, false);
            parser.ResolveVariableRef(blackboard, name);

            string rootVar = string.Empty;
            List<string> properties = new List<string>();
            // The name must resolve to variable tokens. rootVar receives the root name and
            // properties receives the path steps below it, which may be an empty list.
            if(!parser.GetResolvedVariableTokens(name, ref rootVar, ref properties))
                return context.Exception("Requires a variable expr (@SetNode): VarName=" + rootVar);
                
            IBVariable root = blackboard.GetVar(rootVar);

            // A missing root of a property path becomes a new dictionary, so that the walk below
            // creates the missing steps under it.
            if (root == null && properties.Count > 0)
            {
                root = new DictionaryVariable();
                if ( isStaticVar )
                    blackboard.SetStaticVar(rootVar, root);
                else
                    blackboard.SetVar(rootVar, root);
            }

            // The name's tokens are already copied into rootVar and properties, so the
            // blackboard's parser can be reused here for the value expression.
            parser.Parse(value, true);
            parser.ResolveVariableRef(blackboard, value);

            // root is null only when the name has no path and no such variable exists yet. In that
            // case the walk and the type lookup are skipped, and typeID stays as the node gave it.
            if (root != null)
            {
                // Walks every step except the last. A present step must hold a variable reference
                // and is followed; a missing step gets a new DictionaryVariable set on the current
                // root. For example, with three steps p, q and r, p and q are walked or created,
                // and r is left for the final write.
                for (int i = 0; i < properties.Count-1; ++i)
                {
                    IBValue val = root.GetProperty(properties[i]);
                    if (val != null)
                    {
                        if (val.GetTypeID() == BehaviorTree.Const.VARIABLE)
                        {
                            // Following the reference means later steps and the final write land
                            // inside the nested variable.
                            root = val.GetReference();
                        }
                        else
                            return context.Exception("Invalid properties (@SetNode): VarName=" + rootVar);
                    }
                    else
                    {
                        DictionaryVariable newRoot = new DictionaryVariable();
                        root.SetProperty(properties[i], newRoot);
                        root = newRoot;
                    }
                }

                // For ANY, the type comes from the value currently at the target when that value
                // is present, not Null and not a reference, so an overwrite keeps the earlier
                // type. A reference, Null or no value leaves ANY in place.
                if (typeID == BehaviorTree.Const.ANY)
                {
                    if (properties.Count > 0)
                    {
                        IBValue val = root.GetProperty(properties[properties.Count-1]);
                        if (val != null && val != BehaviorTree.Const.Null && !(val is IBRefValue))
                            typeID = val.GetTypeID();
                    } 
                    else
                    {
                        // With no path the root itself is the target, so its current value decides
                        // the type.
                        IBValue val = root.GetValue();
                        if (val != null && val != BehaviorTree.Const.Null && !(val is IBRefValue))
                            typeID = val.GetTypeID();
                    }
                }
            }

            IBValue resolvedValue;
            // A fixed type asks the parser for the value as that type; ANY lets the parser choose.
            if (typeID != BehaviorTree.Const.ANY)
                resolvedValue = parser.GetResolvedValue(typeID);
            else
                resolvedValue = parser.GetResolvedValue();

            // null means the value string could not be resolved, for the requested type when one
            // was fixed.
            if (resolvedValue == null)
            {
                return context.Exception("Cannot resolve value string (@SetNode): Value=" + value + "TypeID=" + typeID);
            }

            // A TextValue is stored as a StringValue holding the same text.
            if (resolvedValue is TextValue)
            {
                resolvedValue = new StringValue(resolvedValue.ToString());
            }

            // With a path, only the last property changes, and the root already on the blackboard
            // stays in place.
            if (properties.Count > 0)
            {
                root.SetProperty(properties[properties.Count-1], resolvedValue);
            } 
            else 
            {
                // A reference result makes the name point at the referenced variable itself. Any
                // other value is wrapped in a new PrimitiveVariable that replaces what the name
                // held.
                if (resolvedValue is IBRefValue)
                {
                    root = resolvedValue.GetReference();
                } 
                else
                {
                    root = new PrimitiveVariable(resolvedValue); 
                }

                if ( isStaticVar )
                    blackboard.SetStaticVar(rootVar, root);
                else
                    blackboard.SetVar(rootVar, root);
            }
          
            return context.Return(true);
        }
    }
}
