/*
 * Static helpers for battle data. They hash bytes, or UTF-8 text, with MD5 or SHA-256, and clone
 * collections element by element through IParameterizedClonable. Both hash overloads return null
 * for null or empty input, so callers must handle a null result.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Game
{
	public static partial class BattleDataUtility
	{
		public static byte[] GetHash(byte[] data, BattleDataUtility.HashType type)
		{
			if (data == null || data.LongLength == 0L)
			{
				return null;
			}

			byte[] result = null;

			// A HashType value outside the two cases leaves result null, so the method returns
			// null.
			switch (type)
			{
				case BattleDataUtility.HashType.MD5:
					result = new MD5CryptoServiceProvider().ComputeHash(data);
					break;
				case BattleDataUtility.HashType.SHA256:
					result = SHA256.Create().ComputeHash(data);
					break;
			}

			if (result == null || result.Length == 0)
			{
				return null;
			}

			return result;
		}

		public static byte[] GetHash(string text, BattleDataUtility.HashType type)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			// UTF-8 encoding makes the bytes, and therefore the hash, the same for a given string
			// on every platform.
			byte[] data = Encoding.UTF8.GetBytes(text);

			return BattleDataUtility.GetHash(data, type);
		}

		/// <summary>
		/// Shortcut for lists that fixes the collection type, so callers name only the element
		/// type.
		/// </summary>
		public static List<TValue> CloneCollection<TValue>(List<TValue> collection) where TValue : IParameterizedClonable<TValue>
		{
			return BattleDataUtility.CloneCollection<List<TValue>, TValue>(collection);
		}

		/// <summary>
		/// Copies the collection into a new one of the same kind, cloning each element; null
		/// elements stay null and a null collection gives null.
		/// </summary>
		public static TCollection CloneCollection<TCollection, TValue>(TCollection collection)
			where TCollection : ICollection<TValue>, new()
			where TValue : IParameterizedClonable<TValue>
		{
			if (collection == null)
			{
				return default(TCollection);
			}

			var result = new TCollection();
			foreach (TValue value in collection)
			{
				result.Add(value == null ? value : value.Clone());
			}
			return result;
		}

		public enum HashType
		{
			MD5,
			SHA256
		}
	}
}
