using System;
using System.Collections;
using TalsaRa;
using UnityEngine;
using Evvivia;

namespace Network
{
	/// <summary>
	/// The game's calls into the asset framework: catalogue updates and asset bundle
	/// pre-downloads, each reporting success or failure (logged) to an optional callback.
	/// </summary>
	public class EvviviaConnectionManager : MonoBehaviourExtendSingleton<EvviviaConnectionManager>
	{
		/// <summary>
		/// Starts updating the local catalogue from the server (from scratch when reset) and
		/// returns the running update, so the caller can wait on it.
		/// </summary>
		public Coroutine UpdateDb(Action<bool> onComplete, bool reset)
		{
			return StartCoroutine(_UpdateDb(onComplete, reset));
		}

		IEnumerator _UpdateDb(Action<bool> onComplete, bool reset)
		{
			var done = false;
			DownloadError error = null;
			EvviviaManager.StartDbUpdate(err =>
			{
				error = err;
				done = true;
			}, reset);
			yield return new WaitUntil(() => done);
			if (error != null)
			{
				Debug.LogWarningFormat("Evvivia DB update failed: code={0}, message={1}", error.Code, error.Message);
			}
			if (onComplete != null)
			{
				onComplete(error == null);
			}
		}

		/// <summary>
		/// Downloads the asset bundle into the cache without loading it.
		/// </summary>
		public void PreDownloadAssetbundle(string assetBundleName, Action<bool> onComplete = null)
		{
			EvviviaManager.AssetBundleLoader.PreDownload(assetBundleName, err =>
			{
				if (err != null)
				{
					Debug.LogWarningFormat("Evvivia pre-download failed: name={0}, code={1}, message={2}", assetBundleName, err.Code, err.Message);
				}
				if (onComplete != null)
				{
					onComplete(err == null);
				}
			});
		}
	}
}
