/*
 * Loads one GameObject asset by name through the base AssetLoader and, when the callback reports
 * success, stores it in a caller-supplied array slot; isSuccess records the outcome.
 */
using UnityEngine;
using TalsaRa;

namespace Character
{
	/// <summary>
	/// キャラクター用AssetLoader.
	/// </summary>
	public class CharacterAssetLoader : AssetLoader
	{		
		public bool isSuccess {
			get;
			private set;
		}


		private int				index;			// 入れる配列番号
		private GameObject[]	assets;			// アセット


		public void Load(string n, int index, GameObject[] assets)
		{
			// Index and array are kept in fields because the result arrives later in the callback;
			// another Load replaces them.
			this.index = index;
			this.assets = assets;
			LoadMainAsset<GameObject>(n, OnLoadComplete);
		}


		private void OnLoadComplete(bool success, GameObject asset)
		{
			this.isSuccess = success;
			if (success)
			{
				// On failure the slot is left unchanged.
				this.assets[this.index] = asset;
			}
		}
	}
}
