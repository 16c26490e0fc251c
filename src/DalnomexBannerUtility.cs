/*
 * Downloads an image as a coroutine and hands it back as a texture. It appends "?v=" plus the
 * current local Unix time to the path, so each request URL differs. It waits until the connection
 * finishes, decodes the bytes into a texture and reports the result through the callback with a
 * success flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using System;

/// <summary>
/// Meloで使用するバナー用のユーティリティです。
/// </summary>
public class DalnomexBannerUtility
{
	//==============================================================================
	// Define
	//==============================================================================
	// バナー用のテクスチャ初期サイズ
	private const int DEFAULT_TEXTURE_SIZE = 2;

	private const string REQUEST_ADITIONAL_PARAM = "?v=";

	//==============================================================================
	// Public Functions
	//==============================================================================
	public static System.Collections.IEnumerator LoadImage(string path, Action<Texture2D, bool> callBack)
	{
		// This 2x2 RGB texture is a placeholder. On success LoadImage replaces its size and
		// pixels, and on error the callback still receives the 2x2 texture, with false.
		Texture2D bannerTex = new Texture2D(DEFAULT_TEXTURE_SIZE, DEFAULT_TEXTURE_SIZE, TextureFormat.RGB24, false);

		FileDownloadConnection bannerDownload = new FileDownloadConnection(path + REQUEST_ADITIONAL_PARAM + TimeUtility.GetLocalUnix());
		
		bannerDownload.Connect(NetworkManager.Instance);
		// WaitWhile re-checks isConnecting once per frame, so the coroutine resumes on the first
		// frame after the connection ends.
		yield return new WaitWhile(() => bannerDownload.isConnecting);
		
		bool isSuccess = true;
		if (bannerDownload.error != null)
		{
			Debug.LogError("BannerImage download error." + path);
			isSuccess = false;
		}
		else
		{
			bannerTex.LoadImage(bannerDownload.data);
		}

		// A null callback is allowed, and the downloaded texture is then simply dropped.
		if (callBack != null)
		{
			callBack.Invoke(bannerTex, isSuccess);
		}
	}
}
