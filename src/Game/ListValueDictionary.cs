using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A dictionary whose values are lists: AddToList makes the key's list on first use,
	/// RemoveInList takes a value out of it.
	/// </summary>
	public class ListValueDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, List<TValue>> _dictionary = new Dictionary<TKey, List<TValue>>();

		public Dictionary<TKey, List<TValue>> InnerDictionary
		{
			get { return _dictionary; }
		}

		public List<TValue> this[TKey key]
		{
			get { return _dictionary[key]; }
			set { _dictionary[key] = value; }
		}

		public void AddToList(TKey key, TValue value)
		{
			List<TValue> list;
			if (!_dictionary.TryGetValue(key, out list))
			{
				list = new List<TValue>();
				_dictionary.Add(key, list);
			}
			list.Add(value);
		}

		/// <summary>
		/// Adds every value to the key's list, making the list on first use.
		/// </summary>
		public void AddToList(TKey key, IEnumerable<TValue> values)
		{
			List<TValue> list;
			if (!_dictionary.TryGetValue(key, out list))
			{
				list = new List<TValue>();
				_dictionary.Add(key, list);
			}
			list.AddRange(values);
		}

		/// <summary>
		/// False when the key or the value is not there.
		/// </summary>
		public bool RemoveInList(TKey key, TValue value)
		{
			List<TValue> list;
			return _dictionary.TryGetValue(key, out list) && list.Remove(value);
		}
	}
}
