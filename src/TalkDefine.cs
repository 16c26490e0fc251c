using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// しゃべりの設定
/// </summary>
public class TalkDefine : ScriptableObject
{
	/// <summary>
	/// しゃべりのブレンド
	/// </summary>
	[Serializable]
	public class TalkBlend
	{
		/// <summary>
		/// ブレンディングシェープの名前
		/// </summary>
		public string blendShape;

		/// <summary>
		///  値
		/// </summary>
		public float value;
	}

	/// <summary>
	/// しゃべりのデータ設定
	/// </summary>
	[Serializable]
	public class TalkData
	{
		/// <summary>
		/// プレビュー用の名前
		/// </summary>
		public string previewName;

		/// <summary>
		/// 呼び出し用の名前
		/// </summary>
		public string name;

		/// <summary>
		/// ブレンド設定
		/// </summary>
		public List<TalkBlend> blends;
	}

	/// <summary>
	/// しゃべりのデータ一覧
	/// </summary>
	public List<TalkData> talks;
}
