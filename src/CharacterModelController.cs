/*
 * Loads a character's part assets, merges them into one child model component, and forwards
 * animation, color, look-at, shadow, voice and prop calls to that component. Create instantiates
 * the prefab and sets modelIndex before Start runs, and that index then feeds the shadow, stencil
 * IDs and CSwing lookups. The coroutine BuildModel waits on one loader per part, then hands the
 * loaded objects to the synchronous BuildModel, which creates or reuses the merged model. Each
 * frame, Update starts the next queued motion once the current one nears its end. LateUpdate then
 * refreshes bones, bounds, eyes, pending colors, camera distance and the shadow, and ends talk
 * when the voice source has moved on. Many methods do nothing or return a default until a model
 * has been built.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;

public class CharacterModelController : MonoBehaviourExtend
{
	/// <summary>
	/// Reports the result of the coroutine build: false as soon as a part load is seen to fail,
	/// true only after the merge and one end-of-frame wait.
	/// </summary>
	public delegate void CompleteAction(bool isSuccess);

	public const int BASE_HEIGHT = 157;
	
	/// <summary>
	/// All four controllers are passed unchanged to Merge on every build.
	/// </summary>
	[SerializeField] private RuntimeAnimatorController bodyAnimatorController;
	[SerializeField] private RuntimeAnimatorController faceAnimatorController;
	[SerializeField] private RuntimeAnimatorController animalAnimatorController;
	[SerializeField] private RuntimeAnimatorController simpleAnimatorController;

	public int modelIndex { get; private set; }
	[SerializeField] Color _color = Color.white;
	/// <summary>
	/// Dirty flag set by the three color setters and by BuildModel; LateUpdate sends all three
	/// colors in one UpdateColor call and clears it, so several setter calls in one frame cost one
	/// update.
	/// </summary>
	bool _colorChange = false;
	[SerializeField] Color _addColor = Color.black;
	[SerializeField] Color _outlineColor = Color.white;

	/// <summary>
	/// Created lazily on the first build as a child named MergedModel and reused by every later
	/// build; null until then, which is why most members check it.
	/// </summary>
	private Character.CharacterMergedModel _mergedModel = null;
	private List<GameObject> resourceObjects;
	/// <summary>
	/// Loader components of the latest coroutine build; the previous list is destroyed only after a
	/// later build merges successfully.
	/// </summary>
	private List<Character.CharacterAssetLoader> _loaders;
	[Range(-1, 1)]
	public float eyeWater = 0f;
	public float eyescale = 1.0f;
	public float perlinScale = 0.02f;
	public float perlinTimeScale = 5f;
	private Camera _mainCamera = null;
	/// <summary>
	/// Distance from the main camera to the head, recomputed each LateUpdate; set to 0 when there
	/// is no camera, left at its last value when the head is missing.
	/// </summary>
	private float _cameraDistance = 0;

	private CharacterShadow _shadow = null;
	private Character.CharacterLookTarget _characterLook = null;

	/// <summary>
	/// Reapplied to the merged model after every coroutine build, so a SwitchMesh made before or
	/// during loading still takes effect.
	/// </summary>
	private CharacterPartsMeshType _meshType = CharacterPartsMeshType.FULL_HIGH;
	public Character.CharacterModelData characterData { get { if (_mergedModel != null) { return _mergedModel.characterData; } return null; } }
	public FXMotion fxMotion { get { if(_mergedModel != null) { return _mergedModel.fxMotion; } return null; } }
	public float characterHeightScale
	{
		get
		{
			if (_mergedModel != null && _mergedModel.characterData != null)
			{
				return _mergedModel.characterData.heightScale;
			}
			// -1 marks "no model data yet", since a real scale is not negative in this code.
			return -1;
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			_colorChange = true;
		}
	}

	public Color addColor
	{
		get { return _addColor; }
		set
		{
			_addColor = value;
			_colorChange = true;
		}
	}

	public Color outlineColor
	{
		get { return _outlineColor; }
		set
		{
			_outlineColor = value;
			_colorChange = true;
		}
	}

	public CharacterPartsMeshType meshType { get { return _meshType; } }

	// ボイス再生情報
	private AudioClip _voiceClip = null;
	/// <summary>
	/// -1 means no voice is held; PlayTalk(AudioClip) stores the layer SoundManager returns, and
	/// StopVoice resets it.
	/// </summary>
	private int _voiceSourceLayer = -1;

	// モーション再生情報
	private Queue<Character.ICharacterMotionQueueData> _motionQueue = new Queue<Character.ICharacterMotionQueueData>();

	/// <summary>
	/// モーション再生管理
	/// </summary>
	private MotionDefine _currentMotion = null;
	/// <summary> モーション処理中か </summary>
	public bool isProcessingMotion
	{
		get; private set;
	}

	public bool hideAnimalEar
	{
		get
		{
			return
				_mergedModel != null &&
				_mergedModel.HideAnimalEar;
		}
		set
		{
			if (_mergedModel != null)
			{
				_mergedModel.HideAnimalEar = value;
			}
		}
	}

	public bool hideAnimalTail
	{
		get
		{
			return
				_mergedModel != null &&
				_mergedModel.HideAnimalTail;
		}
		set
		{
			if (_mergedModel != null)
			{
				_mergedModel.HideAnimalTail = value;
			}
		}
	}

	/// <summary> 最初の一回目 </summary>
	private bool _first = false;
	/// <summary>
	/// True while the coroutine build runs; PlayMotion only logs an error in this state and still
	/// plays on whatever model exists.
	/// </summary>
	private bool _building = false;
	/// <summary>
	/// Cached in Awake; when false (edit mode), the stencil, CSwing, look-target and shadow steps
	/// are skipped.
	/// </summary>
	private bool _isPlaying = false;
	public int stencilID
	{
		get
		{
			// Offsets the model index by 8, e.g. modelIndex 3 gives 11; from modelIndex 24 the
			// result reaches 32, which is logged as an error but still returned.
			int result = modelIndex + 8;
			if (result >= 32)
			{
				Debug.LogError(string.Format("不正なステンシルIDです {0}, {1}", name, result), this);
			}
			return modelIndex + 8;
		}
	}

	static Texture2D _bayerTexture;
	public static Texture2D bayerTexture {
		get {
			// Built once and shared by all instances: each table entry (0..63) is multiplied by 4
			// into a gray level, e.g. 16 becomes 64 and 63 becomes 252.
			if (_bayerTexture == null) {
				var colors = new Color32[_bayerMatrix.Length];
				for (int y = 0; y < 8; y++) {
					for (int x = 0; x < 8; x++) {
						var c = (byte)(_bayerMatrix[y, x] * 4);
						// Row-major index, so table row y fills texels y*8 to y*8+7.
						colors [y*8+x] = new Color32 (c, c, c, 255);
					}
				}
				// No mipmaps and point filtering, with anisotropy off, so every sample returns one
				// exact table value.
				_bayerTexture = new Texture2D(8,8, TextureFormat.RGB24, false);
				_bayerTexture.anisoLevel = 0;
				_bayerTexture.filterMode = FilterMode.Point;
				_bayerTexture.SetPixels32(colors);
				_bayerTexture.Apply ();
			}
			return _bayerTexture;
		}
	}

	//------
	// Unity Events
	//------
	void Awake()
	{
		_isPlaying = Application.isPlaying;
	}

	private void Start()
	{
		// Sets a global shader texture; each instance sets it again, but always to the same static
		// texture.
		Shader.SetGlobalTexture("_BayerTex", bayerTexture);
		// The camera is fetched once here, and RotateToCamera and UpdateDistance both depend on
		// it.
		_mainCamera = MonoBehaviourExtendSingleton<Game3DManager>.Instance.GetCameraController().GetMainCamera();
		// Uses modelIndex, so the index must already be set, as Create does before Start can run.
		_shadow = CharacterShadow.Create(this.gameObject.layer, modelIndex);
	}

	private static readonly int[,] _bayerMatrix = new int[,] {
		{  0, 32,  8, 40,  2, 34, 10, 42 },   /* 8x8 Bayer ordered dithering  */
		{ 48, 16, 56, 24, 50, 18, 58, 26 },   /* pattern.      Each input pixel   */
		{ 12, 44,  4, 36, 14, 46,  6, 38 },   /* is scaled to the 0..63 range   */
		{ 60, 28, 52, 20, 62, 30, 54, 22 },   /* before looking in this table   */
		{  3, 35, 11, 43,  1, 33,  9, 41 },   /* to determine the action.       */
		{ 51, 19, 59, 27, 49, 17, 57, 25 },
		{ 15, 47,  7, 39, 13, 45,  5, 37 },
		{ 63, 31, 55, 23, 61, 29, 53, 21 }
	};

	/// <summary>
	/// Returns at once; the outcome arrives only through completeAction.
	/// </summary>
	public void BuildModel(List<string> parts, CharacterModelController.CompleteAction completeAction, Character.CharacterModelData data)
	{
		StartCoroutine(_BuildModel(parts, completeAction, data));
	}

	private System.Collections.IEnumerator _BuildModel(List<string> parts, CharacterModelController.CompleteAction completeAction, Character.CharacterModelData data)
	{
		_building = true;
		bool loadFail = false;
		
		// Each loader gets its index and this shared array and writes its result into its own
		// slot.
		GameObject[] objects = new GameObject[parts.Count];

		List<Character.CharacterAssetLoader> oldLoaders = _loaders;
		// アセット読み込み開始
		_loaders = new List<Character.CharacterAssetLoader>(parts.Count);
		for (int i = 0; i < parts.Count; ++i)
		{
			// One loader component per part is added to this GameObject.
			var loader = AddComponent<Character.CharacterAssetLoader>();
			loader.Load(parts[i], i, objects);
			_loaders.Add(loader);
		}

		// アセット読み込み完了待ち
		while (true) {
			bool complete = true;
			for (int i = 0; i < _loaders.Count; ++i) {
				if (_loaders[i].IsLoading) {
					complete = false;
					break;
				}
				if (!loadFail && !_loaders[i].isSuccess) {
					loadFail = true;
					break;
				}
			}

			if (complete) {
				break;
			}

			yield return null;
		}

		// 失敗処理
		if (loadFail)
		{
			// The old merged model, if any, stays but is hidden together with the shadow, and the
			// old loaders are kept.
			_building = false;
			SetModelActive(false);
			SetShadowActive(false);
			if(completeAction != null)
			{
				completeAction(false);
			}
			yield break;
		}

		// アセットのロードがすべて完了した
		bool isHuman = true;
		// One part carrying CharacterGenericModel marks the whole model non-human.
		for (int i = 0; i < objects.Length; ++i)
		{
			GameObject g = objects[i];
			if (g.GetComponent<Character.CharacterGenericModel>() != null)
			{
				isHuman = false;
			}
		}

		// データ設定
		if (data != null) {
			// A new data object is made so isHuman reflects the loaded parts; only id, height and
			// talkSpeed are taken from the caller's data.
			data = new Character.CharacterModelData (data.id, isHuman, data.height, data.talkSpeed);
		} else {
			data = new Character.CharacterModelData (isHuman);
		}

		// 組み立て開始
		BuildModel(objects as IEnumerable<GameObject>, data);

		// モデルタイプ変更処理
		if (_mergedModel != null)
		{
			_mergedModel.SwitchMesh(_meshType);
		}

		// 古いロードデータを消す
		if (oldLoaders != null) {
			// Old loaders go only now, after the new parts have been merged.
			for (int i = 0; i < oldLoaders.Count; ++i) {
				Destroy (oldLoaders [i]);
				oldLoaders [i] = null;
			}
		}

		// The success callback runs after this frame's LateUpdate has already updated bones and
		// colors of the new model.
		yield return new WaitForEndOfFrame();
		// プレハブ設定終わり

		_building = false;
		if (completeAction != null)
		{
			completeAction(true);
		}
	}
	
	/// <summary>
	/// Also usable directly with preloaded objects; null parts merges an empty list.
	/// </summary>
	public void BuildModel(IEnumerable<GameObject> parts, Character.CharacterModelData data)
	{
		resourceObjects = new List<GameObject>();
		if(parts != null)
		{
			resourceObjects.AddRange(parts);
		}
		
		// On the very first build there is no merged model yet, so this only resets the shadow
		// scale.
		SetModelScale(Vector3.one);
		if(_mergedModel == null)
		{
			GameObject go = new GameObject("MergedModel");
			// Layer copied so the merged model renders on the same layer as the controller.
			go.layer = gameObject.layer;
			AddChildWithLocalTransform(go);

			_mergedModel = go.AddComponent<Character.CharacterMergedModel>();
		}
		
		_mergedModel.Merge(modelIndex, resourceObjects, bodyAnimatorController, faceAnimatorController, animalAnimatorController, simpleAnimatorController, data);
		if(_isPlaying)
		{
			_mergedModel.SetStencilResetID(stencilID);

			if (_shadow != null) 
			{
				// The shadow stays off after each rebuild until SetModelActive(true), which the
				// first PlayMotion triggers through _first.
				_shadow.enabled = false;
			}

			if(_characterLook == null)
			{
				// The look component is added once and set up again with the new head and eye
				// bones on each build.
				_characterLook = AddComponent<Character.CharacterLookTarget>();
			}
			_characterLook.Setup(
				GetHumanBoneTransform(HumanBodyBones.Head),
				GetHumanBoneTransform(HumanBodyBones.RightEye),
				GetHumanBoneTransform(HumanBodyBones
				      .LeftEye)
				);
		}
		_colorChange = true;
		// Makes the next PlayMotion show the model; SetModelActive clears this flag.
		_first = true;
	}

	void Update()
	{
		if(_mergedModel != null)
		{
			_mergedModel.UpdateChildResource();
		}

		// モーションの更新
		if(_motionQueue.Count > 0)
		{
			// Peeked, not removed: an entry leaves the queue only when it starts.
			var motion = _motionQueue.Peek();
			bool play = false;
			if(_currentMotion != null)
			{
				// Estimated seconds into the current motion by the next frame. Example: length 2,
				// normalized time 0.8, deltaTime 0.016 gives 1.616, which exceeds 2 - 0.5 for a
				// 0.5 s transition, so the queued motion starts.
				var nt = _mergedModel.GetAnimationNormalizedTime() * _currentMotion.length + Time.deltaTime;
				if (nt > (_currentMotion.length - motion.transitionDuration)) {
					play = true;
				}
			}
			else {
				play = true;
			}

			if(play)
			{
				// 再生
				motion.Invoke();
				if (Mathf.Approximately(motion.delay, 0)) {
					PlayMotion (motion.motion, motion.transitionDuration, motion.useAdditiveIdle, motion.resetCSwingForce);
				} else {
					PlayMotionDelay (motion.motion, motion.transitionDuration, motion.delay, motion.useAdditiveIdle, motion.resetCSwingForce);
				}
				// A delayed entry leaves the queue at once, while _currentMotion stays the old
				// motion until the delay ends.
				_motionQueue.Dequeue();
			}
		}
	}

	void UpdateDistance()
	{
		if (_mainCamera == null)
		{
			_cameraDistance = 0;
			return;
		}
		Character.ChildFaceResourceData head = GetHeadData();
		if (head != null && head.transform != null)
		{
			_cameraDistance = Vector3.Distance(_mainCamera.transform.position, head.transform.position);
		}
	}

	void UpdateShadow()
	{
		if (_mergedModel != null && _shadow != null)
		{
			Vector3 basePosition = transform.position;
			// The shadow root sits on the y = 0 plane under the model, and the foot positions are
			// set relative to it.
			basePosition.y = 0;
			_shadow.transform.position = basePosition;

			Transform left = _mergedModel.GetBoneTransform(HumanBodyBones.LeftFoot);
			UpdateShadowPosition(0, left);

			Transform right = _mergedModel.GetBoneTransform(HumanBodyBones.RightFoot);
			UpdateShadowPosition(1, right);

			// Without a light controller the shadow keeps its last light direction.
			if(GameLightController.HasInstance)
			{
				_shadow.lightVector = GameLightController.Instance.transform.forward;
			}

			Bounds bounds = _mergedModel.GetCurrentBounds();
			// Bounds are moved into shadow-root space before being handed to the shadow.
			bounds.center -= basePosition;
			_shadow.SetBounds(bounds);

			_shadow.UpdateShadowMesh();
		}
	}

	public Bounds GetCurrentBounds()
	{
		// No null check; call only after a model has been built.
		return _mergedModel.GetCurrentBounds();
	}

	void UpdateShadowPosition(int index, Transform t)
	{
		if (t == null)
		{
			return;
		}

		Vector3 position = t.position;
		// Places the shadow point 0.1 below the foot bone.
		position.y -= 0.1f;
		_shadow.SetShadowPosition(index, position - _shadow.transform.position);
	}
    
	void LateUpdate()
	{
		if(_mergedModel != null)
		{
			// Bones and bounds are updated first, because UpdateShadow below reads the current
			// bounds.
			_mergedModel.UpdateBone();
			_mergedModel.UpdateAABB();
		}

		if(_mergedModel != null)
		{	
			if(_meshType == CharacterPartsMeshType.FULL_HIGH)
			{
				_mergedModel.UpdateEye(eyeWater, eyescale, perlinScale, perlinTimeScale);
			}

			if(_colorChange)
			{
				_mergedModel.UpdateColor(_color, addColor, outlineColor);
				_colorChange = false;
			}
		}

		UpdateDistance();
		UpdateShadow();

		if(_voiceSourceLayer >= 0)
		{
			// ボイス再生中に止まっていた場合再生停止
			var source = SoundManager.GetVoiceSource(_voiceSourceLayer);
			// Ends talk when the voice layer now holds another clip or has finished; StopTalk
			// resets the layer, so this check then stops.
			if(source.clip != _voiceClip || source.isPlaying == false)
			{
				Debug.Log("StopTalk");
				StopTalk();
			}
		}
	}
    
    void OnDestroy()
    {
        // The shadow comes from CharacterShadow.Create rather than the prefab, so it is destroyed
        // here; DestroyShadow does the same on demand.
        DestroyGameObjectByComponent(ref _shadow);
    }

    //-----
    // モデル操作メソッド郡
    //-----
    
    /// <summary>
    /// モデルの指定したヒューマノイドボーンに対応するTransformを取得する。
    /// (Animatorがない場合は構築時に名前で再帰的に検索したボーン情報を返す)
    /// </summary>
    public Transform GetHumanBoneTransform(HumanBodyBones bone)
    {
        if(_mergedModel != null)
        {
            return _mergedModel.GetBoneTransform(bone);
        }
        return null;
    }
    
    /// <summary>
    /// モデルの指定したボーン名のTransformを取得する。
    /// あらかじめ生成時に登録された
    /// </summary>
    public Transform GetBoneTransformByBoneName(string boneName)
    {
        if(_mergedModel != null)
        {
            return _mergedModel.GetBoneTransformByBoneName(boneName);
        }
        return null;
    }

	/// <summary>
	/// アニメーションの基本位置を返す
	/// </summary>
	public Vector3 GetPosition()
	{
		if(_mergedModel != null)
		{
			return _mergedModel.GetAnimationBasePosition();
		}
		return transform.position;
	}
    
    /// <summary>
    /// モデルの描画順を決めるユニークキーを設定する
    /// シェーダ上でそれぞれのキーを元に描画のタイミングを調整している。
    /// </summary>
    public void SetRenderQueue(int startRenderQueue, int sortingOrder)
    {
        if(_mergedModel != null)
        {
            _mergedModel.UpdateMaterials(startRenderQueue, sortingOrder);
        }
    }
    
    public void SetModelActive(bool active)
    {
        // Clearing _first means an explicit call here is not overridden by the automatic show in
        // the next PlayMotion.
        _first = false;
        if(_mergedModel != null)
        {
            _mergedModel.SetRendererActive(active);
            if(_isPlaying)
            {
                CSwing.CSwingManager.Instance.SetActiveIfExist(modelIndex, active);
            }

			if (_mergedModel.overrideShader != null) {
				_mergedModel.overrideShader.OnModelActive (active);
			}
        }

		// Hiding also stops every FX motion; fxMotion is null until a model is built.
		if (active == false && fxMotion != null) {
			fxMotion.StopAll (true);
		}

		SetShadowActive (active);
    }

	public void SetShadowActive(bool active)
	{
		if (_shadow != null)
		{
			_shadow.enabled = active;
			_shadow.MarkAsChanged();
		}
	}

	public float GetShadowSize()
	{
		if (_shadow != null)
		{
			return _shadow.size;
		}
		// 0.5 is returned when no shadow exists.
		return 0.5f;
	}

	public void SetShadowSize(float size)
	{
		if (_shadow != null)
		{
			_shadow.size = size;
		}
	}

    public bool GetModelActive() {
        if(_mergedModel == null) {
            return false;
        }
        // Visibility is judged only by the body part's renderers.
        Character.ChildResourceData body = _mergedModel.GetChildResource(Character.ChildResourceType.BODY);
        if(body != null) {
            return body.HasActiveRenderer();
        }
        return false;
    }
    
    public void SetChildModelActive(Character.ChildResourceType type, bool active)
    {
        if(_mergedModel != null)
        {
            _mergedModel.SetChildRendererActive(type, active);
        }
    }
    
    //============
    // 描画
    //============
    
    public void SetModelScale(Vector3 scale)
    {
        if(_mergedModel != null)
        {
            _mergedModel.SetRootScale(scale);
            if(_isPlaying)
            {
                // CSwing colliders are refreshed after a scale change, in play mode only.
                CSwing.CSwingManager.Instance.UpdateCollider(modelIndex);
            }
        }
		if (_shadow != null) 
		{
			// The shadow is scaled even before any model is built.
			_shadow.transform.localScale = scale;
		}
    }

	/// <summary>
	/// モーションキューを追加する
	/// </summary>
	public void AddMotionQueue(Character.ICharacterMotionQueueData data)
	{
		// Entries are started by Update and removed by StopAnimationClip.
		_motionQueue.Enqueue(data);
	}
    
    /// <summary>
    /// 指定した名前のアニメーション情報を有効状態にする
    /// </summary>
    public void EnableMotion(string resourceName)
    {
        // No null check; requires a built model.
        _mergedModel.EnableAnimation(resourceName);
    }
    
    /// <summary>
    /// 指定した名前のアニメーション情報を無効状態にする
    /// </summary>
    public void DisableMotion(string resourceName)
    {
        _mergedModel.DisableAnimation(resourceName);
    }
	
	//==============
	// アニメーションクリップメソッド
	//==============
	public void PlayMotion(MotionDefine motion)
	{
		// Default overloads use an instant transition, additive idle on, and a CSwing reset.
		PlayMotion(motion, 0f, true, true);
	}

	public void PlayMotion(MotionDefine motion, bool useAdditiveIdle)
	{
		PlayMotion(motion, 0f, useAdditiveIdle, true);
	}

	public void PlayMotion(MotionDefine motion, float transitionDuration)
	{
		PlayMotion(motion, transitionDuration, true, true);
	}

	public void PlayMotion(MotionDefine motion, float transitionDuration, bool useAdditiveIdle)
	{
		PlayMotion(motion, transitionDuration, useAdditiveIdle, true);
	}

	public void PlayMotion(MotionDefine motion, float transitionDuration, bool useAdditiveIdle, bool resetCSwingForce)
	{
		if (_building) {
			Debug.LogError ("ビルド中のため適切に再生されません");
		}

		if(_mergedModel != null)
		{
			// The first play after a build makes the model and its shadow visible.
			if(_first)
			{
				SetModelActive(true);
				_first = false;
			}
			_currentMotion = motion;
			_mergedModel.PlayAnimation(motion, transitionDuration, useAdditiveIdle);

			// cswing をリセット
			if (resetCSwingForce && Mathf.Approximately(transitionDuration, 0f))
			{
				ResetModel();
			}
		}
	}

	/// <summary>
	/// モデルをリセット
	/// </summary>
	public void ResetModel()
	{
		// cswing をリセット
		if(_isPlaying) 
		{
			CSwing.CSwingManager.Instance.ResetForce(modelIndex);
		}

		// look ターゲット考慮テスト用
		if (_characterLook != null)
		{
			_characterLook.ResetSmooth();
		}
	}

	public void PlayMotionDelay(MotionDefine motion, float delay)
	{
		StartCoroutine(_PlayMotionDelay(motion, 0f, delay, true, true));
	}

	public void PlayMotionDelay(MotionDefine motion, float delay, bool useAdditiveIdle)
	{
		StartCoroutine(_PlayMotionDelay(motion, 0f, delay, useAdditiveIdle, true));
	}

	public void PlayMotionDelay(MotionDefine motion, float transitionDuration, float delay)
	{
		StartCoroutine(_PlayMotionDelay(motion, transitionDuration, delay, true, true));
	}

	public void PlayMotionDelay(MotionDefine motion, float transitionDuration, float delay, bool useAdditiveIdle)
	{
		StartCoroutine(_PlayMotionDelay(motion, transitionDuration, delay, useAdditiveIdle, true));
	}

	public void PlayMotionDelay(MotionDefine motion, float transitionDuration, float delay, bool useAdditiveIdle, bool resetCSwingForce)
	{
		StartCoroutine(_PlayMotionDelay(motion, transitionDuration, delay, useAdditiveIdle, resetCSwingForce));
	}

	private System.Collections.IEnumerator _PlayMotionDelay(MotionDefine motion, float transitionDuration, float delay, bool useAdditiveIdle, bool resetCSwingForce)
	{
		// Waits scaled time. StopAnimationClip does not stop these coroutines, so a pending
		// delayed motion still starts afterwards.
		yield return new WaitForSeconds(delay);
		PlayMotion(motion, transitionDuration, useAdditiveIdle, resetCSwingForce);
	}

    public void SeekMotion(float time)
    {
        if (_mergedModel != null)
        {
            _mergedModel.SeekAnimation(time);
        }
    }
    

    public void PauseMotion()
    {
        if (_mergedModel != null)
        {
            _mergedModel.PauseAnimation();
        }
    }

    public void ResumeMotion()
    {
        if (_mergedModel != null)
        {
            _mergedModel.ResumeAnimation();
        }
    }

    public bool IsPauseMotion()
    {
        if (_mergedModel == null) {
            return false;
        }
        return _mergedModel.IsPauseAnimation();
    }

    public bool IsPlayMotion()
    {
        if (_mergedModel == null) {
            return false;
        }
        return _mergedModel.IsPlayAnimation();
    }
    
	public void StopAnimationClip()
	{
		// Without a model this does nothing, not even clearing the queue.
		if(_mergedModel != null)
		{
            _currentMotion = null;
            _motionQueue.Clear();
			_mergedModel.StopAnimation();
		}
	}

    /// <summary>
    /// アニメーションをリセットする
    /// </summary>
    public void ResetAnimationClips()
    {
        if (_mergedModel == null) {
            return;
        }
        Character.ChildResourceData body = _mergedModel.GetChildResource(Character.ChildResourceType.BODY);
        if(body != null) {
            body.ResetClips();
        }
    }
    
	public float GetNormalizedTimeMotion()
	{
		if(_mergedModel != null)
		{
			return _mergedModel.GetAnimationNormalizedTime();
		}
		return 0f;
	}

	//==============
	// ボイスメソッド
	//==============
	/// <summary>
	/// 話す
	/// </summary>
	/// <param name="voice">ボイス.</param>
	/// <param name="layer">レイヤー.</param>
	public void PlayTalk(AudioClip voice, int layer = -1)
	{
		// Any voice held by this controller is stopped first; SoundManager chooses the layer when
		// layer is -1 and returns the layer used.
		StopVoice();

		_voiceClip = voice;
		_voiceSourceLayer = SoundManager.PlayVoice(voice, layer);
		// Lip sync runs on the head with positional audio from the returned source.
		PlayTalk(SoundManager.GetVoiceSource(_voiceSourceLayer), true);
	}

	/// <summary>
	/// ボイスを読み込んで再生する
	/// </summary>
	public YieldInstruction PlayTalk(string assetName)
	{
		return StartCoroutine(_PlayTalk(assetName));
	}

	private System.Collections.IEnumerator _PlayTalk(string assetName)
	{
		AssetLoader vocieLoader = gameObject.AddComponent<AssetLoader>();

		AudioClip voice = null;
		// The callback assigns the clip only on success, so a failed load leaves voice null.
		vocieLoader.LoadMainAsset<AudioClip>(assetName, delegate(bool isSuccess, AudioClip mainAsset)
		{
			if(isSuccess == false)
			{
				return;
			}

			voice = mainAsset;
		});

		yield return new WaitWhile(() => { return vocieLoader.IsLoading; });

		if (voice == null)
		{
			Debug.Log("Voice load faild. voice name: " + assetName);

			Destroy(vocieLoader);
			yield break;
		}

		PlayTalk(voice);

		// The loader is kept for the clip's length; the returned YieldInstruction finishes only
		// then.
		yield return new WaitForSeconds(voice.length);
		Destroy(vocieLoader);
	}

	public void PlayTalk(AudioSource audioSource, bool usePosition = true)
	{
		Character.ChildFaceResourceData head = GetHeadData();
		if(head != null)
		{
			head.PlayTalk(audioSource, usePosition);
		}
	}

	public void PlayTalk()
	{
		Character.ChildFaceResourceData head = GetHeadData();
		if(head != null)
		{
			head.PlayTalk();
		}
	}

	public void StopTalk()
	{
		StopVoice();

		Character.ChildFaceResourceData head = GetHeadData();
		if(head != null)
		{
			head.StopTalk();
		}
	}

    public bool IsTalk()
    {
        if (_voiceSourceLayer == -1)
        {
            return false;
        }
        // A held layer can still report false once the clip ends; LateUpdate clears it on the next
        // frame.
        return SoundManager.IsPlayVoice(_voiceSourceLayer);
    }

	private void StopVoice()
	{
		// Does nothing when no layer is held, so repeated calls are harmless.
		if(_voiceSourceLayer >= 0)
		{
			SoundManager.StopVoice(_voiceSourceLayer);

			_voiceClip = null;
			_voiceSourceLayer = -1;
		}
	}

	public void SetWeightBlend(float blend)
	{
		if (_characterLook != null)
		{
			_characterLook.SetWeightBlend(blend);
		}
	}
	public void SetLookTarget(Transform target)
	{
		if (_characterLook != null)
		{
			_characterLook.SetTarget(target);
		}
	}

	public void SetLookTarget(Transform target, float weight)
	{
		if (_characterLook != null)
		{
			_characterLook.SetTarget(target, weight);
		}
	}


	public void SetLookTarget(Vector3 target)
	{
		if (_characterLook != null)
		{
			_characterLook.SetTarget(target);
		}
	}

	public void SetLookTarget(Vector3 target, float weight)
	{
		if (_characterLook != null)
		{
			_characterLook.SetTarget(target, weight);
		}
	}

	/// <summary>
	/// ターゲットが無いのに追従する possibleならば正面を向かせる
	/// </summary>
	public void ResetLookTarget()
	{
		if (_characterLook != null)
		{
			_characterLook.ResetTarget();
		}
	}

	/// <summary>
	/// LookAtの反映度合
	/// </summary>
	public float LookAtWeight {
		get {
			if (_characterLook != null) {
				return _characterLook.LookAtWeight;
			}
			return 0;
		}
		set {
			if (_characterLook != null) {
				_characterLook.LookAtWeight = value;
			}
		}
	}

	public float GetCameraRange()
	{
		// Value from the last LateUpdate, not measured now.
		return _cameraDistance;
	}

	//===============
	// リソース取得系
	//===============
	/// <summary>
	/// 表情リソースを取得する
	/// </summary>
	public Character.ChildFaceResourceData GetHeadData()
	{
		if(_mergedModel != null)
		{
		    Character.ChildFaceResourceData face = _mergedModel.GetHeadResource();
			if(face != null)
			{
				return face;
			}
		}

		return null;
	}

	/// <summary>
	/// 指定したパーツのリソースを取得する
	/// </summary>
	[System.Obsolete("GetHeadData 等を使用してください")]
	public Character.ChildResourceData GetChildResourceData(Character.ChildResourceType type)
	{
		if(_mergedModel != null)
		{
			Character.ChildResourceData child = _mergedModel.GetChildResource(type);
			if(child != null)
			{
				return child;
			}
		}
		
		return null;
	}

	public void SetBodyIdle(CharacterModelDefine.BodyIdleType type)
	{
		if(_mergedModel != null)
		{
			_mergedModel.SetBodyIdle(type);
		}
	}


	public void SwitchMesh(CharacterPartsMeshType type)
	{
		// The type is stored even without a model and is applied by the next coroutine build.
		if(_meshType != type)
		{
			if(_mergedModel != null)
			{
				_mergedModel.SwitchMesh(type);
			}
			_meshType = type;
		}
	}
	/// <summary>
	/// オーバーライドシェーダーを登録する
	/// </summary>
	public T RegisterOverrideShader<T>() where T : Character.CharacterOverrideShaderBase
	{
		if (_mergedModel != null)
		{
			// Returns null before a model is built.
			return _mergedModel.RegisterOverrideShader<T>(this);
		}
		return null;
	}

	/// <summary>
	/// オーバーライドシェーダーを登録する
	/// </summary>
	public T RegisterOverrideShader<T>(T overrideShader) where T : Character.CharacterOverrideShaderBase
	{
		if (_mergedModel != null)
		{
			return _mergedModel.RegisterOverrideShader<T>(overrideShader, this);
		}
		return null;
	}

	/// <summary>
	/// オーバーライドシェーダーの登録解除
	/// </summary>
	public void UnRegisterOverrideShader()
	{
		if (_mergedModel != null)
		{
			_mergedModel.UnRegisterOverrideShader();
		}
	}

    /// <summary>
    /// モデルコントローラ生成
    /// </summary>
    public static CharacterModelController Create(int characterId)
    {
        // Loads and instantiates the prefab on each call; modelIndex is set here before Start
        // runs.
        GameObject ctrlObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Character/CharacterModelController"));
        CharacterModelController ctrl = ctrlObj.GetComponent<CharacterModelController>();
        ctrl.modelIndex = characterId;
        ctrl.name = "CharacterModelController[" + characterId + "]";
        return ctrl;
    }

    //===========
    // CSwingテスト
    //===========
    public void SetEnableColliders(bool active)
    {
        if (_mergedModel != null)
        {
            _mergedModel.SetEnableColliders(active);
        }
    }

    /// <summary>
    /// コリジョンからボディの種別を取得する
    /// </summary>
    public CharacterModelDefine.BodyType GetBodyType(Collider col)
    {
        if (_mergedModel != null)
        {
            return _mergedModel.GetBodyType(col);
        }
        return CharacterModelDefine.BodyType.NONE;
    }

	public void RotateToCamera() {
		Vector3 rotateVec;
		Vector3 lookVec;
		lookVec = transform.localRotation.eulerAngles;
		// Yaw that faces the camera from this position; Euler y values lie in 0..360.
		rotateVec = Quaternion.LookRotation (_mainCamera.transform.position - transform.position).eulerAngles;

		// Unwraps the target yaw for a shorter turn, e.g. current 350 and target 10: 350 > 210, so
		// the target becomes 370 and the turn is 20 degrees instead of 340.
		if (lookVec.y > rotateVec.y + 200) {
			rotateVec.y += 360;
		} else if (rotateVec.y > lookVec.y + 200) {
			rotateVec.y -= 360;
		}

		// Only yaw changes; pitch and roll keep their current values.
		rotateVec.x = lookVec.x;
		rotateVec.z = lookVec.z;

		var td = DOTween.Sequence ().Append (
			DOTween.To (
				() => transform.localRotation.eulerAngles,
				(v) => transform.localRotation = Quaternion.Euler (v),
				rotateVec,
				0.8f));
		td.Play ();
	}

	public void DestroyShadow()
	{
		DestroyGameObjectByComponent(ref _shadow);
	}

	/// <summary>
	/// JCharaScaleボーンのPosition0,0,0 Rotation 0,0,0にする
	/// </summary>
	public void ResetJCharaScale()
	{
		// Bone looked up by name; no effect when the bone or the model is missing.
		var trans = GetBoneTransformByBoneName (CharacterModelDefine.BONE_CHRSCALE_NAME);
		if (trans != null) {
			trans.localPosition = Vector3.zero;
			trans.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// プロップセット内の指定したプロップリソース以外を無効状態にする
	/// </summary>
	/// <param name="propSetName">プロップセット名</param>
	/// <param name="propNames">プロップリソース名</param>
	public void RemoveOtherPropsInPropSet(string propSetName, List<string> propNames)
	{
		if (_mergedModel == null)
		{
			return;
		}

		List<Character.ChildResourceData> propDatas = _mergedModel.GetChildResources(Character.ChildResourceType.PROP);
		for (int i = 0; i < propDatas.Count; i++)
		{
			Character.ChildPropResourceData propData = propDatas[i] as Character.ChildPropResourceData;
			// Only the first prop set whose name matches is changed; its renderers are turned on
			// before the unlisted props are disabled.
			if (propData != null && propData.name == propSetName)
			{
				propData.SetActiveRenderer(true);
				propData.DisableOthers(propNames);
				break;
			}
		}
	}
}
