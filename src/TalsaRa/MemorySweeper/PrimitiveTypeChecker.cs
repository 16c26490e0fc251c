using System;

namespace TalsaRa.MemorySweeper
{
	public static class PrimitiveTypeChecker
	{
		/// <summary>
		/// Types a sweep leaves alone: the built-in value types (int, float, bool...), enums,
		/// decimal and string. Other structs count as not primitive.
		/// </summary>
		public static bool IsPrimitive(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type == typeof(string);
		}
	}
}
