/*
 * Turns each data entry into a Literal, in order. Expressions yield the Expression's result
 * directly, and plain text is wrapped in a new Literal.
 */
using System.Collections.Generic;

namespace ScriptEngine
{
    public class LiteralListParameter : AbstractParameter<List<Literal>>
    {
        public LiteralListParameter()
        {
        }

        /// <summary>
        /// No data gives a new empty list, not null.
        /// </summary>
        public override List<Literal> GetValue()
        {
            return GetValue(new List<Literal>());
        }

        public override List<Literal> GetValue(List<Literal> defaultValue)
        {
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            List<Literal> ret = new List<Literal>(DataList.Count);
            // The output keeps one element per data entry, including duplicates from repeated
            // keys.
            DataList.ForEach(data =>
            {
                if (data.IsExpression)
                {
                    ret.Add(Expression.Evaluate(data.Value));
                }
                else
                {
                    ret.Add(new Literal(data.Value));
                }
            });
            return ret;
        }
    }
}
