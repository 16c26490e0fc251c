/*
 * Reads the first data entry as a string, evaluating it when it is an expression.
 */
namespace ScriptEngine
{
    public class StringParameter : AbstractParameter<string>
    {
        public StringParameter()
        {
        }

        /// <summary>
        /// GetValue() is not overridden, so with no data it yields null through the base
        /// default(T).
        /// </summary>
        public override string GetValue(string defaultValue)
        {
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            ParameterData data = DataList[0];
            return data.IsExpression ? (string) Expression.Evaluate(data.Value) : data.Value;
        }
    }
}
