using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace BehaviorTree
{
    /// <summary>
    /// Reads a value expression. In expression mode the whole text is one term: {path} or a bare
    /// path is a variable, a number, true/false or 'quoted' text a literal, anything else text. In
    /// text mode the text is a template in which each {path} is a variable.
    /// </summary>
    public class VariableExprParser
    {
        private static readonly Regex pathPattern = new Regex(@"^[A-Za-z_]\w*(\.[A-Za-z_]\w*)*$");
        private static readonly Regex integerPattern = new Regex(@"^-?\d+$");
        private static readonly Regex decimalPattern = new Regex(@"^-?\d*\.\d+$");

        private string path;
        private IBValue literal;
        // Text mode: literal text at even indexes, variable paths at odd ones.
        private List<string> template = new List<string>();
        private IBValue resolved;

        internal static bool IsPath(string text)
        {
            return pathPattern.IsMatch(text) && text != "true" && text != "false";
        }

        /// <summary>
        /// A number, true or false, or null for any other text.
        /// </summary>
        private static IBValue ParseLiteral(string text)
        {
            if (integerPattern.IsMatch(text))
                return Const.FromText(text, Const.INT) ?? Const.FromText(text, Const.LONG);
            if (decimalPattern.IsMatch(text))
                return Const.FromText(text, Const.FLOAT);
            if (text == "true" || text == "false")
                return new BoolValue(text == "true");
            return null;
        }

        public void Parse(string expr, bool isText = false)
        {
            path = null;
            literal = null;
            template.Clear();
            resolved = null;

            string text = (expr ?? string.Empty).Trim();
            if (text.Length == 0)
                return;

            if (text[0] == '{' && text.IndexOf('}') == text.Length - 1)
                path = text.Substring(1, text.Length - 2).Trim();
            else if ((literal = ParseLiteral(text)) != null)
                return;
            else if (!isText && IsPath(text))
                path = text;
            else if (!isText)
                literal = (text.Length > 1 && text[0] == '\'' && text[text.Length - 1] == '\'')
                    ? new TextValue(text.Substring(1, text.Length - 2))
                    : new TextValue(text);
            else
                SplitTemplate(expr);
        }

        private void SplitTemplate(string expr)
        {
            int start = 0;
            int open;
            while ((open = expr.IndexOf('{', start)) >= 0)
            {
                int close = expr.IndexOf('}', open);
                if (close < 0)
                    break;
                template.Add(expr.Substring(start, open - start));
                template.Add(expr.Substring(open + 1, close - open - 1).Trim());
                start = close + 1;
            }
            template.Add(expr.Substring(start));
        }

        /// <summary>
        /// Looks the parsed references up; a missing variable or property resolves to Const.Null.
        /// </summary>
        public void ResolveVariableRef(Blackboard blackboard, string expr)
        {
            if (path != null)
            {
                resolved = ResolvePath(blackboard, path);
            }
            else if (literal != null)
            {
                resolved = literal;
            }
            else if (template.Count > 0)
            {
                StringBuilder text = new StringBuilder();
                for (int i = 0; i < template.Count; ++i)
                    text.Append((i % 2 == 0) ? template[i] : ResolvePath(blackboard, template[i]).ToString());
                resolved = new TextValue(text.ToString());
            }
        }

        /// <summary>
        /// Follows a dotted path through GetVar and GetProperty; a variable resolves to its value.
        /// </summary>
        private static IBValue ResolvePath(Blackboard blackboard, string path)
        {
            string[] names = path.Split('.');
            IBVariable variable = blackboard.GetVar(names[0]);
            if (variable == null)
                return Const.Null;

            IBValue value = variable.GetValue();
            for (int i = 1; i < names.Length; ++i)
            {
                variable = value.GetReference();
                value = (variable != null) ? variable.GetProperty(names[i]) : null;
                if (value == null)
                    return Const.Null;
                if (value.GetReference() != null)
                    value = value.GetReference().GetValue();
            }
            return value;
        }

        /// <summary>
        /// Const.Null when the text was empty.
        /// </summary>
        public IBValue GetResolvedValue()
        {
            return resolved ?? Const.Null;
        }

        /// <summary>
        /// The value as the type, or null where it can't be; -1 keeps it as it is.
        /// </summary>
        public IBValue GetResolvedValue(int typeID)
        {
            return GetResolvedValue().ConvertTo(typeID);
        }

        /// <summary>
        /// Number gives an int, long or float, or null for a value that is no number.
        /// </summary>
        public IBValue GetResolvedValue(ValueType valueType)
        {
            return Operators.ToNumber(GetResolvedValue());
        }

        public List<IBValue> GetResolvedValues()
        {
            List<IBValue> values = new List<IBValue>();
            if (resolved != null)
                values.Add(resolved);
            return values;
        }

        /// <summary>
        /// True when the parsed text is one variable path: "a.b.c" gives "a" and [b, c].
        /// </summary>
        public bool GetResolvedVariableTokens(string expr, ref string root, ref List<string> properties)
        {
            if (path == null || !IsPath(path))
                return false;

            string[] names = path.Split('.');
            root = names[0];
            properties.Clear();
            for (int i = 1; i < names.Length; ++i)
                properties.Add(names[i]);
            return true;
        }
    }
}
