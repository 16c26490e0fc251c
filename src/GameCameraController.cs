/*
 * Owns the offscreen render targets and switches between the main camera, the VR camera and the
 * Cardboard rig, forwarding animation, FOV and transform calls to the components it holds. Awake
 * builds the textures first and then enters VRMode.NONE. SetBufferScale and SetMSAA only mark the
 * targets dirty, and Update rebuilds them on the next frame, also when the device has dropped
 * them. LateUpdate pushes a normalized FOV to a global shader value only when it changes. Capture
 * copies the current target into a same-sized texture that callers read back through
 * GetCapturedTexture.
 */
using System.Collections;
using UnityEngine;
using TalsaRa;

public class GameCameraController : MonoBehaviourExtend
{
	public enum RenderingType
	{
		OPAQUE,
		TRANSPARENT
	}

	public enum VRMode
	{
		NONE,
		SIMPLE,				// 3D only
		FULL,				// 3D + SideBySide
		CARDBOARD_SIMPLE,	// Cardboard + 3D only
		CARDBOARD_FULL		// Cardboard + 3D + SideBySide
	}

	[SerializeField] private MainCameraPostEffect _mainCamera;
	[SerializeField] private VRCameraController _vrCamera;
	[SerializeField] private CardboardController _cardboard;
	[SerializeField] private Transform _mainCameraBaseTransform;
	[SerializeField] private MainCameraAnimationController _mainCameraAnimation;
	[SerializeField] private Transform _cameraTransform;
	[SerializeField] private AudioListener _audioListener;

	/// <summary>
	/// Looked up lazily from this object by GetPostTransparent.
	/// </summary>
	private GameCameraPostTransparent _postTransparent;

	private VRMode _vrMode = VRMode.NONE;
	/// <summary>
	/// Set by _SetVRMode; while it is null, GetActiveCameraTransform falls back to the main
	/// camera's transform.
	/// </summary>
	private Transform _activeCameraTransform;
	private Camera _cameraCache;
	private RenderTexture _targetTexture;
	private RenderTexture _subTargetTexture;
	private RenderTexture _capturedTargetTexture;

	/// <summary>
	/// Last value sent to the CAMERA_FOV shader global; it starts at 0, so any nonzero first value
	/// is sent.
	/// </summary>
	private float _prevFOV;
	/// <summary>
	/// Set by SetBufferScale, SetMSAA or lost textures, and consumed once per rebuild in Update.
	/// </summary>
	private bool _isDirty = false;

	/// <summary>
	/// Upper bound on the target height in pixels; the width shrinks by the same ratio when the
	/// screen is taller.
	/// </summary>
	public int maxTargetHeight = 1920;
	public int msaa = 4;
	/// <summary>
	/// Writing this field directly does not set _isDirty, so the new scale only applies at the next
	/// rebuild; SetBufferScale triggers one.
	/// </summary>
	public float _bufferScale = 1.0f;	//for Test

	//==========================================================

	public float lookAtWeight
	{
		get{return _mainCameraAnimation.lookAtWeight;}
		set{_mainCameraAnimation.lookAtWeight = value;}
	}
	
	public Vector3 lookAtPosition
	{
		get{return _mainCameraAnimation.lookAtPosition;}
		set{_mainCameraAnimation.lookAtPosition = value;}
	}

	public float customFovWeight
	{
		get{return _mainCameraAnimation.customFovWeight;}
		set{_mainCameraAnimation.customFovWeight = value;}
	}

	public float customFov
	{
		get{return _mainCameraAnimation.customFov;}
		set{_mainCameraAnimation.customFov = value;}
	}

	//==========================================================

	void Awake()
	{
		// Textures must exist before the first Update, which calls IsCreated on them without a
		// null check.
		CreateAndSetTarget();
		SetVRMode( VRMode.NONE );
	}

	//==========================================================

	public void SetBufferScale( float scale )
	{
		// Approximately keeps float noise from forcing a full texture rebuild; only a real change
		// marks the targets dirty.
		if( !Mathf.Approximately(_bufferScale,scale) )
		{
			_bufferScale = scale;
			_isDirty = true;
		}
	}

	public void SetMSAA( int msaa )
	{
		// Values below 2 leave the rebuilt target at its default antialiasing.
		if( this.msaa != msaa )
		{
			this.msaa = msaa;
			_isDirty = true;
		}
	}

	//==========================================================

	public void CreateAndSetTarget()
	{
		// Cameras are detached before the textures are destroyed, so neither camera is left
		// pointing at a freed texture during the rebuild.
		_mainCamera.SetRenderTexture(null,null);
		_vrCamera.SetRenderTexture(null);

		DestroyTexture();

		int width = Screen.width;
		int height = Screen.height;

		float scale = 1.0f;
		
		// Example: a 1440x2560 screen with maxTargetHeight 1920 gives scale 0.75, height 1920 and
		// width 1080; with _bufferScale 0.5 this becomes 540x960.
		if( height > maxTargetHeight )
		{
			scale = (float)maxTargetHeight / (float)height;

			height = maxTargetHeight;
		}

		width = GetEvenNumber( width * scale * _bufferScale );
		// Height is already clamped, so only the buffer scale applies to it.
		height = GetEvenNumber( height * _bufferScale );

		// Only the main target gets a 24-bit depth buffer; the sub and captured textures are
		// created with none.
		_targetTexture = new RenderTexture( width, height, 24, RenderTextureFormat.ARGB32 );
		_targetTexture.generateMips = false;

		if( msaa >= 2 )
		{
			_targetTexture.antiAliasing = msaa;
		}

		_targetTexture.Create();
		_targetTexture.name = "TargetTexture";


		// Quarter resolution by right shift: a 1080x1920 target gives a 270x480 sub texture.
		_subTargetTexture = new RenderTexture( _targetTexture.width >> 2, _targetTexture.height >> 2, 0, RenderTextureFormat.ARGB32 );
		_subTargetTexture.generateMips = false;
		_subTargetTexture.Create();
		_subTargetTexture.name = "SubTexture";


		// Same size as the main target, so the Blit in Capture copies it pixel for pixel.
		_capturedTargetTexture = new RenderTexture( _targetTexture.width, _targetTexture.height, 0, RenderTextureFormat.ARGB32 );
		_capturedTargetTexture.generateMips = false;
		_capturedTargetTexture.Create();
		_capturedTargetTexture.name = "CapturedTexture";



		Debug.Log( "CreateRenderTexture: supportsStencil="+RenderTexture.SupportsStencil(_targetTexture) );

		// The main camera receives both textures, while the VR camera renders only into the main
		// target.
		_mainCamera.SetRenderTexture(_targetTexture,_subTargetTexture);
		_vrCamera.SetRenderTexture(_targetTexture);
	}

	/// <summary>
	/// Truncates toward zero, then rounds odd values up: 1279.6 becomes 1279 and then 1280, while
	/// 1280.9 becomes 1280.
	/// </summary>
	public int GetEvenNumber( float num )
	{
		int v = (int)num;

		if( v % 2 == 1 )
		{
			v++;
		}

		return v;
	}

	/// <summary>
	/// Each texture is released, destroyed immediately and nulled, so repeated calls from a rebuild
	/// and from OnDestroy skip already freed ones.
	/// </summary>
	private void DestroyTexture()
	{
		if( _targetTexture != null )
		{
			_targetTexture.Release();
			DestroyImmediate( _targetTexture );
			_targetTexture = null;
		}

		if( _subTargetTexture != null )
		{
			_subTargetTexture.Release();
			DestroyImmediate( _subTargetTexture );
			_subTargetTexture = null;
		}

		if( _capturedTargetTexture != null )
		{
			_capturedTargetTexture.Release();
			DestroyImmediate( _capturedTargetTexture );
			_capturedTargetTexture = null;
		}
	}

	/// <summary>
	/// A texture that reports IsCreated false is handled like a settings change; the captured
	/// texture is not checked here.
	/// </summary>
	void Update()
	{
		//NOTE:デバイスによってはビルドで作った_renderTextureが消えていたので、それを回避するために作る。
		if( !_targetTexture.IsCreated() || !_subTargetTexture.IsCreated() )
		{
			_isDirty = true;
		}

		if( _isDirty )
		{
			// The flag is cleared before rebuilding, so a single change causes exactly one
			// rebuild.
			_isDirty = false;

			CreateAndSetTarget();
		}
	}

	//NOTE:エフェクト制限によりドームのシェーダーをキャラのものと同じシェーダーにしたので、
	//FOVが変わったときのみ動的に値の受け渡しをして、他のタイミングではしないようにしている。
	//また、FOVが変わるタイミングがほぼ無いので、FOVを変えた時のみ設定も変える。
	void LateUpdate()
	{
		UpdateShaderFOV();
	}

	private void UpdateShaderFOV()
	{
		// FULL mode sends a fixed 1.0; other modes send fieldOfView divided by 60, e.g. 17.69
		// gives about 0.295.
		float fov = 0.0f;

		if( _vrMode == VRMode.FULL )
		{
			fov = 1.0f;
		}
		else
		{
			fov = GetMainCamera().fieldOfView / 60.0f;
		}

		if( fov != _prevFOV )
		{
			Shader.SetGlobalFloat(PropertyId.CAMERA_FOV, fov );
			_prevFOV = fov;
		}
	}

	public void PlayBasicAnimation( MainCameraAnimationType type )
	{
		_mainCameraAnimation.PlayBasicAnimation(type);
	}

	/// <summary>
	/// Plays with no transition, the same as passing a transitionDuration of 0.
	/// </summary>
	public void PlayAnimationClip( AnimationClip clip )
	{
		PlayAnimationClip( clip, 0.0f );
	}

	public void PlayAnimationClip( AnimationClip clip, float transitionDuration )
	{
		_mainCameraAnimation.PlayAnimationClip(clip,transitionDuration);
	}

	public void PlayMotion( MotionDefine motion )
	{
		PlayMotion( motion, 0.0f );
	}

	public void PlayMotion( MotionDefine motion, float transitionDuration )
	{
		// A null motion only logs an error; a motion without CAMERA animation data is ignored
		// silently.
		if( motion == null )
		{
			Debug.LogError( "motion == null", this );
			return;
		}

		MotionDefine.AnimationData data = motion.GetAnimationData(MotionDefine.AnimationType.CAMERA);
		if( data != null )
		{
			PlayAnimationClip(data.clip, transitionDuration);
		}
	}

	public void SeekMotion( float time )
	{
		_mainCameraAnimation.SeekAnimationClip(time);
	}

	public void PauseMotion()
	{
		_mainCameraAnimation.PauseAnimationClip();
	}

	public void ResumeMotion()
	{
		_mainCameraAnimation.ResumeAnimationClip();
	}

	public void StopAnimationClip( bool resetCamera = true )
	{
		_mainCameraAnimation.StopAnimationClip(resetCamera);
	}

	public void SetCharacterRenderingMode( RenderingType type )
	{
		// Color.clear has zero alpha, so the TRANSPARENT background can be composited over other
		// content; both cases turn the post effect off.
		Color color = Color.black;

		switch( type )
		{
		case RenderingType.OPAQUE:
			color = Color.black;
			break;

		case RenderingType.TRANSPARENT:
			color = Color.clear;
			break;
		}

		GetMainCamera().backgroundColor = color;			
		_vrCamera.SetBackgroundColor( color );

		_mainCamera.usePostEffect = false;
	}

	public YieldInstruction SetVRMode( VRMode mode )
	{
		// _vrMode is set before the coroutine starts, so GetVRMode and ChangeGyroControl see the
		// new mode at once; _SetVRMode has no yield before its yield break, so StartCoroutine
		// applies the whole switch before returning.
		_vrMode = mode;

		return StartCoroutine( _SetVRMode(mode) );
	}
	
	private IEnumerator	_SetVRMode( VRMode mode )
	{
		// FULL and SIMPLE differ only in the second SetActive argument. The VR camera modes turn
		// the audio listener off and only the default branch turns it back on; the Cardboard
		// branches leave it unchanged.
		if( mode == VRMode.FULL )
		{
			_mainCamera.gameObject.SetActive(false);

			_vrCamera.SetActive( true, true );

			_cardboard.enabled = false;
			
			_activeCameraTransform = _vrCamera.transform;

			_audioListener.enabled = false;
		}
		else if( mode == VRMode.SIMPLE )
		{
			_mainCamera.gameObject.SetActive(false);

			_vrCamera.SetActive( true, false );

			_cardboard.enabled = false;
			
			_activeCameraTransform = _vrCamera.transform;

			_audioListener.enabled = false;
		}
		else if( mode == VRMode.CARDBOARD_FULL )
		{
			_vrCamera.SetActive( false, true );
			_mainCamera.gameObject.SetActive(false);
			// CARDBOARD_FULL is the only mode that enables the Cardboard component.
			_cardboard.enabled = true;
			
			_activeCameraTransform = _cardboard.transform;
		}
		else if( mode == VRMode.CARDBOARD_SIMPLE )
		{
			_vrCamera.SetActive( true, false );
			_mainCamera.gameObject.SetActive(false);
			_cardboard.enabled = false;
			
			_activeCameraTransform = _cardboard.transform;
		}
		else
		{
			// Handles NONE and any other value.
			_mainCamera.gameObject.SetActive(true);
			_vrCamera.SetActive( false, true );
			_cardboard.enabled = false;
			
			_activeCameraTransform = _mainCamera.transform;
			_audioListener.enabled = true;
		}
		
		yield break;
	}

	public void ChangeGyroControl( bool isGyro )
	{
		// Gyro switching is forwarded only in FULL and SIMPLE; calls in other modes are ignored.
		if( _vrMode == VRMode.FULL ||
		   _vrMode == VRMode.SIMPLE )
			_vrCamera.ChangeGyroControl(isGyro);
	}

	public VRMode GetVRMode()
	{ return _vrMode; }

	public void ChangeEyeInterval( float interval )
	{
		_vrCamera.deviceCorrectionParam = interval;
	}

	public void ResetInitialRotation()
	{
		_vrCamera.ResetInitialRotation();
	}




	public Vector3 cameraLocalPosition
	{
		get{ return _cameraTransform.localPosition; }
		set{ _cameraTransform.localPosition=value; }
	}
	
	public Quaternion cameraLocalRotation
	{
		get{ return _cameraTransform.localRotation; }
		set{ _cameraTransform.localRotation=value; }
	}

	public Vector3 basePosition
	{
		get{ return _mainCameraBaseTransform.position; }
		// Setting the position first resets the base scale to 1.
		set{ baseScale = 1.0f; _mainCameraBaseTransform.position=value; }
	}

	public Quaternion baseRotation
	{
		get{ return _mainCameraBaseTransform.rotation; }
		set{ _mainCameraBaseTransform.rotation=value; }
	}

	public Vector3 baseRotationEulerAngles
	{
		get{ return _mainCameraBaseTransform.rotation.eulerAngles; }
		set{ Quaternion q = Quaternion.Euler(value); _mainCameraBaseTransform.rotation=q; }
	}

	/// <summary>
	/// Write-only; applies the same value to all three axes.
	/// </summary>
	public float baseScale
	{
		set{ _mainCameraBaseTransform.localScale=new Vector3(value,value,value); }
	}

	public void		SetFOV( float fov )						{ GetMainCamera().fieldOfView = fov; }
	public void		ResetFOV()								{ GetMainCamera().fieldOfView = 17.69f; }

	/// <summary>
	/// Fetched once, then cached.
	/// </summary>
	public Camera			GetMainCamera()					{ if( _cameraCache == null ) _cameraCache = _mainCamera.GetComponent<Camera>(); return _cameraCache; }
	public MainCameraPostEffect GetMainCameraPostEffect()	{ return _mainCamera; }
	public GameCameraPostTransparent GetPostTransparent(){ if(_postTransparent == null) _postTransparent = GetComponent<GameCameraPostTransparent>(); return _postTransparent; }

	public Transform		GetActiveCameraTransform()		{
		if( _activeCameraTransform == null )
			return GetMainCamera().transform;

		return _activeCameraTransform;
	}

	public RenderTexture	GetTargetTexture()				{ return _targetTexture; }
	public RenderTexture	GetSubTargetTexture()			{ return _subTargetTexture; }

	public RenderTexture GetCapturedTexture()				{ return _capturedTargetTexture; }

	public RenderTexture Capture()
	{
		// Overwrites the same texture on every call, so a reference kept from an earlier Capture
		// or from GetCapturedTexture shows the newest copy.
		Graphics.Blit( _targetTexture, _capturedTargetTexture );

		return _capturedTargetTexture;
	}

	public void	LookAt( Vector3 target )
	{
		_mainCameraBaseTransform.LookAt(target);
	}
	
	void OnDestroy()
	{
		DestroyTexture();
	}

//--------
	public static GameCameraController Instance
	{
		// Resolved through Game3DManager on each access; this class keeps no static reference of
		// its own.
		get { return Game3DManager.Instance.GetCameraController(); }
	}
	
	public static bool HasInstance
	{
		get { return Game3DManager.HasInstance; }
	}
	
	public Ray GetCameraRay()
	{
		return GetCameraRay(Input.mousePosition);
	}
	
	/// <summary>
	/// 3D空間のタッチ位置（またはレイ）を得る
	/// </summary>
	/// <returns>タッチ位置</returns>
	public Ray GetCameraRay(Vector2 position)
	{
		// NOTE: リファレンスを固定解像度にしているのでこうする必要がある
		if (Screen.height > 0)
		{
			// Screen coordinates are scaled to the target resolution before the ray is built: with
			// a 2560-pixel-tall screen and a 1920 target they are multiplied by 0.75. The height
			// check avoids a division by zero.
			position *= (float)_targetTexture.height / Screen.height;
		}
		
		return GetMainCamera().ScreenPointToRay(position);
	}
	
	/// <summary>
	/// カメラを有効化・無効化する
	/// </summary>
	/// <param name="enable"></param>
	public void EnableMainCamera(bool enable)
	{
		GetMainCamera().enabled = enable;
	}
	
	/// <summary>
	/// カメラにAttachされているAnimationのクリップを消す
	/// </summary>
	public void ResetMainCameraClips()
	{
		if (_mainCameraAnimation != null)
		{
			_mainCameraAnimation.ResetClips();
		}
	}
}
