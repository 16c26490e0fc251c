/*
 * Switches the home background between three states: nothing, a 2D texture loaded by resource id,
 * or the 3D camera's render texture, which a sub render texture can overlay. The layers are
 * switched by activating and deactivating their objects. A 2D load is skipped when the same id is
 * already current, and isBackgroundLoaded stays false until the loader's callback runs. The 3D
 * stage controller is created on first use and loaded by name, optionally with a time-of-day
 * suffix.
 */
using System;
using UnityEngine;
using TalsaRa;

namespace Home
{
	/// <summary>
	/// ホーム画面の背景. 画面ごとの2Dテクスチャ、3Dステージ、3Dカメラの描画結果を切り替える.
	/// </summary>
	public class HomeBackgroundController : MonoBehaviourExtend
	{
		// 2D背景のリソース名は "bg_home_" + 背景の種類(小文字)
		private const string BG_2D_PREFIX = "bg_home_";

		private const float TWEEN_DURATION = 0.2f;

		// 背景全体(透明化に使う)
		[SerializeField]
		private UIWidget _rootWidget;

		// 2D背景
		[SerializeField]
		private TextureAssetLoader _2dLoader;

		// 3Dカメラの描画結果
		[SerializeField]
		private UITexture _3dTexture;

		// 3Dカメラのサブ描画結果(複数テクスチャ使用時)
		[SerializeField]
		private UITexture _subTexture;

		private StageController _stage;

		private HomeSceneManager.BackgroundType _currentType = HomeSceneManager.BackgroundType.BLANK;

		private string _current2DTexture = string.Empty;

		/// <summary>
		/// 2D背景の読み込みが終わっているか
		/// </summary>
		public bool isBackgroundLoaded { get; private set; }

		private StageController stage
		{
			get
			{
				if (_stage == null)
				{
					_stage = StageController.Create(gameObject);
				}
				return _stage;
			}
		}

		private void Awake()
		{
			// Starts true so that anything waiting on it does not block before the first 2D load
			// begins.
			isBackgroundLoaded = true;
		}

		/// <summary>
		/// 画面の背景の種類に切り替える. HOME3Dは3D、BLANKは何も出さない、それ以外は種類ごとの2D背景.
		/// </summary>
		public void ChangeBackGround(HomeSceneManager.BackgroundType type, bool tween = true)
		{
			_currentType = type;

			switch (type)
			{
				case HomeSceneManager.BackgroundType.HOME3D:
					Set2DTextureActive(false);
					Set3DTextureActive(true);
					break;

				case HomeSceneManager.BackgroundType.BLANK:
					Set2DTextureActive(false);
					Set3DTextureActive(false);
					break;

				// Every type other than HOME3D and BLANK is treated as a 2D background, so each
				// such enum value needs a matching resource.
				default:
					Set3DTextureActive(false);
					Load2DTexture(BG_2D_PREFIX + type.ToString().ToLower(), tween);
					break;
			}
		}

		/// <summary>
		/// 指定したリソースの2D背景に切り替える
		/// </summary>
		public void Change2DTexture(string resourceId)
		{
			Set3DTextureActive(false);
			Load2DTexture(resourceId, true);
		}

		/// <summary>
		/// 3Dカメラの描画結果を背景にする
		/// </summary>
		public void Change3DTexture()
		{
			Set2DTextureActive(false);
			// Always reassigns the camera's current target texture, whereas Set3DTextureActive
			// only fills an empty slot.
			_3dTexture.mainTexture = GameCameraController.Instance.GetTargetTexture();
			Set3DTextureActive(true);
		}

		public Vector2 Get2DTextureSize()
		{
			UITexture texture = _2dLoader.texture;
			return new Vector2(texture.width, texture.height);
		}

		/// <summary>
		/// 3Dステージを読み込む. useDayTermがtrueなら現在の時間帯のライトマップを使う.
		/// </summary>
		public void Load3DStage(string stageName, Action<bool> onComplete, bool useDayTerm = false)
		{
			string assetName = stageName;
			if (useDayTerm)
			{
				assetName += GetDayTermSuffix(GameDefine.GetDayTerm());
			}

			stage.LoadStage(assetName, onComplete);
		}

		public void Set3DStageActive(bool active)
		{
			// Reading stage creates the controller when needed, so this also works before any
			// Load3DStage call.
			stage.gameObject.SetActive(active);
		}

		public void Set3DTextureActive(bool active)
		{
			// Only an empty slot is filled, so a texture set earlier is kept.
			if (active && _3dTexture.mainTexture == null)
			{
				_3dTexture.mainTexture = GameCameraController.Instance.GetTargetTexture();
			}
			_3dTexture.gameObject.SetActive(active);
		}

		/// <summary>
		/// trueで背景全体を透明にする
		/// </summary>
		public void SetTransparent(bool transparent)
		{
			_rootWidget.alpha = transparent ? 0f : 1f;
		}

		/// <summary>
		/// 3Dカメラのサブ描画結果も重ねて表示するか
		/// </summary>
		public void UseMultiTexture(bool use)
		{
			if (use)
			{
				_subTexture.mainTexture = GameCameraController.Instance.GetSubTargetTexture();
			}
			_subTexture.gameObject.SetActive(use);
		}

		/// <summary>
		/// 画面切り替え時. 画面固有の設定(サブ描画)を戻す.
		/// </summary>
		public void OnChangeDisplay(HomeSceneManager.DisplayState state)
		{
			// The state argument is not used: every display change turns the sub texture off.
			UseMultiTexture(false);
		}

		private void Set2DTextureActive(bool active)
		{
			_2dLoader.gameObject.SetActive(active);
		}

		private void Load2DTexture(string resourceId, bool tween)
		{
			Set2DTextureActive(true);

			// Even when the reload is skipped, the 2D layer has already been activated above and
			// isBackgroundLoaded keeps its current value.
			if (_current2DTexture == resourceId)
			{
				return;
			}

			_current2DTexture = resourceId;
			isBackgroundLoaded = false;
			// Tween settings are applied on each load, so every call decides whether its own load
			// fades in.
			_2dLoader.tweenEnable = tween;
			_2dLoader.tweenDuration = TWEEN_DURATION;
			_2dLoader.LoadAsset(resourceId, success =>
			{
				// 失敗しても待ち続けないように読み込み済みにする
				isBackgroundLoaded = true;
			});
		}

		private static string GetDayTermSuffix(GameEnum.DayTerm term)
		{
			// Evening maps to _e, night and midnight share _n, and every other term falls back to
			// _d.
			switch (term)
			{
				case GameEnum.DayTerm.EVENING:
					return "_e";
				case GameEnum.DayTerm.NIGHT:
				case GameEnum.DayTerm.MIDNIGHT:
					return "_n";
				default:
					return "_d";
			}
		}
	}
}
