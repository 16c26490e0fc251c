/*
 * Lazily creates one persistent object that owns a camera and a canvas instantiated from prefabs.
 * These render into a single 512 by 512 render texture that every caller receives. The texture is
 * reused until Release destroys the canvas, camera and texture, after which the next request
 * builds all three again.
 */
using UnityEngine;

namespace Home
{
	/// <summary>
	/// レインボーのカーテンに映す絵を描くUI(Canvas)とカメラを1組だけ持ち、その描画先のテクスチャを配る.
	/// Releaseで破棄し、次に求められた時に作り直す.
	/// </summary>
	public class CurtainRainbowManager : MonoBehaviour
	{
		private const int TEXTURE_SIZE = 512;

		private static CurtainRainbowManager _instance;

		private Canvas _canvas;

		private Camera _camera;

		private RenderTexture _texture;

		public static CurtainRainbowManager Instance
		{
			get
			{
				if (_instance == null)
				{
					var go = new GameObject("CurtainRainbowManager");
					Object.DontDestroyOnLoad(go);
					_instance = go.AddComponent<CurtainRainbowManager>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// 作成済みならそのテクスチャを返す. プレハブがない時はnull.
		/// </summary>
		public RenderTexture GetRainbowTexture(Canvas canvasPrefab, Camera cameraPrefab)
		{
			// Once the texture exists the prefab arguments are ignored, so later callers get the
			// existing texture even if they pass other prefabs.
			if (_texture != null)
			{
				return _texture;
			}

			if (canvasPrefab == null || cameraPrefab == null)
			{
				return null;
			}

			_texture = new RenderTexture(TEXTURE_SIZE, TEXTURE_SIZE, 0);

			_camera = Object.Instantiate(cameraPrefab);
			_camera.transform.SetParent(transform, false);
			_camera.targetTexture = _texture;

			_canvas = Object.Instantiate(canvasPrefab);
			_canvas.transform.SetParent(transform, false);
			_canvas.worldCamera = _camera;

			return _texture;
		}

		public void Release()
		{
			if (_canvas != null)
			{
				Object.Destroy(_canvas.gameObject);
				_canvas = null;
			}

			if (_camera != null)
			{
				// Detach the texture from the camera before either one is destroyed.
				_camera.targetTexture = null;
				Object.Destroy(_camera.gameObject);
				_camera = null;
			}

			if (_texture != null)
			{
				// Release frees the render texture's hardware resources, and Destroy removes the
				// texture object itself.
				_texture.Release();
				Object.Destroy(_texture);
				_texture = null;
			}
		}
	}
}
