/*
 * Turns script parameter values into asset references. Each value is either a plain name or a
 * bundle name and an asset name joined by "::". Values flagged as expressions are evaluated to
 * strings before parsing. Resolve builds the joined form from two names and Parse splits it back,
 * so both must use the same separator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine.Story
{
	/// <summary>
	/// AssetFileListParameter.
	/// AssetFileリストパラメータ
	/// </summary>
	public class AssetFileListParameter : AbstractParameter<List<AssetFile>>
	{
		public AssetFileListParameter () : base()
		{
		}

		/// <summary>
		/// Parse and Resolve both use this separator, so changing it changes the syntax that
		/// scripts must use.
		/// </summary>
		static readonly string Separator = "::";

		/// <summary>
		/// 文字列からAssetFileを生成します
		/// </summary>
		/// <returns>The parse.</returns>
		/// <param name="value">Value.</param>
		public static AssetFile Parse (string value)
		{
			// A value without the separator names both the bundle and the asset; for example,
			// "bg01" gives bundle "bg01" and asset "bg01".
			if (!value.Contains (Separator)) {
				AssetFile parsedData = new AssetFile ();
				parsedData.AssetBundleName = value;
				parsedData.AssetName = value;
				return parsedData;
			}
			// Empty pieces are dropped, so "pack::atlas" gives bundle "pack" and asset "atlas".
			// Anything after a second separator is ignored.
			string[] data = value.Split (new string[]{ Separator }, StringSplitOptions.RemoveEmptyEntries);
			AssetFile parsed = new AssetFile ();
			parsed.AssetBundleName = data [0];
			parsed.AssetName = data [1];
			return parsed;
		}

		/// <summary>
		/// AssetBundle名とアセット名を解決します
		/// </summary>
		/// <param name="assetName">Asset name.</param>
		/// <param name="assetBundleName">Asset bundle name.</param>
		public static string Resolve (string assetName, string assetBundleName = null)
		{
			// If the names are equal or no bundle is given, the single name is returned, and Parse
			// maps it back to the same pair.
			if (string.IsNullOrEmpty (assetBundleName) || assetBundleName == assetName) {
				return assetName;
			}
			return assetBundleName + Separator + assetName;
		}

		/// <summary>
		/// 値を取得します
		/// </summary>
		public override List<AssetFile> GetValue ()
		{
			return GetValue (new List<AssetFile> ());
		}

		/// <summary>
		/// 値を取得します
		/// </summary>
		public override List<AssetFile> GetValue (List<AssetFile> defaultValue)
		{
			// With no values, the caller's default is returned as it is, not a new list.
			if (DataList.Count == 0) {
				return defaultValue;
			}
			List<AssetFile> list = new List<AssetFile> (DataList.Count);
			DataList.ForEach (value => {
				if (value.IsExpression) {
					list.Add (Parse ((string)Expression.Evaluate (value.Value)));
				} else {
					list.Add (Parse (value.Value));
				}
			});
			return list;
		}
	}

	/// <summary>
	/// AssetFile.
	/// </summary>
	public class AssetFile
	{
		public AssetFile ()
		{
		}

		public string AssetBundleName{ get; set; }

		public string AssetName{ get; set; }
	}
}
