/*
 * Holds one value given for a parameter. IsExpression chooses evaluation over plain parsing of
 * Value, while RawValue is what AbstractParameter checks when discarding empty entries.
 */
namespace ScriptEngine
{
    public class ParameterData
    {
        /// <summary>
        /// Defaults to a non-expression with empty strings.
        /// </summary>
        public ParameterData()
            : this(false, string.Empty, string.Empty)
        {
        }

        public ParameterData(bool isExpression, string value, string rawValue)
        {
            IsExpression = isExpression;
            Value = value;
            RawValue = rawValue;
        }

        public bool IsExpression { get; set; }
        public string Value { get; set; }
        public string RawValue { get; set; }

        public ParameterData Clone()
        {
            return new ParameterData(IsExpression, Value, RawValue);
        }
    }
}
