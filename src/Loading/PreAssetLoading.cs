/*
 * Pre-downloads a set of asset bundles and shows progress as a gauge and a percentage label.
 * PreDownload removes duplicate and empty names, requests each bundle, and counts every completion
 * callback whether it succeeded or not. It ends when completions equal requests.
 * RequestPreDownload returns the coroutine so callers can yield on it, and Update redraws the
 * gauge each frame from LoadProgress.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TalsaRa;
using Network;

// ゲーム開始時のプリフェッチを管理
namespace Loading
{
	public class PreAssetLoading : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField] private UIWidget _container;
		[SerializeField] private UIWidget _gauge;
		[SerializeField] private UILabel _downloadingText;

		public float RequestCount { get; private set; }
		public float LoadedCount { get; private set; }

		public float LoadProgress
		{
			get
			{
				// Zero requests count as 0 progress, so IsLoading stays true until a download run
				// has finished.
				return (0.0f < RequestCount) ? (LoadedCount / RequestCount) : 0.0f;
			}
		}

		public bool IsLoading
		{
			get { return LoadProgress < 1.0f; }
		}

		private void Update()
		{
			// width is the unfilled part. For example, a container 400 wide at 25% progress gives
			// 300, so 100 is drawn.
			int width = Mathf.RoundToInt((1.0f - LoadProgress) * _container.width);
			// The gauge stays hidden while 4 or fewer units would be filled.
			if(_container.width - width <= 4)
			{
				_gauge.enabled = false;
			}
			else
			{
				_gauge.enabled = true;
				_gauge.rightAnchor.absolute = -Mathf.Clamp(width, 0, _container.width);
			}

			_downloadingText.text = string.Format("{0}%", Mathf.RoundToInt(LoadProgress * 100.0f));
		}

		public YieldInstruction RequestPreDownload(System.Collections.Generic.ICollection<string> assetNames)
		{
			return StartCoroutine(PreDownload(assetNames));
		}

		private IEnumerator PreDownload(ICollection<string> assetNames)
		{
			// 個数が無い場合はダウンロードしない
			if(Utility.IsNullOrEmpty(assetNames)) yield break;
			
			RequestCount = 0.0f;
			LoadedCount = 0.0f;

			// A HashSet removes repeated names, so each bundle is requested and counted only once.
			foreach(var assetName in new HashSet<string>(assetNames))
			{
				if(string.IsNullOrEmpty(assetName)) continue;

				RequestCount += 1.0f;

				EvviviaConnectionManager.Instance.PreDownloadAssetbundle(assetName, (isSuccess) =>
				{
					// Failures are counted as well, so the wait below ends even if a bundle fails.
					LoadedCount += 1.0f;
				});
			}

			yield return new WaitUntil(() =>
			{
				// If every name was empty, both counts are 0 and this finishes at once.
				return LoadedCount == RequestCount;
			});
		}
	}
}
