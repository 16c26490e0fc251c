/*
 * Reads an enum value of type T from the parameter's first value only. Expression values are
 * evaluated to a string first. StoryEngineUtility.ParseEnum converts the text, and the caller's
 * default is used when there is no value. GetEnumNames lists the names that T accepts.
 */
using System;

namespace ScriptEngine.Story
{
	/// <summary>
	/// EnumParameter.
	/// 列挙体パラメータ
	/// </summary>
	public class EnumParameter<T> : AbstractParameter<T> where T : struct, IComparable, IFormattable, IConvertible
	{
		public EnumParameter () : base()
		{
		}

		/// <summary>
		/// 値を取得します
		/// </summary>
		public override T GetValue (T defaultValue)
		{
			if (DataList.Count == 0) {
				return defaultValue;
			}
			ParameterData data = DataList [0];
			string value = data.Value;
			if (data.IsExpression) {
				value = (string)Expression.Evaluate (data.Value);
			}
			return StoryEngineUtility.ParseEnum<T> (value, defaultValue);
		}

		/// <summary>
		/// EnumのStringを取得します
		/// </summary>
		/// <returns>The enum names.</returns>
		public string[] GetEnumNames ()
		{
			return Enum.GetNames (typeof(T));
		}
	}
}
