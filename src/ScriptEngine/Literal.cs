/*
 * Holds one dynamically typed value, a float number, string, boolean or null, and gives it
 * script-style operators for the expression evaluator. Arithmetic and comparisons convert operands
 * through the implicit float, string and bool casts at the bottom, so mixed types are coerced
 * rather than rejected. The comparison and equality operators return a Literal rather than a bool,
 * and && and || return one of their operands.
 */
using System;

namespace ScriptEngine
{
	public class Literal
	{
		#region Constructors

		public Literal()
		{
			Type = LiteralType.Null;
		}

		public Literal(float value)
		{
			Value = value;
			Type = LiteralType.Number;
		}

		public Literal(string value)
		{
			Value = value;
			Type = LiteralType.String;
		}

		public Literal(bool value)
		{
			Value = value;
			Type = LiteralType.Boolean;
		}

		#endregion

		public object Value { get; private set; }

		public LiteralType Type { get; private set; }

		public bool IsNull()
		{
			return Type == LiteralType.Null;
		}

		#region Override object class method

		public override bool Equals(object obj)
		{
			if (obj == null) {
				// A C# null equals a null-typed Literal; the == here yields a Literal that the
				// implicit cast turns into bool.
				return this == new Literal();
			}
			if (obj is Literal) {
				// Between two Literals Equals is strict: type and value must both match, so 1 and
				// "1" differ here although == calls them equal.
				Literal other = (Literal)obj;
				return Type == other.Type && object.Equals(Value, other.Value);
			}
			// Raw float, string and bool are wrapped and compared with ==, which does coerce: a
			// "1" string Literal equals 1f this way.
			if (obj is float) {
				return this == new Literal((float)obj);
			}
			if (obj is string) {
				return this == new Literal((string)obj);
			}
			if (obj is bool) {
				return this == new Literal((bool)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return (Value == null) ? -1 : Value.GetHashCode() ^ Type.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("[Literal: Value={0}, Type={1}]", Value, Type);
		}

		#endregion

		#region Operator

		public static Literal operator !(Literal left)
		{
			return new Literal(!(bool)left);
		}

		public static Literal operator +(Literal left)
		{
			return new Literal(+(float)left);
		}

		public static Literal operator -(Literal left)
		{
			return new Literal(-(float)left);
		}

		public static Literal operator +(Literal left, Literal right)
		{
			// A string on either side makes this concatenation: "a" + 1 gives "a1". Otherwise both
			// sides become floats, so true + 1 gives 2 and null + 1 gives 1.
			return (left.Type == LiteralType.String || right.Type == LiteralType.String) ? new Literal((string)left + (string)right) : new Literal((float)left + (float)right);
		}

		public static Literal operator -(Literal left, Literal right)
		{
			return new Literal((float)left - (float)right);
		}

		public static Literal operator *(Literal left, Literal right)
		{
			return new Literal((float)left * (float)right);
		}

		public static Literal operator /(Literal left, Literal right)
		{
			// Float division: dividing by zero gives infinity or NaN instead of throwing.
			return new Literal((float)left / (float)right);
		}

		public static Literal operator %(Literal left, Literal right)
		{
			return new Literal((float)left % (float)right);
		}

		public static Literal operator <(Literal left, Literal right)
		{
			// Only two strings are compared ordinally; any other pair is compared as floats, where
			// a non-numeric string becomes NaN and every comparison with NaN is false.
			return (left.Type == LiteralType.String && right.Type == LiteralType.String)
				? new Literal(string.CompareOrdinal((string)left, (string)right) < 0)
				: new Literal((float)left < (float)right);
		}

		public static Literal operator >(Literal left, Literal right)
		{
			return (left.Type == LiteralType.String && right.Type == LiteralType.String)
				? new Literal(string.CompareOrdinal((string)left, (string)right) > 0)
				: new Literal((float)left > (float)right);
		}

		public static Literal operator <=(Literal left, Literal right)
		{
			return (left.Type == LiteralType.String && right.Type == LiteralType.String)
				? new Literal(string.CompareOrdinal((string)left, (string)right) <= 0)
				: new Literal((float)left <= (float)right);
		}

		public static Literal operator >=(Literal left, Literal right)
		{
			return (left.Type == LiteralType.String && right.Type == LiteralType.String)
				? new Literal(string.CompareOrdinal((string)left, (string)right) >= 0)
				: new Literal((float)left >= (float)right);
		}

		public static Literal operator ==(Literal left, Literal right)
		{
			// C# null references are read as null Literals.
			left = left ?? new Literal();
			right = right ?? new Literal();

			// Same types compare by value, and two nulls are equal; null against any other type is
			// false. Other mixed pairs are compared as floats, so "1" == 1 and true == 1 are both
			// true.
			if (left.Type == right.Type) {
				switch (left.Type) {
				case LiteralType.Number:
					return new Literal((float)left == (float)right);
				case LiteralType.String:
					return new Literal((string)left == (string)right);
				case LiteralType.Boolean:
					return new Literal((bool)left == (bool)right);
				case LiteralType.Null:
					return new Literal(true);
				}
			} else if (left.Type == LiteralType.Null || right.Type == LiteralType.Null) {
				return new Literal(false);
			}
			return new Literal((float)left == (float)right);
		}

		public static Literal operator !=(Literal left, Literal right)
		{
			return new Literal(!(bool)(left == right));
		}

		/// <summary>
		/// These let C# &amp;&amp; and || work on Literals: a &amp;&amp; b tests false(a) and
		/// returns a when it is falsy, otherwise a &amp; b.
		/// </summary>
		public static bool operator true(Literal x)
		{
			return (bool)x;
		}

		public static bool operator false(Literal x)
		{
			return !(bool)x;
		}

		public static Literal operator &(Literal left, Literal right)
		{
			// Returns an operand, not a bool: "a" && 0 yields 0.
			return (bool)left ? right : left;
		}

		public static Literal operator |(Literal left, Literal right)
		{
			// Returns the left operand when truthy, else the right: "" || 5 yields 5.
			return (bool)left ? left : right;
		}

		#endregion

		#region Type Cast

		public static implicit operator float(Literal literal)
		{
			float value = 0;
			switch (literal.Type) {
			case LiteralType.Number:
				value  = (float)literal.Value;
				break;
			case LiteralType.String:
				// A string that does not parse as a number becomes NaN, not 0; Convert.ToSingle
				// maps booleans to 1 or 0.
				value = float.TryParse((string)literal.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : float.NaN;
				break;
			case LiteralType.Boolean:
				value = Convert.ToSingle(literal.Value);
				break;
			case LiteralType.Null:
				value = 0.0f;
				break;
			}
			return value;
		}

		public static implicit operator string(Literal literal)
		{
			string value = null;
			switch (literal.Type) {
			case LiteralType.Number:
			case LiteralType.String:
				// Numbers use float.ToString, which follows the current culture.
				value = literal.Value.ToString ();
				break;
			case LiteralType.Boolean:
				value = ((bool)literal.Value) ? "true" : "false";
				break;
			case LiteralType.Null:
				value = "null";
				break;
			}
			return value;
		}

		public static implicit operator bool(Literal literal)
		{
			bool value = false;
			switch (literal.Type) {
			case LiteralType.Number:
				// Nonzero, non-NaN numbers and non-empty strings are true; null is always false.
				value = (float)literal.Value != 0 && !float.IsNaN((float)literal.Value);
				break;
			case LiteralType.String:
				value = !string.IsNullOrEmpty((string)literal.Value);
				break;
			case LiteralType.Boolean:
				value = (bool)literal.Value;
				break;
			case LiteralType.Null:
				value = false;
				break;
			}
			return value;
		}

		#endregion
	}

}
