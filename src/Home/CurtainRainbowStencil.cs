/*
 * On every enable, gets a render texture for the rainbow curtain from the shared
 * CurtainRainbowManager, built from the serialized canvas and camera, and sets it on the stencil
 * mesh.
 */
using UnityEngine;

namespace Home
{
	/// <summary>
	/// レインボーのカーテンのマテリアルをUI描画シーンを同期・更新するクラス
	/// </summary>
	public class CurtainRainbowStencil : MonoBehaviour
	{
		[SerializeField]
		private Canvas	_rainbowCanvasPref = null;
		[SerializeField]
		private Camera	_rainbowCameraPref = null;
		[SerializeField]
		private MeshRenderer _rainbowStencil = null;

		private void OnEnable()
		{
			_SetupRainbow();
		}

		/// <summary>
		/// レインボー幕の初期化
		/// </summary>
		private void _SetupRainbow()
		{
			RenderTexture	rainbowTexture = CurtainRainbowManager.Instance.GetRainbowTexture(_rainbowCanvasPref, _rainbowCameraPref);
			// If none is returned, the material keeps its texture.
			if(rainbowTexture != null)
			{
				_rainbowStencil.material.mainTexture = rainbowTexture;
			}
		}
	}
}
