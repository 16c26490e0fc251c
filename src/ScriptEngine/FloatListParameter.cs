/*
 * Turns every data entry into a float, in order. Expressions are evaluated by the shared
 * Expression and cast; plain text goes through float.TryParse.
 */
using System.Collections.Generic;

namespace ScriptEngine
{
    public class FloatListParameter : AbstractParameter<List<float>>
    {
        public FloatListParameter()
        {
        }

        /// <summary>
        /// Returns a new empty list rather than null when no data is present.
        /// </summary>
        public override List<float> GetValue()
        {
            return GetValue(new List<float>());
        }

        public override List<float> GetValue(List<float> defaultValue)
        {
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            List<float> ret = new List<float>(DataList.Count);
            DataList.ForEach(data =>
            {
                if (data.IsExpression)
                {
                    ret.Add((float) Expression.Evaluate(data.Value));
                }
                else
                {
                    float value;
                    // Parsing uses the current culture, and text that fails to parse adds 0.
                    float.TryParse(data.Value, out value);
                    ret.Add(value);
                }
            });
            return ret;
        }
    }
}
