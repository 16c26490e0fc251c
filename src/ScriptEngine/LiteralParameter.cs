/*
 * Reads only the first data entry as a Literal: expressions are evaluated and plain text is
 * wrapped.
 */
namespace ScriptEngine
{
    public class LiteralParameter : AbstractParameter<Literal>
    {
        public LiteralParameter()
        {
        }

        /// <summary>
        /// With no data the result is a new default Literal rather than null.
        /// </summary>
        public override Literal GetValue()
        {
            return GetValue(new Literal());
        }

        public override Literal GetValue(Literal defaultValue)
        {
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            ParameterData data = DataList[0];
            return data.IsExpression ? Expression.Evaluate(data.Value) : new Literal(data.Value);
        }
    }
}
