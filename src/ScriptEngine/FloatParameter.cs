/*
 * Reads only the first data entry as a float, evaluating expressions and parsing plain text.
 */
namespace ScriptEngine
{
    public class FloatParameter : AbstractParameter<float>
    {
        public FloatParameter()
        {
        }

        public override float GetValue(float defaultValue)
        {
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            ParameterData data = DataList[0];
            if (data.IsExpression)
            {
                return (float) Expression.Evaluate(data.Value);
            }

            float value;
            // A failed parse, such as "abc", returns 0 rather than the default value.
            float.TryParse(data.Value, out value);
            return value;
        }
    }
}
