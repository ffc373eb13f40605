namespace BehaviorTree
{
    /// <summary>
    /// The comparisons and arithmetic that the condition and numeric nodes share.
    /// </summary>
    public static class Operators
    {
        public enum OpResult
        {
            Success,
            Fail,
            Ok,
            InvalidValue,
            EXCEPTION,
        }

        public enum CompareOp
        {
            Greater,
            GreaterEqual,
            Less,
            LessEqual,
        }

        private static bool IsNumber(IBValue value)
        {
            int typeID = value.GetTypeID();
            return typeID == Const.INT || typeID == Const.LONG || typeID == Const.FLOAT;
        }

        /// <summary>
        /// The value as an int, long or float, or null where it holds no number.
        /// </summary>
        internal static IBValue ToNumber(IBValue value)
        {
            if (IsNumber(value))
                return value;
            if (value is StringValue)
                return value.ConvertTo(Const.INT) ?? value.ConvertTo(Const.LONG) ?? value.ConvertTo(Const.FLOAT);
            return null;
        }

        /// <summary>
        /// Compares two numbers as floats when either is one, else as longs.
        /// </summary>
        private static int Compare(IBValue lhs, IBValue rhs)
        {
            if (lhs is FloatValue || rhs is FloatValue)
                return ((FloatValue)lhs.ConvertTo(Const.FLOAT)).Value.CompareTo(((FloatValue)rhs.ConvertTo(Const.FLOAT)).Value);
            return ((LongValue)lhs.ConvertTo(Const.LONG)).Value.CompareTo(((LongValue)rhs.ConvertTo(Const.LONG)).Value);
        }

        /// <summary>
        /// '+' joins text when either side is text; otherwise both sides must be numbers. An int
        /// stays an int, a long with a long, a float when either is one. Null for no number.
        /// </summary>
        internal static IBValue Calculate(IBValue lhs, char op, IBValue rhs)
        {
            if (op == '+' && (lhs is StringValue || rhs is StringValue))
                return new TextValue(lhs.ToString() + rhs.ToString());

            lhs = ToNumber(lhs);
            rhs = ToNumber(rhs);
            if (lhs == null || rhs == null)
                return null;

            if (lhs is FloatValue || rhs is FloatValue)
            {
                float a = ((FloatValue)lhs.ConvertTo(Const.FLOAT)).Value;
                float b = ((FloatValue)rhs.ConvertTo(Const.FLOAT)).Value;
                return new FloatValue(op == '+' ? a + b : op == '-' ? a - b : op == '*' ? a * b : a / b);
            }
            if (lhs is LongValue || rhs is LongValue)
            {
                long a = ((LongValue)lhs.ConvertTo(Const.LONG)).Value;
                long b = ((LongValue)rhs.ConvertTo(Const.LONG)).Value;
                return new LongValue(op == '+' ? a + b : op == '-' ? a - b : op == '*' ? a * b : a / b);
            }
            int x = ((IntValue)lhs).Value;
            int y = ((IntValue)rhs).Value;
            return new IntValue(op == '+' ? x + y : op == '-' ? x - y : op == '*' ? x * y : x / y);
        }

        private static IBValue Resolve(Blackboard blackboard, string expr)
        {
            VariableExprParser parser = blackboard.ExprParser;
            parser.Parse(expr, false);
            parser.ResolveVariableRef(blackboard, expr);
            return parser.GetResolvedValue();
        }

        /// <summary>
        /// Numbers compare as numbers, null equals only null, anything else compares as text. An
        /// empty side is an exception.
        /// </summary>
        public static OpResult AreEqual(Blackboard blackboard, string value1, string value2, string caller, ref string log)
        {
            if (string.IsNullOrWhiteSpace(value1) || string.IsNullOrWhiteSpace(value2))
            {
                log = "Requires two values (@" + caller + "): V1=" + value1 + ", V2=" + value2;
                return OpResult.EXCEPTION;
            }

            IBValue lhs = Resolve(blackboard, value1);
            IBValue rhs = Resolve(blackboard, value2);
            bool equal;
            if (IsNumber(lhs) && IsNumber(rhs))
                equal = Compare(lhs, rhs) == 0;
            else if (lhs is NullValue || rhs is NullValue)
                equal = lhs == rhs;
            else
                equal = lhs.ToString() == rhs.ToString();
            return equal ? OpResult.Success : OpResult.Fail;
        }

        /// <summary>
        /// Both sides must resolve to numbers, else it is an exception.
        /// </summary>
        public static OpResult CompareNumber(Blackboard blackboard, string value1, string value2, CompareOp op, string caller, ref string log)
        {
            IBValue lhs = ToNumber(Resolve(blackboard, value1));
            IBValue rhs = ToNumber(Resolve(blackboard, value2));
            if (lhs == null || rhs == null)
            {
                log = "Requires numbers (@" + caller + "): V1=" + value1 + ", V2=" + value2;
                return OpResult.EXCEPTION;
            }

            int order = Compare(lhs, rhs);
            bool result = (op == CompareOp.Greater) ? order > 0
                : (op == CompareOp.GreaterEqual) ? order >= 0
                : (op == CompareOp.Less) ? order < 0
                : order <= 0;
            return result ? OpResult.Success : OpResult.Fail;
        }

        /// <summary>
        /// Sets the variable, in place, to its number plus sign times the value. A value that is
        /// no number is InvalidValue; a missing variable, or one holding no number, is Fail.
        /// </summary>
        public static OpResult AddVarNumber(Blackboard blackboard, string name, IBValue value, int sign, string caller, ref string log)
        {
            if (value == null || !IsNumber(value))
            {
                log = "Requires a number (@" + caller + "): VarName=" + name;
                return OpResult.InvalidValue;
            }

            PrimitiveVariable variable = blackboard.GetVar(name) as PrimitiveVariable;
            if (variable == null || !IsNumber(variable.GetValue()))
                return OpResult.Fail;

            variable.SetValue(Calculate(variable.GetValue(), '+', Calculate(new IntValue(sign), '*', value)));
            return OpResult.Ok;
        }
    }
}
