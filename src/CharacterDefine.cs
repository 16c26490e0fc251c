/*
 * A ScriptableObject that holds a serialized list of character definitions, each with asset names
 * for face, body, hair and animal plus a talk speed. It looks entries up by face asset name or by
 * character ID. GetCharacters hands out a read-only wrapper that is created on the first call and
 * then cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalsaRa.StringExtension;

public class CharacterDefine : ScriptableObject
{
	[Serializable]
	public class CharacterDefineData
	{
		[SerializeField]
		private string			_shortAssetName	= null;
		[SerializeField]
		private string			_face			= null;
		[SerializeField]
		private string			_body			= null;
		[SerializeField]
		private string			_hair			= null;
		[SerializeField]
		private string			_animal			= null;
		[SerializeField]
		private float			_talkSpeed		= 0;

		/// <summary>
		/// 名前を取得
		/// </summary>
		public string	name		{ get {	return _shortAssetName;	} }
		public string	shortAssetName {	get { return _shortAssetName; } }
		public string	face		{ get { return _face;	} }
		public string	body		{ get { return _body;	} }
		public string	hair		{ get { return _hair;	} }
		public string animal
		{
			get { return _animal; }
		}
		public float talkSpeed
		{
			get { return _talkSpeed; }
		}
	}
	[SerializeField]
	private			List<CharacterDefineData>				characters;
	private			ReadOnlyCollection<CharacterDefineData>	_readonlyCharacters;

	/// <summary>
	/// 顔のアセット名で顔の定義データを取得
	/// </summary>
	public CharacterDefineData GetCharacterData(string faceAssetName)
	{
		if (characters == null || string.IsNullOrEmpty (faceAssetName)) {
			return null;
		}
		for (int i = 0; i < characters.Count; ++i) {
			var data = characters [i];
			// Prefix match on "chr_" plus shortAssetName, and the first match in list order wins;
			// with entries "a" and "ab", the face "chr_ab_01" returns "a" if it comes first.
			if (faceAssetName.FastStartsWith ("chr_" + data.shortAssetName)) {
				// 前方一致しているキャラクターを返す
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// キャラクターIDでキャラクターの定義を取得 
	/// </summary>
	public CharacterDefineData GetCharacterDataByID(string characterId)
	{
		if (characters != null) {
			// Exact match on shortAssetName; List.Find returns null when nothing matches.
			return characters.Find(val => (val.shortAssetName == characterId));
		}
		return null;
	}

	public ReadOnlyCollection<CharacterDefineData> GetCharacters()
	{
		if (_readonlyCharacters == null) {
			// AsReadOnly wraps the list without copying it, so later changes to characters show
			// through.
			_readonlyCharacters = characters.AsReadOnly ();
		}
		return _readonlyCharacters;
	}
}
