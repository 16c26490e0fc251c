/*
 * Holds the data entries collected for one named command parameter. The generic subclass adds a
 * typed GetValue, which concrete types implement by reading those entries, and an implicit
 * conversion so a parameter can be used directly as its value.
 */
using System.Collections.Generic;

namespace ScriptEngine
{
    public class AbstractParameter
    {
        public AbstractParameter()
        {
        }

        public Expression Expression { get; set; }
        public string Name { get; private set; }
        public List<ParameterData> DataList { get; private set; }

        public bool HasValue
        {
            get { return DataList.Count > 0; }
        }

        /// <summary>
        /// Must run before any other member, because DataList is created here and HasValue reads
        /// its count.
        /// </summary>
        public void Initialize(Expression expression, string name)
        {
            Expression = expression;
            Name = name;
            DataList = new List<ParameterData>();
        }

        /// <summary>
        /// Returns the first entry, or adds an empty non-expression entry when there is none.
        /// </summary>
        public ParameterData GetOrCreateData()
        {
            if (HasValue)
            {
                return DataList[0];
            }

            ParameterData data = new ParameterData();
            AddData(data);
            return data;
        }

        public void AddData(ParameterData data)
        {
            DataList.Add(data);
        }

        public bool RemoveData(ParameterData data)
        {
            return DataList.Remove(data);
        }

        public int RemoveInvalidData()
        {
            return DataList.RemoveAll(x => IsInvalidData(x));
        }

        public void RemoveAllData()
        {
            DataList.Clear();
        }

        /// <summary>
        /// An entry counts as invalid when RawValue is null or empty; RemoveInvalidData drops those
        /// entries and returns how many it removed.
        /// </summary>
        public virtual bool IsInvalidData(ParameterData data)
        {
            return string.IsNullOrEmpty(data.RawValue);
        }
        
        /// <summary>
        /// Clears first, then clones each entry so the two parameters never share ParameterData
        /// objects.
        /// </summary>
        public void CopyFrom(AbstractParameter parameter)
        {
            RemoveAllData();
            parameter.DataList.ForEach(x => AddData(x.Clone()));
        }
    }

    public abstract class AbstractParameter<T> : AbstractParameter
    {
        protected AbstractParameter()
        {
        }

        public virtual T GetValue()
        {
            // default(T) is 0, false or null; the list subclasses override this to return an empty
            // list instead.
            return GetValue(default(T));
        }

        public static implicit operator T(AbstractParameter<T> parameter)
        {
            return parameter.GetValue();
        }

        public abstract T GetValue(T defaultValue);
    }
}
