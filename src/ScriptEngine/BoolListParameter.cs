/*
 * Turns every data entry into a bool, in order. Expression entries are evaluated by the shared
 * Expression and cast; all others go through bool.TryParse.
 */
using System.Collections.Generic;

namespace ScriptEngine
{
    public class BoolListParameter : AbstractParameter<List<bool>>
    {
        public BoolListParameter()
        {
        }

        /// <summary>
        /// Returns a new empty list rather than null when there is no data.
        /// </summary>
        public override List<bool> GetValue()
        {
            return GetValue(new List<bool>());
        }

        public override List<bool> GetValue(List<bool> defaultValue)
        {
            if (DataList.Count == 0)
            {
                return defaultValue;
            }

            List<bool> ret = new List<bool>(DataList.Count);
            DataList.ForEach(data =>
            {
                if (data.IsExpression)
                {
                    ret.Add((bool) Expression.Evaluate(data.Value));
                }
                else
                {
                    bool value;
                    // TryParse ignores case and leaves false on failure, so "yes" becomes false.
                    bool.TryParse(data.Value, out value);
                    ret.Add(value);
                }
            });
            return ret;
        }
    }
}
