/*
 * Reads only the first data entry as a bool, evaluating expressions and parsing plain text.
 */
namespace ScriptEngine
{
    public class BoolParameter : AbstractParameter<bool>
    {
        public BoolParameter()
        {
        }

        public override bool GetValue(bool defaultValue)
        {
            // No data returns the caller's default, which is false for GetValue().
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            ParameterData data = DataList[0];
            if (data.IsExpression)
            {
                return (bool) Expression.Evaluate(data.Value);
            }

            bool value;
            // Unparseable text such as "1" yields false.
            bool.TryParse(data.Value, out value);
            return value;
        }
    }
}
