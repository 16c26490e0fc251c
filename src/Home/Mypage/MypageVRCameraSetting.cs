/*
 * Holds inspector-configured camera positions keyed by character id. The lookup returns the first
 * entry whose id is exactly equal, so a later duplicate id is never used.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home.Mypage
{
	/// <summary>
	/// マイページVRでのキャラクターごとのカメラ位置の設定.
	/// </summary>
	public class MypageVRCameraSetting : MonoBehaviourExtend
	{
		[SerializeField]
		private List<CameraSettingData> _settings = new List<CameraSettingData>();

		/// <summary>
		/// キャラクターIDに対応する設定. なければnull.
		/// </summary>
		public CameraSettingData GetCameraSettingById(string characterId)
		{
			return _settings.Find(setting => setting.CharacterId == characterId);
		}
	}

	/// <summary>
	/// 1キャラクター分のカメラ位置
	/// </summary>
	[System.Serializable]
	public class CameraSettingData
	{
		[SerializeField]
		private string _characterId;

		[SerializeField]
		private Vector3 _position;

		public string CharacterId
		{
			get { return _characterId; }
		}

		public Vector3 Position
		{
			get { return _position; }
		}
	}
}
