using UnityEngine;

/// <summary>
/// カメラ描画イベント通知クラス
/// </summary>
[RequireComponent(typeof(Camera))]
public class StageCameraEvent : MonoBehaviour
{
	/// <summary>カメラ毎の描画前</summary>
	public static System.Action onPreCull;
	/// <summary>
	/// プレカリングイベント
	/// </summary>
	void OnPreCull()
	{
		// Raised once for each camera carrying this component, just before it culls.
		if(onPreCull != null) onPreCull();
	}
}
