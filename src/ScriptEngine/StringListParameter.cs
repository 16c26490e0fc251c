/*
 * Collects each data entry as a string, in order. Expressions are evaluated by the shared
 * Expression and cast; plain entries use Value unchanged.
 */
using System.Collections.Generic;

namespace ScriptEngine
{
    public class StringListParameter : AbstractParameter<List<string>>
    {
        public StringListParameter()
        {
        }

        /// <summary>
        /// No data gives a new empty list, not null.
        /// </summary>
        public override List<string> GetValue()
        {
            return GetValue(new List<string>());
        }

        public override List<string> GetValue(List<string> defaultValue)
        {
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            List<string> ret = new List<string>(DataList.Count);
            DataList.ForEach(data =>
            {
                if (data.IsExpression)
                {
                    ret.Add((string) Expression.Evaluate(data.Value));
                }
                else
                {
                    ret.Add(data.Value);
                }
            });
            return ret;
        }
    }
}
