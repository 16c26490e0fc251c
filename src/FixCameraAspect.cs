/*
 * Sets the camera aspect to the screen's width over height, on enable and on demand, also in edit
 * mode.
 */
using UnityEngine;

/// <summary>
/// スライスモード時に画面がwidth:heightしか変わらないので、カメラのアスペクト比を変更します。
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class FixCameraAspect : MonoBehaviour
{
	/// <summary>
	/// アクティブになったとき.
	/// </summary>
	void OnEnable()
	{
		UpdateAspect();
	}

	public void UpdateAspect()
	{
		var cam = this.GetComponent<Camera>();
		// The float casts avoid integer division: 1920x1080 gives 1.777…
		cam.aspect = (float)Screen.width / (float)Screen.height;
	}
}
