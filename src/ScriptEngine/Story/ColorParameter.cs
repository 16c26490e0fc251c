/*
 * Reads a colour from the parameter's first value only, evaluating it first when it is an
 * expression. The text is parsed with StoryEngineUtility.ParseColor, and the given default is used
 * when no value is set.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/// <summary>
	/// ColorParameter.
	/// カラーパラメータ
	/// </summary>
	public class ColorParameter : AbstractParameter<Color>
	{
		public ColorParameter () : base()
		{
		}

		/// <summary>
		/// 値を取得します
		/// </summary>
		public override Color GetValue (Color defaultValue)
		{
			if (DataList.Count == 0) {
				return defaultValue;
			}
			ParameterData data = DataList [0];
			string value = data.Value;
			if (data.IsExpression) {
				value = (string)Expression.Evaluate (data.Value);
			}
			return StoryEngineUtility.ParseColor (value, defaultValue);
		}
	}
}
