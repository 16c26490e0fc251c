/*
 * Reads a list of keyframes, one per value, each written as "id:time". Expression values are
 * evaluated before parsing. IsInvalidData rejects literal values that do not split into exactly
 * two parts. Expression values pass that check and are only parsed after evaluation in GetValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine.Story
{
	/// <summary>
	/// KeyframeListParameter.
	/// キーフレームリストパラメータ
	/// </summary>
	public class KeyframeListParameter : AbstractParameter<List<Keyframe>>
	{
		public KeyframeListParameter () : base()
		{
		}

		public static readonly char Separator = ':';

		/// <summary>
		/// 値を取得します
		/// </summary>
		public override List<Keyframe> GetValue ()
		{
			return GetValue (new List<Keyframe> ());
		}

		/// <summary>
		/// 値を取得します
		/// </summary>
		public override List<Keyframe> GetValue (List<Keyframe> defaultValue)
		{
			if (DataList.Count == 0) {
				return defaultValue;
			}
			List<Keyframe> list = new List<Keyframe> (DataList.Count);
			DataList.ForEach (value => {
				if (value.IsExpression) {
					list.Add (Parse ((string)Expression.Evaluate (value.Value)));
				} else {
					list.Add (Parse (value.Value));
				}
			});
			return list;
		}

		public override bool IsInvalidData (ParameterData data)
		{
			if (base.IsInvalidData (data)) {
				return true;
			}
			if (data.IsExpression) {
				return false;
			}
			// The raw text is checked, so "open:1.5" passes while "open" and "a:b:c" are invalid.
			return data.RawValue.Split (Separator).Length != 2;
		}

		Keyframe Parse (string value)
		{
			string[] split = value.Split (Separator);
			string id = split [0];
			float time = 0f;
			// The TryParse result is ignored, so a time that does not parse leaves 0; for example,
			// "open:x" gives Time 0.
			float.TryParse (split [1], out time);
			Keyframe parsedData = new Keyframe ();
			parsedData.Id = id;
			parsedData.Time = time;
			return parsedData;
		}
	}

	/// <summary>
	/// Keyframe.
	/// </summary>
	public class Keyframe
	{
		public Keyframe ()
		{
		}

		public string Id{ get; set; }

		public float Time{ get; set; }
	}
}
