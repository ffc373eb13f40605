using System;
using System.Collections.Generic;
using Core;
using GameMessages;

namespace BehaviorTree
{
    /// <summary>
    /// A context's variables. Static variables are shared by every blackboard, so initializers
    /// can set game-wide state.
    /// </summary>
    public class Blackboard
    {
        private static Dictionary<string, IBVariable> staticVars = new Dictionary<string, IBVariable>();
        private Dictionary<string, IBVariable> vars = new Dictionary<string, IBVariable>();

        private VariableExprParser exprParser = new VariableExprParser();
        public VariableExprParser ExprParser { get { return exprParser; } }

        /// <summary>
        /// Looks in this blackboard first, then in the static variables; null when neither has it.
        /// </summary>
        public IBVariable GetVar(string name)
        {
            IBVariable variable;
            if (vars.TryGetValue(name, out variable) || staticVars.TryGetValue(name, out variable))
                return variable;
            return null;
        }

        public void SetVar(string name, IBVariable variable)
        {
            vars[name] = variable;
        }

        public void SetStaticVar(string name, IBVariable variable)
        {
            staticVars[name] = variable;
        }

        public void UnsetVar(string name)
        {
            vars.Remove(name);
            staticVars.Remove(name);
        }

        /// <summary>
        /// Fills the {references} of a text.
        /// </summary>
        public string GetStringFromExpr(string text)
        {
            exprParser.Parse(text, true);
            exprParser.ResolveVariableRef(this, text);
            return exprParser.GetResolvedValue().ToString();
        }

        /// <summary>
        /// Computes "name = expression" or a bare expression: terms joined by + - * / with the
        /// usual precedence. Gives the value, or null after logging an error.
        /// </summary>
        public IBValue Evaluate(string expr)
        {
            string name = null;
            string body = expr;
            int assign = expr.IndexOf('=');
            if (assign > 0 && VariableExprParser.IsPath(expr.Substring(0, assign).Trim()))
            {
                name = expr.Substring(0, assign).Trim();
                body = expr.Substring(assign + 1);
            }

            List<IBValue> values = new List<IBValue>();
            List<char> ops = new List<char>();
            try
            {
                foreach (string term in SplitTerms(body, ops))
                {
                    exprParser.Parse(term, false);
                    exprParser.ResolveVariableRef(this, term);
                    List<IBValue> resolved = exprParser.GetResolvedValues();
                    if (resolved.Count == 0)
                        throw new FormatException("Missing term");
                    values.Add(resolved[0]);
                }
                // Multiplication and division first, then addition and subtraction, left to right.
                foreach (string level in new string[] { "*/", "+-" })
                {
                    for (int i = 0; i < ops.Count; )
                    {
                        if (level.IndexOf(ops[i]) < 0) { ++i; continue; }
                        IBValue value = Operators.Calculate(values[i], ops[i], values[i + 1]);
                        if (value == null)
                            throw new FormatException("Requires numbers for " + ops[i]);
                        values[i] = value;
                        values.RemoveAt(i + 1);
                        ops.RemoveAt(i);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(MessageType.Talkative, "Cannot evaluate (@Evaluate): Expr=" + expr + " " + e.Message);
                return null;
            }

            if (name != null)
            {
                PrimitiveVariable variable = GetVar(name) as PrimitiveVariable;
                if (variable != null)
                    variable.SetValue(values[0]);
                else
                    SetVar(name, new PrimitiveVariable(values[0]));
            }
            return values[0];
        }

        /// <summary>
        /// Splits an expression at the operators outside quotes and braces; a minus where a term
        /// starts is its sign.
        /// </summary>
        private static List<string> SplitTerms(string expr, List<char> ops)
        {
            List<string> terms = new List<string>();
            string term = string.Empty;
            char closing = '\0';
            foreach (char c in expr)
            {
                if (closing != '\0')
                {
                    if (c == closing)
                        closing = '\0';
                }
                else if (c == '\'' || c == '{')
                {
                    closing = (c == '{') ? '}' : '\'';
                }
                else if ("+-*/".IndexOf(c) >= 0 && term.Trim().Length > 0)
                {
                    terms.Add(term);
                    ops.Add(c);
                    term = string.Empty;
                    continue;
                }
                term += c;
            }
            terms.Add(term);
            return terms;
        }
    }
}
