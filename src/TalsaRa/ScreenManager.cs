/*
 * Keeps a logical UI resolution fitted from a base size to the real game screen, and pushes its
 * height into the NGUI UIRoot objects on the chosen layers. OnAwake and every Update, including in
 * the editor, call UpdateUIRoot. It runs CalcHeight, which caches _screenSize and _screenHalfSize.
 * The static accessors and conversion helpers read those cached values through the singleton
 * instance. The LerpByScreenRate overloads blend three supplied values by where the current aspect
 * falls between 4:3, 3:2 and 16:9.
 */
namespace TalsaRa
{
	using UnityEngine;

	[ExecuteInEditMode]
	[AddComponentMenu("Manager/ScreenManager")]
	public class ScreenManager : MonoBehaviourSingleton<ScreenManager>
	{
		public const float		RATE_4_3		= 1.3333333f;
		public const float		RATE_3_2		= 3.0f/2.0f;
		public const float		RATE_16_9		= 1.7777778f;
		
		public static Vector2 OriginalSize
		{
			get
			{
				return	new Vector2(
						MonoBehaviourSingleton<ScreenManager>.Instance.baseWidth, 
						MonoBehaviourSingleton<ScreenManager>.Instance.baseHeight);
			}
		}

		public static Vector2 ScreenSize
		{
			get
			{
				return MonoBehaviourSingleton<ScreenManager>.Instance._screenSize;
			}
		}

		public static Vector2 ScreenHalfSize
		{
			get
			{
				return MonoBehaviourSingleton<ScreenManager>.Instance._screenHalfSize;
			}
		}

		/// <summary>
		/// Divides the long side by the short side, so the result does not depend on orientation
		/// and is at least 1; a 640x960 logical size gives 1.5.
		/// </summary>
		public static float ScreenRate
		{
			get
			{
				if(MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.x > 
					MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.y)
				{
					return MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.x / 
							MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.y;
				}
				return MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.y / 
						MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.x;
			}
		}

		public static int ManualHeight
		{
			get{ return MonoBehaviourSingleton<ScreenManager>.Instance._manualHeight; }
		}
		
		//스크린 해상도를 기준값 변환.
		public static Vector2 ConvertScreenToBase(Vector2 v2)
		{
			// Scales a pixel position by logical size over pixel size. On a 1080x1920 screen with
			// the default 640x960 base, the logical size is 640x1138, so the pixel point (540,
			// 960) maps to (320, 569).
			return new Vector2(
					v2.x / GameScreen.width * MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.x,
					v2.y / GameScreen.height * MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.y
					);
		}

		//논리 화면 좌표를 스크린 해상도로 변환
		public static Vector2 ConvertBaseToScreen(Vector2 v2)
		{
			return new Vector2(
				v2.x * GameScreen.width / MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.x,
				v2.y * GameScreen.height / MonoBehaviourSingleton<ScreenManager>.Instance._screenSize.y
				);
		}

		//월드를 NGUI 스크린 좌표로 변환
		public static Vector3 ConvertWorldToNGUIScreen(Camera targetCamera, Vector3 worldPos, bool isZInit)
		{
			// Subtracting 0.5 moves the viewport origin from the corner to the screen center, and
			// the logical size turns it into centered UI units. Unless isZInit is set, z keeps the
			// distance that WorldToViewportPoint reports.
			Vector3 screenPos = targetCamera.WorldToViewportPoint(worldPos);
			screenPos.x = (screenPos.x - 0.5f) * ScreenSize.x;
			screenPos.y = (screenPos.y - 0.5f) * ScreenSize.y;

			if (isZInit == true)
			{
				screenPos.z = 0.0f;
			}

			return screenPos;
		}

		//선형 보간.
		public static Vector3 LerpByScreenRate(Vector3 rate16_9, Vector3 rate3_2, Vector3 rate4_3)
		{
			float	rate = ScreenRate;

			// At or above 3:2, t runs from 0 at 3:2 to 1 at 16:9, so a rate of 1.6 gives t ≈ 0.36.
			// Below 3:2, t grows toward 4:3. Aspects beyond either end are clamped to the end
			// value.
			if(rate >= RATE_3_2)
			{
				float	t = Mathf.Clamp01((rate - RATE_3_2) / (RATE_16_9 - RATE_3_2));
				return Vector3.Lerp(rate3_2, rate16_9, t);
			}
			else
			{
				float	t = Mathf.Clamp01((RATE_3_2 - rate) / (RATE_3_2 - RATE_4_3));
				return Vector3.Lerp(rate3_2, rate4_3, t);
			}
		}

		public static float LerpByScreenRate(float rate16_9, float rate3_2, float rate4_3)
		{
			float	rate = ScreenRate;

			if(rate >= RATE_3_2)
			{
				float	t = Mathf.Clamp01((rate - RATE_3_2) / (RATE_16_9 - RATE_3_2));
				return Mathf.Lerp(rate3_2, rate16_9, t);
			}
			else
			{
				float	t = Mathf.Clamp01((RATE_3_2 - rate) / (RATE_3_2 - RATE_4_3));
				return Mathf.Lerp(rate3_2, rate4_3, t);
			}
		}

		public static Quaternion LerpByScreenRate(Quaternion rate16_9, Quaternion rate3_2, Quaternion rate4_3)
		{
			float	rate = ScreenRate;

			if(rate >= RATE_3_2)
			{
				float	t = Mathf.Clamp01((rate - RATE_3_2) / (RATE_16_9 - RATE_3_2));
				return Quaternion.Lerp(rate3_2, rate16_9, t);
			}
			else
			{
				float	t = Mathf.Clamp01((RATE_3_2 - rate) / (RATE_3_2 - RATE_4_3));
				return Quaternion.Lerp(rate3_2, rate4_3, t);
			}
		}

		public static GameObject GetUIRootObject()
		{
			ScreenManager manager = MonoBehaviourSingleton<ScreenManager>.Instance;
			// Retries the layer search only while no root has been found. The method returns null
			// if no UIRoot is on uiLayer.
			if(manager._uiRoot == null)
			{
				manager.UpdateUIRoot();
			}

			if(MonoBehaviourSingleton<ScreenManager>.Instance._uiRoot != null)
			{
				return MonoBehaviourSingleton<ScreenManager>.Instance._uiRoot.gameObject;
			}
			return null;
		}

		//============================================================================================
		public LayerMask	uiLayer;
		public int			baseWidth	= 640;
		public int			baseHeight	= 960;

		private UIRoot		_uiRoot;
		private Vector2		_screenSize;
		private Vector2		_screenHalfSize;
		private	int			_manualHeight;
		private Vector2		_original;

		//============================================================================================
		protected override void OnAwake()
		{
			if(Application.isPlaying)
			{
				// Only in play mode, because ExecuteInEditMode also runs this in the editor.
				DontDestroyOnLoad(gameObject);
			}

			_screenSize		= Vector2.zero;
			_screenHalfSize	= Vector2.zero;
			_manualHeight	= 640;
			UpdateUIRoot();
		}

		private void Update()
		{
			UpdateUIRoot();
		}

		private void UpdateUIRoot()
		{
			_manualHeight	= CalcHeight();

			// Every root whose layer bit is set in uiLayer gets the same height. If several match,
			// _uiRoot ends up as the last one in the list.
			for(int i = 0; i < UIRoot.list.Count; i++)
			{
				UIRoot	root = UIRoot.list[i];
				if((1 << root.gameObject.layer & uiLayer.value) != 0)
				{
					_uiRoot				= root;
					// Setting manual, maximum and minimum to the same value pins the root at one
					// logical height.
					_uiRoot.manualHeight= _manualHeight;
					_uiRoot.maximumHeight = _manualHeight;
					_uiRoot.minimumHeight = _manualHeight;
				}
			}
		}

		private int CalcHeight()
		{
			float	baseWidthToHeight	= (float)baseWidth / (float)baseHeight;
			float	gameWidthToHeight	= (float)GameScreen.width / (float)GameScreen.height;
			// If the base is wider than the screen, the base width is kept and the height is
			// derived. Otherwise the base height is kept and the width is derived, so the base
			// area always fits inside. Round(x + 0.5) takes 1137.78 to 1138.
			if(baseWidthToHeight > gameWidthToHeight)
			{
				float	rate	= (float)baseWidth / (float)GameScreen.width;
				_screenSize		= new Vector2((float)baseWidth, Mathf.Round((GameScreen.height * rate) + 0.5f));
				_screenHalfSize	= _screenSize / 2.0f;
			}
			else
			{
				float	rate	= (float)baseHeight / (float)GameScreen.height;
				_screenSize		= new Vector2(Mathf.Round((GameScreen.width * rate) + 0.5f), (float)baseHeight);	
				_screenHalfSize	= _screenSize / 2.0f;
			}
			return (int)_screenSize.y;
		}

		/// <summary>
		/// Swaps the base dimensions and reapplies them at once, so the new size does not wait for
		/// the next Update.
		/// </summary>
		public void FlipScreen()
		{
			int		tmp		= baseWidth;
					baseWidth	= baseHeight;
					baseHeight	= tmp;

			UpdateUIRoot();
		}
	}
}
