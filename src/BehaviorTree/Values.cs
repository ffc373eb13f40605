/*
 * Defines the values that blackboard variables hold: type ID constants, one shared null, and
 * immutable wrappers for bool, int, long, float, text and a variable reference. Conversion runs
 * through text: BValue.ConvertTo keeps the value for ANY or its own type, otherwise formats it
 * with ToString and reads that back with Const.FromText, which gives null when the text can't be
 * read as the target type. Numbers format and parse with the invariant culture, so the text round
 * trip does not depend on the machine's locale. NullValue converts to itself, and RefValue's text
 * comes from the variable it points to.
 */
using System.Globalization;

namespace BehaviorTree
{
    public static class Const
    {
        /// <summary>
        /// ConvertTo treats ANY as keep the value as it is.
        /// </summary>
        public const int ANY = -1;
        public const int BOOL = 1;
        public const int INT = 2;
        public const int LONG = 3;
        public const int FLOAT = 4;
        public const int STRING = 5;
        /// <summary>
        /// Only RefValue reports this ID; FromText has no case for it, so converting to it gives
        /// null.
        /// </summary>
        public const int VARIABLE = 6;

        /// <summary>
        /// NullValue's constructor is internal, so code outside this assembly uses this one
        /// instance.
        /// </summary>
        public static readonly NullValue Null = new NullValue();

        /// <summary>
        /// Reads text as a value of the type, or gives null where it can't be read so.
        /// </summary>
        internal static IBValue FromText(string text, int typeID)
        {
            bool b;
            int i;
            long l;
            float f;
            switch (typeID)
            {
                case BOOL:
                    // bool.TryParse accepts "true" or "false" in any letter case.
                    return bool.TryParse(text, out b) ? new BoolValue(b) : null;
                case INT:
                    // Integer style allows surrounding spaces and a leading sign but no decimal
                    // point, so "3.5" fails here and Operators.ToNumber goes on to LONG, then
                    // FLOAT.
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? new IntValue(i) : null;
                case LONG:
                    // Text beyond int range, such as "3000000000", fails INT and is read here.
                    return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? new LongValue(l) : null;
                case FLOAT:
                    // Float style also takes an exponent, so "1e3" reads as 1000.
                    return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? new FloatValue(f) : null;
                case STRING:
                    // Text always reads as a string, so every value can convert to STRING.
                    return new StringValue(text);
            }
            // ANY, VARIABLE, 0 and any other ID give null.
            return null;
        }
    }

    public enum ValueType
    {
        /// <summary>
        /// A number of whatever kind the value holds: int, long or float.
        /// </summary>
        Number,
    }

    public interface IBValue
    {
        int GetTypeID();
        IBValue ConvertTo(int typeID);
        IBVariable GetReference();
    }

    /// <summary>
    /// Has no members; RefValue is the type that implements it.
    /// </summary>
    public interface IBRefValue : IBValue
    {
    }

    /// <summary>
    /// Converts through the value's text, so numbers and "true"/"false" text convert both ways and
    /// anything converts to String.
    /// </summary>
    public abstract class BValue : IBValue
    {
        public abstract int GetTypeID();

        /// <summary>
        /// IntValue 7 to FLOAT formats "7" and reads 7.0; FloatValue 2.5 to INT formats "2.5",
        /// which Integer style rejects, so the result is null rather than a truncated 2.
        /// </summary>
        public virtual IBValue ConvertTo(int typeID)
        {
            if (typeID == Const.ANY || typeID == GetTypeID())
                return this;
            return Const.FromText(ToString(), typeID);
        }

        /// <summary>
        /// Only RefValue points to a variable; every other value gives null.
        /// </summary>
        public virtual IBVariable GetReference()
        {
            return null;
        }
    }

    public class NullValue : BValue
    {
        internal NullValue() { }

        /// <summary>
        /// 0 matches no Const type ID, so Operators never treats a null as a number.
        /// </summary>
        public override int GetTypeID() { return 0; }

        /// <summary>
        /// Returns itself even for a numeric target, not null as the text route would.
        /// </summary>
        public override IBValue ConvertTo(int typeID)
        {
            return this;
        }

        public override string ToString()
        {
            // Empty text, so a null joined with '+' adds nothing to the other side.
            return string.Empty;
        }
    }

    public class BoolValue : BValue
    {
        private bool value;
        public bool Value { get { return value; } }

        public BoolValue(bool value)
        {
            this.value = value;
        }

        public override int GetTypeID() { return Const.BOOL; }

        public override string ToString()
        {
            // Lowercase text that FromText reads back as BOOL.
            return value ? "true" : "false";
        }
    }

    public class IntValue : BValue
    {
        private int value;
        public int Value { get { return value; } }

        public IntValue(int value)
        {
            this.value = value;
        }

        public override int GetTypeID() { return Const.INT; }

        public override string ToString()
        {
            // Invariant formatting gives no group separators, so the text reads back through
            // FromText INT.
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class LongValue : BValue
    {
        private long value;
        public long Value { get { return value; } }

        public LongValue(long value)
        {
            this.value = value;
        }

        public override int GetTypeID() { return Const.LONG; }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class FloatValue : BValue
    {
        private float value;
        public float Value { get { return value; } }

        public FloatValue(float value)
        {
            this.value = value;
        }

        public override int GetTypeID() { return Const.FLOAT; }

        public override string ToString()
        {
            // The invariant culture keeps '.' as the decimal point, matching the culture FromText
            // FLOAT parses with.
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A string held by a variable.
    /// </summary>
    public class StringValue : BValue
    {
        private string value;

        public StringValue(string value)
        {
            this.value = value;
        }

        public override int GetTypeID() { return Const.STRING; }

        public override string ToString()
        {
            return value;
        }
    }

    /// <summary>
    /// Literal text from a script; the condition nodes refuse it where a variable is needed.
    /// </summary>
    public class TextValue : StringValue
    {
        /// <summary>
        /// Operators.Calculate also builds one when '+' joins text.
        /// </summary>
        public TextValue(string value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// Points to a variable.
    /// </summary>
    public class RefValue : BValue, IBRefValue
    {
        private IBVariable variable;

        public RefValue(IBVariable variable)
        {
            this.variable = variable;
        }

        public override int GetTypeID() { return Const.VARIABLE; }

        public override IBVariable GetReference()
        {
            return variable;
        }

        public override string ToString()
        {
            // Converting a RefValue reads whatever text the variable's ToString gives.
            return variable.ToString();
        }
    }
}
