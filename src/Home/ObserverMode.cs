/*
 * Runs a free camera view around a home-screen character. Touch input steers target angles and a
 * target position, each frame eases the current values toward them, optionally clamps them, and
 * writes the resulting pose to the shared game camera. SetObserverModel must run before the camera
 * is set up, because SetupCamera reads the stored model info. ShowObserverModeUI and
 * ShowNormalModeUI switch the state that Update checks; Update does nothing outside observer mode.
 * The on-screen UI and back button reappear when a touch starts and fade out after the fingers
 * lift.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TalsaRa;

namespace Home
{
	// オブザーバーモード
	public sealed class ObserverMode : MonoBehaviourExtend
	{
		#region Enums

		public enum ObserverState
		{
			NORMAL,
			OBSERVER_MODE
		}

		#endregion

		#region Variables

		private static readonly string _OBSERVER_ON_BUTTON_PREFAB = "Prefabs/Parts/Button/ObserverOnButton";
		private static readonly string _OBSERVER_UI_PREFAB = "Prefabs/Parts/Button/ObserverUI";

		/// <summary>
		/// Keyboard bindings and speeds; no code here reads them.
		/// </summary>
		KeyCode angleKeyLeft = KeyCode.Z;
		KeyCode angleKeyRight = KeyCode.X;
		float angleKeySpeed = 130f;

		float heightKeySpeed = 1.5f;
		KeyCode heightKeyUp = KeyCode.C;
		KeyCode heightKeyDown = KeyCode.V;

		float distanceKeySpeed = 2.5f;
		KeyCode distanceKeyNear = KeyCode.LeftControl;
		KeyCode distanceKeyFar = KeyCode.LeftAlt;

		float distanceWheelSpeed = 10f;

        KeyCode offsetKeyLeft = KeyCode.B;
        KeyCode offsetKeyRight = KeyCode.N;
        KeyCode offsetKeyUp = KeyCode.M;
        KeyCode offsetKeyDown = KeyCode.Comma;
        float offsetKeySpeed = 0.8f;

		/// <summary>
		/// When off, Update skips every angle and position clamp.
		/// </summary>
		[SerializeField] bool _limitEnabled = true;

		/// <summary>
		/// Ratios are per screen pixel, so a drag across the full screen width turns the view 180
		/// degrees whatever the resolution; they are refreshed every frame in Update.
		/// </summary>
		float _angleRatio;
		float _slideRatio;
		float _pinchRatio;

		/// <summary>
		/// x is the pitch in degrees and y the yaw. The target (_to) values come from touch input,
		/// and the current values ease toward them in Update.
		/// </summary>
		Vector2 _toAngle = new Vector2(0f, 180f);
		Vector2 _angle = new Vector2(0f, 180f);
		/// <summary>
		/// x and y pan the view and z is the viewing distance. Entering observer mode resets z to
		/// DEFAULT_Z_POSITION.
		/// </summary>
		Vector3 _toPosition = new Vector3(0f, 0f, 8f);
		Vector3 _position = new Vector3(0f, 0f, 8f);

        /// <summary>
        /// Screen pixels a single finger must travel from its start before the touch counts as an
        /// operation.
        /// </summary>
        static readonly float _MOVING_THRESHOLD = 2f;

		ObserverState _currentObserverState;
		CharacterModelController _currentCharacterModel;
		ObserverModelInfo _observerModelInfo;
		DalnomexButtonBase _observerOnModeBtn;
		BackButtonController _backButton;
		GameObject _observerUI;

		AssetLoader _assetLoader;

		Transform targetCharacterModel;

		UIWidget _UIRoot;

		// UIを表示・非表示するtween
		Tween _UITween;

		readonly static float DEFAULT_Z_POSITION = 5.3f;

		#endregion
		#region Properties

		public ObserverState CurrentObserverState
		{
			get
			{
				return _currentObserverState;
			}
		}

		private BackButtonController BackButton
		{
			get
			{
				// Looks up the back button through the HomeSceneManager ancestor on first access
				// and caches it.
				return _backButton ?? (_backButton = GetComponentInParent<HomeSceneManager>().ui.backButton);
			}
		}

        /// <summary>
        /// True once a touch is steering the view. Two fingers set it at once, one finger only
        /// after passing _MOVING_THRESHOLD, and zero touches clear it.
        /// </summary>
        public bool IsInOperation { get;  private set; }

		#endregion
		#region MonoBehaviourExtend implementation

		private Transform _baseVirtualModelController;
		private Transform _virtualModelController;
		private Transform _uiController;

		Vector2 _startAngle;
		Vector3 _startPosition;
		Vector2 _controlPosition;
		float _controlDistance;

        /// <summary>
        /// Builds two nested transforms: the base one holds distance, pan and pitch, and the inner
        /// one holds yaw and the hip-height offset. It also adds the UI root, which CreateUIPanel
        /// fills.
        /// </summary>
        private void Awake()
        {
            _baseVirtualModelController = new GameObject("BaseVirtualModelController").transform;
			_baseVirtualModelController.SetParent(this.transform);
            _virtualModelController = new GameObject("VirtualModelController").transform;
			_virtualModelController.SetParent(_baseVirtualModelController);

            _uiController = new GameObject("OvserverUIRoot").transform;
            _uiController.gameObject.layer = this.gameObject.layer;
            _uiController.SetParent(this.transform);

			CreateUIPanel();
        }

		private void Start()
		{
			// スケールの親子関係による癖を補正。
			_baseVirtualModelController.localScale = new Vector3(transform.localScale.x / transform.lossyScale.x,transform.localScale.y / transform.lossyScale.y,	transform.localScale.z / transform.lossyScale.z);
		}

		public void OnDestroy()
		{
			Reset();
		}

		private void Update()
		{
			if (_currentObserverState != ObserverState.OBSERVER_MODE)
			{
				return;
			}

			_angleRatio = 180f / Screen.width;
			_slideRatio = 1.6f / Screen.width;
			_pinchRatio = 12f / Screen.width;

			switch (Input.touchCount)
			{
			case 0:
				if (this.IsInOperation)
				{
					this.IsInOperation = false;
				}
				break;
				
			case 1:
				// One finger orbits. Began records the anchor point and the starting angle, and
				// Moved offsets the target from them. With _angleRatio at 1/6 (a screen 1080
				// wide), dragging 60 px upward raises the pitch target by 10 degrees.
				Touch touch0 = Input.GetTouch(0);
				Vector2 pos0 = touch0.position;

				if (touch0.phase == TouchPhase.Began)
				{
					_controlPosition = touch0.position;
					_startAngle = _angle;
				}

				if (touch0.phase == TouchPhase.Moved)
				{
					_toAngle.x = _startAngle.x + (pos0.y - _controlPosition.y) * _angleRatio;
					_toAngle.y = _startAngle.y - (pos0.x - _controlPosition.x) * _angleRatio;

					if (!this.IsInOperation)
					{
						var movingDistance = Vector2.Distance(_controlPosition, pos0);
						if (movingDistance >= _MOVING_THRESHOLD)
						{
							this.IsInOperation = true;
						}
					}
				}
				break;
				
			// Two fingers pan and zoom. The midpoint's movement pans the view, and changes in
			// finger spacing change z. On a 1080-wide screen, spreading the fingers 90 px further
			// apart brings z 1 unit closer.
			case 2:
				Touch touch1 = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);
				Vector2 pos1 = touch1.position;
				Vector2 pos2 = touch2.position;
				
				this.IsInOperation = true;

				if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
				{
					_controlPosition = (pos1 + pos2) / 2f;
					_controlDistance = Vector2.Distance(pos1, pos2);
					_startPosition = _position;
				}
				
				if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
				{
					_toPosition.x = _startPosition.x + ((pos1.x + pos2.x) / 2f - _controlPosition.x) * _slideRatio;
					_toPosition.y = _startPosition.y - ((pos1.y + pos2.y) / 2f - _controlPosition.y) * _slideRatio;
					_toPosition.z = _startPosition.z - (Vector2.Distance(pos1, pos2) - _controlDistance) * _pinchRatio;
				}
				
				// When one of two fingers lifts, the remaining finger becomes the anchor and the
				// angle restarts from its current value. A later one-finger move then has no Began
				// phase, and this keeps it from making the view jump.
				if (touch1.phase == TouchPhase.Ended)
				{
					_controlPosition = pos2;
					_startAngle = _angle;
				}
				
				if (touch2.phase == TouchPhase.Ended)
				{
					_controlPosition = pos1;
					_startAngle = _angle;
				}
				
				break;
			}
			
			// Exponential easing: each frame covers 30% of the remaining angle gap, 20% of the pan
			// gap and 40% of the distance gap, so speed depends on frame rate.
			_angle += (_toAngle - _angle) * 0.3f;
			_position.x += (_toPosition.x - _position.x) * 0.2f;
			_position.y += (_toPosition.y - _position.y) * 0.2f;
			_position.z += (_toPosition.z - _position.z) * 0.4f;
			
			//上下左右奥手前ともに移動・回転可能な範囲
			if(_limitEnabled)
			{
				_angle.x = Mathf.Clamp(_angle.x, -60f, 0f);
				_position.z = Mathf.Clamp(_position.z, 1f, 8f);
				// The allowed sideways pan grows with distance: z 8 allows ±0.5 and z 1 allows
				// ±0.15.
				float movementRange = 0.2f + (_position.z - 2f) / 20f;
				_position.x = Mathf.Clamp(_position.x, -movementRange, movementRange);
				_position.y = Mathf.Clamp(_position.y, -0.54f, 0.54f);
			}
			
			// The rig is posed as if the model moved in front of a viewer at the world origin. The
			// camera then gets the inverse of that pose, so the camera orbits while the model
			// stays in place. The vertical pan is added to the camera position afterwards.
			_baseVirtualModelController.position = new Vector3(_position.x, 0, _position.z);
			_baseVirtualModelController.rotation = Quaternion.Euler(_angle.x, 0, 0);
			_virtualModelController.localRotation = Quaternion.Euler(0, _angle.y, 0);
			GameCameraController.Instance.basePosition = _virtualModelController.worldToLocalMatrix.MultiplyPoint(Vector3.zero);
			GameCameraController.Instance.baseRotation = Quaternion.Inverse(_virtualModelController.rotation);
			GameCameraController.Instance.basePosition += new Vector3(0, _position.y, 0);

			ObserverButtonController();
		}

		#endregion
		#region Public Methods

		public void SetObserverModel(ObserverModelInfo modelInfo)
		{
			_observerModelInfo = modelInfo;
            _AttachCharacterModel();
		}

		// オブザーバーモードに入った時・抜けた時にカメラの設定を初期化する
		public void InitializeCamera()
		{
			ResetCamera();
			SetupCamera();
		}

		private void SetupCamera()
		{
			GameCameraController.Instance.SetCharacterRenderingMode( _observerModelInfo.cameraType );
            SetupObserverPosition();
		}

        public void SetupObserverPosition()
        {
            // The state is read at call time. ShowObserverModeUI switches the state before calling
            // this, so entering observer mode takes the else branch, which also turns the light.
            if (_currentObserverState == ObserverState.NORMAL)
            {
                GameCameraController.Instance.basePosition = new Vector3(0, 0.8f, 4f);
                GameCameraController.Instance.baseRotation = Quaternion.Euler(new Vector3(0, -180f, 0));
                GameCameraController.Instance.SetFOV(30);
            }
            else
            {
                GameCameraController.Instance.basePosition = Vector3.zero;
                GameCameraController.Instance.baseRotation = Quaternion.identity;
                GameLightController.Instance.eulerAngles = new Vector3(0, 180f, 0);
            }
        }

		// キャラクターモデルを取得
		// コアのキャラ管理からとってくる
		private void _AttachCharacterModel()
		{
			// Logs and returns if the model is missing, leaving targetCharacterModel and the rig
			// offset as they were.
			_currentCharacterModel = CharacterManager.Instance.GetCharacterModel( _observerModelInfo.modelIndex );

			if ( null == _currentCharacterModel )
			{
				Debug.LogError("Reccommend card model load failed." );
				return;
			}
			
			_currentCharacterModel.SetModelActive( true );
			
			targetCharacterModel = _currentCharacterModel.transform;
			
			// キャラクターのY位置をずらす
			Vector3 localPosition = new Vector3();
			// Lowers the inner rig by the hips' world height, so rotations pivot around hip height
			// instead of the feet.
			localPosition.y = -_currentCharacterModel.GetHumanBoneTransform( HumanBodyBones.Hips ).position.y;
			_virtualModelController.localPosition = localPosition;
		}

		// オブザーバーモードの切り替え
		public void ToggleObserverState()
		{
			if ( _currentObserverState == ObserverState.NORMAL )
			{
				ShowObserverModeUI();
			}
			else //OBSERVER_MODE
			{
				ShowNormalModeUI();
			}
		}

		private void ChangeObserverState( ObserverState state )
		{
			_currentObserverState = state;
		}

		// オブザーバーモード全体を終了する場合にだけ使う
		// 内部の変数の初期化やカメラの位置なども戻したい場合
		public void Reset()
		{
			if( null != _observerOnModeBtn )
			{
				Destroy( _observerOnModeBtn.gameObject );
			}

            ResetCharacterModel();
			ResetCamera();

			_observerModelInfo = null;

			if( _assetLoader != null )
			{
				Destroy( _assetLoader );
			}
		}

		public void ResetCharacterModel()
		{
            // Does nothing without a CharacterManager instance or after Reset has cleared the
            // model info.
            if (CharacterManager.HasInstance && _observerModelInfo != null)
            {
                CharacterManager.Instance.SetCharacterPosition(_observerModelInfo.modelIndex, Vector3.zero);
            }
		}

		public void PlayMotion( float transitionDuration = 0f )
		{
			if( _observerModelInfo != null )
			{
				StartCoroutine( PlayMotionCoroutine( transitionDuration ) );
			}
		}

		/// <summary>
		/// Loads the character's home idle motion through a lazily added AssetLoader and waits for
		/// its callback. A failed load is logged and plays nothing. With a zero transition the
		/// coroutine waits one more frame before ending.
		/// </summary>
		public IEnumerator PlayMotionCoroutine( float transitionDuration = 0f )
		{
			if( _observerModelInfo != null )
			{
				if( _assetLoader == null )
				{
					_assetLoader = this.gameObject.AddComponent<AssetLoader>();
				}

				bool taskComplete = false;
				MotionDefine motionAsset = null;

				_assetLoader.LoadMainAsset<MotionDefine>( DalnomexResourceDefine.Motion.GetHomeIdleMotion( _observerModelInfo.characterId ), delegate(bool isSuccess, MotionDefine mainAsset )
				{
					taskComplete = true;

					if( isSuccess == true )
					{
						motionAsset = mainAsset;
					}
					else
					{
						Debug.Log( "fail load motion" );
					}
				} );

				yield return new WaitUntil( () => taskComplete == true );

				if( motionAsset != null )
				{
					PlayMotion( motionAsset, transitionDuration );
				}

				if( Mathf.Approximately( transitionDuration, 0f ) == true )
				{
					yield return null;
				}
			}

			yield break;
		}

        public void PlayMotion(MotionDefine motion, float transitionDuration = 0f)
        {
            // Plays on the model fetched by SetObserverModel; the guard checks only the model
            // info.
            if ( _observerModelInfo != null )
			{
				_currentCharacterModel.PlayMotion( motion, transitionDuration );
			}
		}

		public void ResetCamera()
		{
			if( GameCameraController.HasInstance )
			{
				GameCameraController.Instance.transform.position = Vector3.zero;
				GameCameraController.Instance.basePosition = Vector3.zero;
				GameCameraController.Instance.baseRotation = Quaternion.identity;
				GameCameraController.Instance.ResetFOV();
			}
		}

		#endregion
		#region Private Methods

		// オブザーバーモードに入るボタンを作成
		public void CreateObserverOnButton( UIWidget widget, System.Action ObserverOnlistener  )
		{
			// The button's sprite depth is one above the host widget's, so it draws over it.
			_observerOnModeBtn = Instantiate( Resources.Load<DalnomexButtonBase>( _OBSERVER_ON_BUTTON_PREFAB ) );
			AddChildWithLocalTransform( _observerOnModeBtn.gameObject, widget.gameObject );
			_observerOnModeBtn.onClick = ObserverOnlistener;
			UISprite sprite = _observerOnModeBtn.GetComponent<UISprite>();
			sprite.depth = widget.depth + 1;
		}

		private void CreateUIPanel()
		{
			_UIRoot = _uiController.gameObject.AddComponent<UIWidget>();

			_observerUI = Instantiate( Resources.Load<GameObject>( _OBSERVER_UI_PREFAB ) );
			AddChildWithLocalTransform(_observerUI, _UIRoot.gameObject);

			// Requires a HomeDisplayBase ancestor at Awake time. All four anchor edges are set
			// against that object: both horizontal edges 220 px left of its right side, and both
			// vertical edges 60 px above its bottom.
			var header = GetComponentInParent<HomeDisplayBase>().gameObject;
			var observerUI = _observerUI.GetComponent<UIWidget>();
			observerUI.SetAnchor(header);
			observerUI.leftAnchor.relative = 1.0f;
			observerUI.leftAnchor.absolute = -220;
			observerUI.rightAnchor.relative = 1.0f;
			observerUI.rightAnchor.absolute = -220;
			observerUI.topAnchor.relative = 0;
			observerUI.topAnchor.absolute = 60 ;
			observerUI.bottomAnchor.relative = 0;
			observerUI.bottomAnchor.absolute = 60;
		}

		// オブザーバーモードに入る
		public void ShowObserverModeUI()
		{
			ChangeObserverState( ObserverState.OBSERVER_MODE );

			_UIRoot.gameObject.SetActive( true );

			// The UI and back button start fully transparent and only appear when a touch starts.
			_UIRoot.alpha = 0f;
			BackButton.SetActive( true );
			BackButton.SetPosition( false );
			BackButton.alpha = 0f;

            _observerOnModeBtn.gameObject.SetActive(false);
            ResetCharacterModel();
            InitializeCamera();
			// The view restarts from a fixed pose facing the model at DEFAULT_Z_POSITION instead
			// of the last observer pose.
			_toAngle = new Vector2(0f, 180f);
			_angle = new Vector2(0f, 180f);
			_toPosition = new Vector3(0f, 0f, DEFAULT_Z_POSITION);
			_position = new Vector3(0f, 0f, DEFAULT_Z_POSITION);
		}

		// オブザーバーモードを抜ける
		public void ShowNormalModeUI()
		{
			ChangeObserverState( ObserverState.NORMAL );
			
			_UIRoot.gameObject.SetActive( false );
			_observerOnModeBtn.gameObject.SetActive(true);

			// Stops any pending fade so it cannot dim the back button after its alpha is restored.
			TweenKill( _UITween );
			BackButton.alpha = 1f;
		}

		// 画面下部にあるボタンを非表示にする
		public void HideAllButtons()
		{
			_observerOnModeBtn.gameObject.SetActive( false );
			BackButton.SetActive( false );
			_observerUI.SetActive( false );
		}

		private void ShowOffModeButton()
		{
			TweenKill( _UITween );
			_UIRoot.alpha = 1f;
			BackButton.alpha = 1f;
		}

		private void TweenKill( Tween tween )
		{
			if( tween != null && tween.IsActive() )
			{
				tween.Kill();	
			}
		}

		// 画面下部のUIを2秒後にフェードアウトさせる
		private void HideOffModeButton()
		{
			// A fade that is already waiting or running is left alone, so repeated lifts do not
			// restart the 2-second delay.
			if( _UITween != null && _UITween.IsActive() )
			{
				return;
			}

			// After a 2-second delay, fades both the UI root and the back button from their
			// current alpha to 0 over 1.7 seconds.
			_UITween = DOTween.To( () => _UIRoot.alpha, (float alpha ) => TweenAlpha( alpha ), 0, 1.7f )
				.SetEase( Ease.OutSine )
					.SetDelay( 2f );
		}

		private void TweenAlpha( float alpha )
		{
			_UIRoot.alpha = alpha;
			BackButton.alpha = alpha;
		}

		// タッチの開始・終了に合わせてボタンを表示・非表示にする
		private void ObserverButtonController()
		{
			switch (Input.touchCount)
			{
			case 1:
				Touch touch0 = Input.GetTouch(0);
				if (touch0.phase == TouchPhase.Began)
				{
					ShowOffModeButton();
				}
				else if (touch0.phase == TouchPhase.Ended || touch0.phase == TouchPhase.Canceled)
				{
					HideOffModeButton();
				}
				break;
			case 2:
				Touch touch1 = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);
				if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
				{
					ShowOffModeButton();
				}
				else if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled)
				{
					if (touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled)
					{
						HideOffModeButton();
					}
				}
				break;
			}
		}

		#endregion

		/// <summary>
		/// Identifies the character model by index, and the character id used for its idle motion.
		/// The camera rendering mode defaults to OPAQUE.
		/// </summary>
		public class ObserverModelInfo
		{
			public int modelIndex { get; private set; }
			public string characterId { get; private set; }
            public GameCameraController.RenderingType cameraType { get; private set; }

			public ObserverModelInfo(int modelIndex, string characterId, GameCameraController.RenderingType type = GameCameraController.RenderingType.OPAQUE)
			{
				this.modelIndex = modelIndex;
				this.characterId = characterId;
                this.cameraType = type;
			}
		}
	}

	public class ObserverUI : MonoBehaviour
	{
		[SerializeField] UILabel labelZoom;
		[SerializeField] UILabel labelMove;

		/// <summary>
		/// Fills the pinch and slide hint labels with localized text.
		/// </summary>
		void Start()
		{
			labelZoom.text = Localize.Get( "ui.observer.pinch" );
			labelMove.text = Localize.Get( "ui.observer.slide" );
		}
	}
}
