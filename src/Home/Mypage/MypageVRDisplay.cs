/*
 * Runs the VR or gyro viewing mode of the home my-page screen. On enable it shows a tutorial
 * popup, places the camera for the center character and switches the model manager to VR. It then
 * creates a script engine, fetches that character's story scripts and preloads their resources,
 * and asks the user to pick VR or gyro mode before fading in and placing icons. Each frame, Update
 * finds what the camera faces (a character or an icon) by dot product and sets focus, and the
 * model manager may start a randomly chosen script through _PlayEngine. Camera icons move the
 * viewpoint between spots, and _displayActive gates Update while fades and teardown run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using ScriptEngine;
using ScriptEngine.Story;
using ScriptEngine.MypageVR;
using Dalnomex.Api;

namespace Home.Mypage
{
  public class MypageVRDisplay : HomeDisplayBase
  {
    /// <summary>
    /// Used only in StartVRMode, as a pause after the countdown before the message window is hidden
    /// and gyro control starts.
    /// </summary>
    private const float FOCUS_CHECK_INTERVAL = 0.1f;

    /// <summary>
    /// Seconds _StandByRemoveProps waits after a script starts before pruning the center
    /// character's props.
    /// </summary>
    private const float REMOVE_PROP_WAIT_TIME = 0.5f;

    /// <summary>
    /// Target distance is clamped to this maximum, so anything beyond 5 units uses the widest
    /// thresholds.
    /// </summary>
    private const float FOCUS_MAX_DISTANCE = 5f;
    /// <summary>
    /// With the maximum this gives diff = (distance - 1) / 4: distance 1 gives 0, 3 gives 0.5 and 5
    /// gives 1. Mathf.Lerp clamps t, so distances under 1 act like 1.
    /// </summary>
    private const float FOCUS_MIN_DISTANCE = 1f;

    /// <summary>
    /// Camera height used in _MoveCameraPosition for every spot that is not the front spot.
    /// </summary>
    private const float BACK_MOITON_CAMERA_LEVEL = 1.32f;

    /// <summary>
    /// Wraps one story list entry. _PlayEngine compares instances by reference to avoid replaying
    /// the previous script.
    /// </summary>
    private class MypageStoryInfo
    {
      private MypageStoryListListResponseData data;
      public MypageStoryInfo(MypageStoryListListResponseData data)
      {
        this.data = data;
      }

      public string[] gadget
      {
        get
        {
          return data.gadget;
        }
      }
      public string content
      {
        get
        {
          return data.content;
        }
      }
    }

    /// <summary>
    /// Pair of cosine thresholds for the camera-forward/target-direction dot. minCos holds the
    /// larger value and is the threshold at diff 0 (near). maxCos is the threshold at diff 1 (far).
    /// </summary>
    public struct FocusAngleDefine
    {
      public float maxCos;
      public float minCos;
      public FocusAngleDefine(float maxCos, float minCos)
      {
        this.maxCos = maxCos;
        this.minCos = minCos;
      }
      /// <summary>
      /// Starting value for cutLine in _VRFocus before a branch picks a definition.
      /// </summary>
      public static FocusAngleDefine zero = new FocusAngleDefine(0f, 0f);
    }

    /// <summary>
    /// Strict character focus: the threshold runs from 0.9996 near to 0.9945 far. For example,
    /// distance 3 gives 0.99705.
    /// </summary>
    private static readonly FocusAngleDefine FOCUS_MOTION_ANGLE = new FocusAngleDefine(0.9945f, 0.9996f);

    /// <summary>
    /// Icon thresholds. Non-camera icons use only maxCos, 0.9945, whatever the distance.
    /// </summary>
    private static readonly FocusAngleDefine FOCUS_ICON_ANGLE = new FocusAngleDefine(0.9945f, 0.9996f);

    /// <summary>
    /// Wider cone for soft focus, tried only when strict focus fails. At distance 3 the threshold
    /// is 0.97455.
    /// </summary>
    private static readonly FocusAngleDefine FOCUS_VOICE_ANGLE = new FocusAngleDefine(0.9511f, 0.9980f);

    /// <summary>
    /// Cone that shows the focus point marker. Its maxCos is also the zero point of the marker's
    /// alpha.
    /// </summary>
    private static readonly FocusAngleDefine FOCUS_POINT_VIEW_ANGLE = new FocusAngleDefine(0.9781f, 0.9996f);

    [SerializeField]
    MypageVRIcon _cameraIconPrefab;

    [SerializeField]
    MypageVRIcon _changeIconPrefab;

    [SerializeField]
    MypageVRIcon _backIconPrefab;

    [SerializeField]
    MypageVREngine _enginePrefab;

    [SerializeField]
    MypageVRCameraSetting _cameraPositionSetting;

    MypageModelManager _modelManager;

    MypageVREngine _engine;

    List<MypageVRIcon> _icons;

    List<MypageStoryInfo> _scriptDatas;

    /// <summary>
    /// Script played last. It is left out of the next random draw when more than one script exists.
    /// </summary>
    MypageStoryInfo _beforScript;

    /// <summary>
    /// Camera height from the center character's camera setting. It is restored when the user
    /// returns to the front spot, and it stays unchanged if _SetupCamera finds no setting.
    /// </summary>
    float _defaultCameraLevel;

    /// <summary>
    /// Set after a script's resources load and cleared by the engine's script-end listener. While
    /// set, no focus point is drawn.
    /// </summary>
    bool _playingScript;
    /// <summary>
    /// Refreshed every Update from the model manager.
    /// </summary>
    bool _playingMotion;

    /// <summary>
    /// False during the tutorial, setup, fades, character change and back-out. Update does nothing
    /// until Setup or the character change sets it true.
    /// </summary>
    bool _displayActive;

    /// <summary>
    /// Registers this display for the MYPAGE_VR state and keeps it hidden until the home manager
    /// enables it.
    /// </summary>
    public override void OnStart()
    {
      RegisterScene(HomeSceneManager.DisplayState.MYPAGE_VR);
      this.SetActive(false);
    }

    /// <summary>
    /// Order matters: the model manager must be fetched before _SetupCamera reads the center id,
    /// and the engine must exist before the zero-length black fade. Setup is started but not
    /// awaited, so enabling returns while setup continues.
    /// </summary>
    protected override IEnumerator OnHomeEnableStartCoroutine()
    {
      _displayActive = false;
      yield return StartCoroutine(_ShowHowtoWindow());
      _modelManager = MonoBehaviourSingleton<MypageModelManager>.Instance;
      _playingScript = false;
      _playingMotion = false;
      _SetupCamera();
      yield return StartCoroutine(_modelManager.SetVR());
      _engine = Instantiate(_enginePrefab);
      yield return _engine.Effect.FadeOut(EffectManager.FadeTarget.Main, Color.black, 0f);
      StartCoroutine(Setup());
    }

    protected override IEnumerator OnHomeDisableStartCoroutine()
    {
      _displayActive = false;
      yield break;
    }

    /// <summary>
    /// Undoes the enable work. It leaves VR mode, drops colliders, clears and destroys the engine,
    /// and restores voice spatializer settings different from the ones Setup applies.
    /// </summary>
    protected override void OnHomeDisableComplete()
    {
      _modelManager.isVR = false;
      _modelManager.DestroyAllVRColliders();
      _engine.Clear();
      Destroy(_engine.gameObject);
      _modelManager.ResetVR();
      _modelManager.ResetCharacterModels();
      TalsaRa.SoundManager.SetVoiceSpatializer(false, 0, 1, 500, -1);
    }

    /// <summary>
    /// Returns silently when there is no center character or no camera setting for it. In that case
    /// the base position and _defaultCameraLevel keep their previous values.
    /// </summary>
    void _SetupCamera()
    {
      string centerId = _modelManager.GetCenterCharacterId();
      if (centerId == null)
      {
        return;
      }
      CameraSettingData setting = _cameraPositionSetting.GetCameraSettingById(centerId);
      if (setting == null)
      {
        return;
      }
      GameCameraController.Instance.basePosition = setting.Position;
      _defaultCameraLevel = setting.Position.y;
    }

    /// <summary>
    /// Preloads resources, shows a warning on blacklisted gyro devices and waits for mode
    /// selection. Only then does it show the stage, prune props, fade in, apply volumes and place
    /// icons, before enabling per-frame work.
    /// </summary>
    IEnumerator Setup()
    {
      string centerCharacterId = _modelManager.GetCenterCharacterId();
      if (centerCharacterId != null)
      {
        yield return StartCoroutine(_CreateVREngineResourceCaches(centerCharacterId));
      }
      if (GyroManager.IsBlackListDevice == true)
      {
        yield return StartCoroutine(_ShowVrWarning());
      }
      yield return SelectPlayMode();
      manager.ui.background.Set3DStageActive(true);
      _RemoveOtherProps(_modelManager.GetCenterCharacterModel(), _modelManager.GetCenterCharacterGadgets());
      yield return _engine.Effect.FadeIn(EffectManager.FadeTarget.Main, Color.black, 0.5f);
      _SetUserData();
      _SetupIcons();
      TalsaRa.SoundManager.SetVoiceSpatializer(false, 1, 2, 50, -1);
      _displayActive = true;
    }

    /// <summary>
    /// Requires both that the manager's state is MYPAGE_VR and that setup has finished.
    /// </summary>
    public void Update()
    {
      if (IsDisplayActive() == false || _displayActive == false)
      {
        return;
      }
      _VRFocus();
      // キャラクターモデル
      _modelManager.VRUpdate((param, dalnomexModelIndex, _PlayVRIdleMotion) =>
      {
        StartCoroutine(_PlayEngine(param, dalnomexModelIndex, _PlayVRIdleMotion));
      });
      _playingMotion = _modelManager.IsPlayingMotionAnyone();
      // アイコン
      _UpdateIcons();
    }

    /// <summary>
    /// While a script plays, all character and icon focus is cleared. Otherwise the nearer-facing
    /// target wins, and a character wins a tie with an icon.
    /// </summary>
    void _VRFocus()
    {
      if (_engine.IsPlaying == true)
      {
        _modelManager.CharacterFocus(-1);
        _modelManager.CharacterSoftFocus(-1);
        _FocusIcon(-1);
        return;
      }
      FocusObject characterTarget = _modelManager.GetNearestCharacterModel();
      FocusObject iconTarget = _GetNearestIcon();
      FocusObject currentTarget = null;
      if (characterTarget != null && iconTarget != null)
      {
        if (characterTarget.dot >= iconTarget.dot)
        {
          currentTarget = characterTarget;
        }
        else
        {
          currentTarget = iconTarget;
        }
      }
      else if (characterTarget != null)
      {
        currentTarget = characterTarget;
      }
      else if (iconTarget != null)
      {
        currentTarget = iconTarget;
      }
      if (currentTarget != null)
      {
        Vector3 cameraForward = GameCameraController.Instance.GetActiveCameraTransform().forward;
        Vector3 cameraPosition = GameCameraController.Instance.basePosition;
        // Measured from the base position rather than the live camera transform, so a head offset
        // does not change the distance.
        float distance = Vector3.Distance(cameraPosition, currentTarget.position);
        distance = Mathf.Min(distance, FOCUS_MAX_DISTANCE);
        float diff = (distance - FOCUS_MIN_DISTANCE) / (FOCUS_MAX_DISTANCE - FOCUS_MIN_DISTANCE);
        FocusAngleDefine cutLine = FocusAngleDefine.zero;
        float focusDot;
        if (currentTarget.chara != null)
        {
          cutLine = FOCUS_MOTION_ANGLE;
          focusDot = Mathf.Lerp(cutLine.minCos, cutLine.maxCos, diff);
          _FocusIcon(-1);
          int charaFocusId = -1;
          int charaSoftFocusId = -1;
          // Strict focus is tried first. Soft focus is only checked when it fails, so at most one
          // of the two ids is set.
          if (currentTarget.dot >= focusDot)
          {
            charaFocusId = currentTarget.chara.modelIndex;
          }
          else
          {
            MypageVRDisplay.FocusAngleDefine voiceCutLine = MypageVRDisplay.FOCUS_VOICE_ANGLE;
            focusDot = Mathf.Lerp(voiceCutLine.minCos, MypageVRDisplay.FOCUS_VOICE_ANGLE.maxCos, diff);
            if (currentTarget.dot >= focusDot)
            {
              charaSoftFocusId = currentTarget.chara.modelIndex;
            }
          }
          _modelManager.CharacterFocus(charaFocusId);
          _modelManager.CharacterSoftFocus(charaSoftFocusId);
        }
        if (currentTarget.icon != null)
        {
          cutLine = FOCUS_ICON_ANGLE;
          _modelManager.CharacterFocus(-1);
          _modelManager.CharacterSoftFocus(-1);
          // Camera icons use the distance-scaled threshold. Other icons need dot ≥ 0.9945 at any
          // distance.
          if (currentTarget.icon.type == MypageVRIcon.IconType.CAMERA)
          {
            focusDot = Mathf.Lerp(cutLine.minCos, cutLine.maxCos, diff);
            if (currentTarget.dot >= focusDot)
            {
              _FocusIcon(currentTarget.icon.index);
            }
            else
            {
              _FocusIcon(-1);
            }
          }
          else
          {
            if (currentTarget.dot >= cutLine.maxCos)
            {
              _FocusIcon(currentTarget.icon.index);
            }
            else
            {
              _FocusIcon(-1);
            }
          }
        }
        if (_playingScript == false && _playingMotion == false)
        {
          bool activeFocusPoint = false;
          MypageVRDisplay.FocusAngleDefine viewCutLine = MypageVRDisplay.FOCUS_POINT_VIEW_ANGLE;
          float pointFocusDot = Mathf.Lerp(viewCutLine.minCos, MypageVRDisplay.FOCUS_POINT_VIEW_ANGLE.maxCos, diff);
          if (currentTarget.dot >= pointFocusDot)
          {
            activeFocusPoint = true;
            // The marker sits along the camera's forward direction at the target's distance.
            _engine.MypageVRUI.FocusPoint.transform.localPosition = cameraPosition + cameraForward * distance;
            if (_engine.MypageVRUI.FocusPoint.gameObject.activeSelf == false)
            {
              // Scale is set only when the marker is about to appear, so it keeps that scale while
              // it stays visible. At distance 5 the rate is 1.
              _engine.MypageVRUI.FocusPoint.SetScaleRate(distance / 5);
            }
            // cutLine.maxCos is 0.9945 on both paths, so alpha is 0 at dot 0.9996 and 1 at dot
            // 0.9945. For example, dot 0.997 gives about 0.51, so the marker grows stronger as the
            // gaze moves off dead center.
            float focusPointAlpha = (currentTarget.dot - MypageVRDisplay.FOCUS_POINT_VIEW_ANGLE.maxCos) / (cutLine.maxCos - MypageVRDisplay.FOCUS_POINT_VIEW_ANGLE.maxCos);
            _engine.MypageVRUI.FocusPoint.SetAlpha(focusPointAlpha);
          }
          _engine.MypageVRUI.FocusPoint.gameObject.SetActive(activeFocusPoint);
        }
        else
        {
          _engine.MypageVRUI.FocusPoint.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// nearDot starts at 0 and the comparison is strict. Icons at or beyond 90 degrees are never
    /// returned, and among equal dots the earliest icon wins. Null or inactive icons are skipped.
    /// </summary>
    FocusObject _GetNearestIcon()
    {
      if (_icons == null)
      {
        return null;
      }
      Vector3 cameraForward = GameCameraController.Instance.GetActiveCameraTransform().forward;
      Vector3 cameraPosition = GameCameraController.Instance.basePosition;
      float nearDot = 0.0f;
      Vector3 nearPosition = Vector3.zero;
      MypageVRIcon nearIcon = null;
      for (int i = 0; i < _icons.Count; i++)
      {
        MypageVRIcon icon = _icons[i];
        if (icon == null || icon.gameObject.activeSelf == false)
        {
          continue;
        }
        Vector3 vectorDirection = (icon.GetPosition() - cameraPosition).normalized;
        float dot = Vector3.Dot(cameraForward, vectorDirection);
        if (dot > nearDot)
        {
          nearDot = dot;
          nearIcon = icon;
          nearPosition = icon.GetPosition();
        }
      }
      return nearIcon != null ? new FocusObject(nearIcon, nearDot, nearPosition) : null;
    }

    /// <summary>
    /// Does nothing when no scripts were fetched or a script is already playing. It works on a
    /// copy, so removing the previous script never changes _scriptDatas.
    /// </summary>
    IEnumerator _PlayEngine(CharacterModelParam param, int dalnomexModelIndex, System.Action<CharacterModelParam> onMotionEnd)
    {
      if (_scriptDatas == null || _engine.IsPlaying == true)
      {
        yield break;
      }
      List<MypageStoryInfo> scripts = new List<MypageStoryInfo>(_scriptDatas);
      // The previous script is dropped only when there are at least two. A single script can
      // therefore repeat. For example, with 3 scripts the draw is among the other 2.
      if (scripts.Count > 1)
      {
        if (_beforScript != null)
        {
          for (int i = 0; i < scripts.Count; i++)
          {
            if (scripts[i] == _beforScript)
            {
              scripts.RemoveAt(i);
              break;
            }
          }
        }
      }
      if (scripts.Count == 0)
      {
        yield break;
      }
      int r = Random.Range(0, scripts.Count);
      MypageStoryInfo script = scripts[r];
      // If the chosen entry has no content, the call ends before _beforScript is updated.
      if (script == null || string.IsNullOrEmpty(script.content) == true)
      {
        yield break;
      }
      // Started before the script loads, so the 0.5 second wait runs alongside resource loading.
      StartCoroutine(_StandByRemoveProps(script.gadget));
      _engine.Clear();
      _engine.LoadScript(script.content);
      _engine.Sound.SetVoiceSpatializer(false, 1, 2, 50);
      // Exposes the character's model index to the script under its character id, and the dalnomex
      // model index under a fixed variable name.
      _engine.Expression.SetVariable(param.chara.characterId, param.modelIndex);
      _engine.Expression.SetVariable("mel", dalnomexModelIndex);
      if (GameCameraController.Instance.GetVRMode() == GameCameraController.VRMode.FULL)
      {
        _engine.MypageVRUI.MessageWindow.SetVisible(false);
      }
      else
      {
        _engine.MypageVRUI.GyroModeHeader.SetActive(true);
      }
      // All icons are hidden during playback. The script-end listener brings back most of them.
      for (int i = 0; i < _icons.Count; i++)
      {
        _icons[i].gameObject.SetActive(false);
      }
      _SetChangeButtonActive(false);
      ResourceManager resourceManager = _engine.Resource;
      List<ResourceFile> resources = resourceManager.ResourceList;
      List<YieldInstruction> coroutines = new List<YieldInstruction>();
      for (int i = 0; i < resources.Count; i++)
      {
        ResourceFile resource = resources[i];
        if (resource.DownloadOnly == false)
        {
          coroutines.Add(resourceManager.Load(resource));
        }
      }
      // All loads are started first and then awaited in order, so they overlap.
      for (int i = 0; i < coroutines.Count; i++)
      {
        yield return coroutines[i];
      }
      _playingScript = true;
      _engine.Play();
      // The dalnomex model is shown only when the loaded script has an actor with its index.
      for (int i = 0; i < _engine.MypageVRActor.ActorList.Count; i++)
      {
        if (_engine.MypageVRActor.ActorList[i].Index == dalnomexModelIndex)
        {
          _modelManager.SetDalnomexModelActive(true);
          break;
        }
      }
      // Restoration happens only when onMotionEnd is non-null. The back icon and the front camera
      // icon stay hidden, since the user is at the front spot while a script plays.
      _engine.OnScriptEnd.AddListener(() =>
      {
        if (onMotionEnd != null)
        {
          onMotionEnd(param);
          for (int i = 0; i < _icons.Count; i++)
          {
            MypageVRIcon icon = _icons[i];
            if (icon.type != MypageVRIcon.IconType.BACK && icon.placeType != GameEnum.MypagePlaceType.CAMERA_FRONT)
            {
              icon.gameObject.SetActive(true);
            }
          }
          _modelManager.SetDalnomexModelActive(false);
          if (_engine.Camera.SelectedVRMode == GameCameraController.VRMode.FULL)
          {
            _engine.MypageVRUI.ChangeIcon.gameObject.SetActive(true);
          }
          _SetChangeIconActive(true);
          _SetChangeButtonActive(true);
          _playingScript = false;
        }
      });
      _beforScript = script;
    }

    /// <summary>
    /// In full VR the VR header's change button is toggled. In any other selected mode, the gyro
    /// header's button is toggled.
    /// </summary>
    void _SetChangeButtonActive(bool active)
    {
      if (_engine.Camera.SelectedVRMode == GameCameraController.VRMode.FULL)
      {
        _engine.MypageVRUI.VRModeCharacterChangeButton.SetActive(active);
      }
      else
      {
        _engine.MypageVRUI.GyroModeCharacterChangeButton.SetActive(active);
      }
    }

    /// <summary>
    /// キャラクターから切り替えアイコンのActive変更
    /// </summary>
    /// <param name="active"></param>
    void _SetChangeIconActive(bool active)
    {
      // Only the first CHANGE icon in the list is affected.
      for (int i = 0; i < _icons.Count; i++)
      {
        MypageVRIcon icon = _icons[i];
        if (icon.type == MypageVRIcon.IconType.CHANGE)
        {
          icon.gameObject.SetActive(active);
          break;
        }
      }
    }

    /// <summary>
    /// Shows or hides the back icon without moving it.
    /// </summary>
    void _SetBackIconActive(bool active)
    {
      _SetBackIconActive(active, false, Vector3.zero);
    }

    /// <summary>
    /// Shows or hides the back icon and also places it on the ground at the given position.
    /// </summary>
    void _SetBackIconActive(bool active, Vector3 position)
    {
      _SetBackIconActive(active, true, position);
    }

    /// <summary>
    /// 戻るアイコンのActive変更
    /// </summary>
    /// <param name="active"></param>
    void _SetBackIconActive(bool active, bool setPosition, Vector3 position)
    {
      // Stops at the first BACK icon. The position is applied only when setPosition is true.
      for (int i = 0; i < _icons.Count; i++)
      {
        MypageVRIcon icon = _icons[i];
        if (icon.type == MypageVRIcon.IconType.BACK)
        {
          icon.gameObject.SetActive(active);
          if (setPosition == true)
          {
            icon.SetGroundPosition(position);
          }
          break;
        }
      }
    }

    /// <summary>
    /// 小道具削除
    /// </summary>
    /// <param name="props"></param>
    /// <returns></returns>
    IEnumerator _StandByRemoveProps(string[] props)
    {
      // With no listed gadgets, nothing is pruned.
      if (props == null || props.Length == 0)
      {
        yield break;
      }
      yield return new WaitForSeconds(REMOVE_PROP_WAIT_TIME);
      // 再生時にはまだ先にガジェットがセットされている状態なので少し待ち対象以外の小道具はこちらで削除を行う
      CharacterModelController chara = _modelManager.GetCenterCharacterModel();
      _RemoveOtherProps(chara, new List<string>(props));
    }

    /// <summary>
    /// Keeps only the named gadgets within the character's my-page VR prop set. A null list skips
    /// removal entirely, while an empty list is passed through.
    /// </summary>
    void _RemoveOtherProps(CharacterModelController chara, List<string> gadgetNames)
    {
      if (chara == null || gadgetNames == null)
      {
        return;
      }
      chara.RemoveOtherPropsInPropSet(DalnomexResourceDefine.PropModel.GetMypageVRPropName(chara.characterData.id), gadgetNames);
    }

    /// <summary>
    /// アイコンの注視
    /// </summary>
    /// <param name="iconIndex"></param>
    void _FocusIcon(int iconIndex)
    {
      // Exactly one icon whose index matches is marked focused. Passing -1 clears every icon,
      // because assigned indices start at 0.
      if (_icons != null)
      {
        for (int i = 0; i < _icons.Count; i++)
        {
          MypageVRIcon icon = _icons[i];
          if (iconIndex == icon.index)
          {
            icon.isFocused = true;
          }
          else
          {
            icon.isFocused = false;
          }
        }
      }
    }

    /// <summary>
    /// focusTime grows by frame time only while an icon stays focused.
    /// </summary>
    void _UpdateIcons()
    {
      if (_icons != null)
      {
        for (int i = 0; i < _icons.Count; i++)
        {
          MypageVRIcon icon = _icons[i];
          if (icon.isFocused == true)
          {
            icon.focusTime += Time.deltaTime;
          }
        }
      }
    }

    void _SetUserData()
    {
      LocalSettingData localSetting = DalnomexDataManager.GetLocalSetting();
      _engine.Sound.MasterBGMVolume = localSetting.bgmVolume;
      _engine.Sound.MasterSEVolume = localSetting.seVolume;
      _engine.Sound.MasterVoiceVolume = localSetting.voiceVolume;
    }

    /// <summary>
    /// Destroys the previous icons before rebuilding. The camera-icon coroutine runs up to its
    /// first yield and then resumes next frame, so the change and home icons are added to the list
    /// first.
    /// </summary>
    void _SetupIcons()
    {
      if (_icons == null)
      {
        _icons = new List<MypageVRIcon>();
      }
      else
      {
        for (int i = 0; i < _icons.Count; i++)
        {
          MypageVRIcon icon = _icons[i];
          Destroy(icon.gameObject);
        }
        _icons.Clear();
      }
      StartCoroutine(_StandBySetCameraIcon());
      _SetChangeIcon();
      _SetHomeIcon();
      _SetBackIconActive(false);
    }

    /// <summary>
    /// Icons live on a canvas whose local y takes the world z, with local z set to 0. The front
    /// icon starts hidden because the camera is already at the front spot.
    /// </summary>
    IEnumerator _StandBySetCameraIcon()
    {
      yield return 0;
      // モデル生成されるまで待つ
      yield return _modelManager.WaitModelCreate();
      // 正面
      MypageVRIcon icon = Instantiate(_cameraIconPrefab);
      icon.transform.SetParent(_engine.MypageVRUI.VRIconCanvas.transform, false);
      icon.placeType = GameEnum.MypagePlaceType.CAMERA_FRONT;
      icon.index = 0;
      Vector3 position = GameCameraController.Instance.basePosition;
      position.y = position.z;
      position.z = 0f;
      icon.transform.localPosition = position;
      icon.gameObject.SetActive(false);
      // アイコン行動設定
      icon.onAction = (MypageVRIcon target) =>
      {
        _MoveCameraPosition(target);
      };
      _icons.Add(icon);
      // キャラクター
      List<CharacterModelParam> charaModels = _modelManager.GetBackCharacterModelParams();
      for (int i = 0; i < charaModels.Count; i++)
      {
        CharacterModelParam param = charaModels[i];
        CharacterModelController chara = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(param.modelIndex);
        icon = Instantiate(_cameraIconPrefab);
        icon.transform.SetParent(_engine.MypageVRUI.VRIconCanvas.transform, false);
        icon.placeType = param.placeType;
        icon.index = _icons.Count;
        position = GameCameraController.Instance.basePosition;
        // The icon is placed halfway between the camera and the character on x and z. For example,
        // camera x 0 and character x 2 give icon x 1.
        position.x += (chara.GetPosition().x - position.x) / 2;
        position.z += (chara.GetPosition().z - position.z) / 2;
        position.y = position.z;
        position.z = 0f;
        icon.transform.localPosition = position;
        // アイコン行動設定
        icon.onAction = (MypageVRIcon target) =>
        {
          _MoveCameraPosition(target);
        };
        _icons.Add(icon);
      }
    }

    /// <summary>
    /// キャラクター変更ボタン設置
    /// </summary>
    void _SetChangeIcon()
    {
      MypageVRIcon icon = Instantiate(_changeIconPrefab);
      icon.transform.SetParent(_engine.MypageVRUI.VRIconCanvas.transform, false);
      // Fixed index 10 keeps the change icon apart from camera icons, whose indices start at 0.
      icon.index = 10;
      Vector3 position = GameCameraController.Instance.basePosition;
      position.y = position.z;
      position.z = 0f;
      icon.transform.localPosition = position;
      // アイコン行動設定
      icon.onAction = (MypageVRIcon target) =>
      {
        StartCoroutine(_OnCharacterChangeButton());
      };
      _icons.Add(icon);
    }

    void _SetHomeIcon()
    {
      MypageVRIcon icon = Instantiate(_backIconPrefab);
      icon.transform.SetParent(_engine.MypageVRUI.VRIconCanvas.transform, false);
      // Fixed index 11. The icon is given a position only when _MoveCameraPosition shows it at a
      // spot.
      icon.index = 11;
      // アイコン行動設定
      icon.onAction = (MypageVRIcon target) =>
      {
        // Goes back to the front spot, then hides this icon.
        _MoveCameraPosition(_GetHomePositionCameraIcon());
        _SetBackIconActive(false);
      };
      _icons.Add(icon);
    }

    /// <summary>
    /// Waits for the preparation window, switches to full VR, then shows a countdown with the main
    /// cover cleared. After that it wires the header buttons and starts gyro control from a reset
    /// orientation.
    /// </summary>
    IEnumerator StartVRMode()
    {
      _engine.MypageVRUI.VRPreparationWindow.Open();
      yield return _engine.MypageVRUI.VRPreparationWindow.WaitForComplete();
      yield return GameCameraController.Instance.SetVRMode(GameCameraController.VRMode.FULL);
      _engine.MypageVRUI.VRPreparationWindow.Close();
      _engine.MypageVRUI.MainCover.Alpha = 0f;
      _engine.MypageVRUI.VRCanvas.SetActive(true);
      _engine.MypageVRUI.VRCountDownWindow.Open();
      yield return _engine.MypageVRUI.VRCountDownWindow.WaitForComplete();
      _engine.MypageVRUI.MainCover.Alpha = 1f;
      _engine.MypageVRUI.VRCanvas.SetActive(false);
      _engine.MypageVRUI.VRCountDownWindow.Close();
      _engine.MypageVRUI.VRModeHeader.SetActive(true);
      _engine.MypageVRUI.VRModeHeader.Hide();
      // A touch on the screen brings back the hidden VR header.
      _engine.MypageVRUI.TouchScreen.TouchStart(_engine.MypageVRUI.VRModeHeader.Show);
      _engine.MypageVRUI.VRModeBackButton.AddListener(() =>
      {
        StartCoroutine(_OnBackButton());
      });
      _engine.MypageVRUI.VRModeCharacterChangeButton.AddListener(() =>
      {
        StartCoroutine(_OnCharacterChangeButton());
      });
      yield return new WaitForSeconds(FOCUS_CHECK_INTERVAL);
      _engine.MypageVRUI.MessageWindow.SetVisible(false);
      _engine.Camera.ChangeGyroControl(true);
      GameCameraController.Instance.ResetInitialRotation();
    }

    /// <summary>
    /// Blocks Update, fades to black and destroys the icons, then switches to the my-page state.
    /// The rest of the cleanup runs in OnHomeDisableComplete.
    /// </summary>
    IEnumerator _OnBackButton()
    {
      _engine.MypageVRUI.GyroModeHeader.SetActive(false);
      _displayActive = false;
      yield return _engine.Effect.FadeOut(EffectManager.FadeTarget.Main, Color.black, 0.5f);
      if (_icons != null)
      {
        for (int i = 0; i < _icons.Count; i++)
        {
          MypageVRIcon cameraIcon = _icons[i];
          Destroy(cameraIcon.gameObject);
        }
        _icons.Clear();
      }
      SetAutoLevelLight(false);
      GameCameraController.Instance.SetVRMode(GameCameraController.VRMode.NONE);
      manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
    }

    /// <summary>
    /// Fades only the UI layer. It swaps the center character, then rebuilds the camera, icons,
    /// props and script cache in that order, so _scriptDatas matches the new character before
    /// interaction resumes.
    /// </summary>
    IEnumerator _OnCharacterChangeButton()
    {
      _displayActive = false;
      yield return _engine.Effect.FadeOut(EffectManager.FadeTarget.UI, Color.black, 0.5f);
      _engine.Clear();
      _engine.MypageVRUI.MessageWindow.Clear();
      yield return StartCoroutine(_modelManager.ChangeCenterCharacterVR());
      _SetupCamera();
      _SetupIcons();
      _RemoveOtherProps(_modelManager.GetCenterCharacterModel(), _modelManager.GetCenterCharacterGadgets());
      yield return StartCoroutine(_CreateVREngineResourceCaches(_modelManager.GetCenterCharacterId()));
      yield return _engine.Effect.FadeIn(EffectManager.FadeTarget.UI, Color.black, 0.5f);
      _displayActive = true;
    }

    /// <summary>
    /// Taps toggle the header and message window only while gyro control is on.
    /// </summary>
    IEnumerator StartGyroMode()
    {
      yield return GameCameraController.Instance.SetVRMode(GameCameraController.VRMode.SIMPLE);
      _engine.MypageVRUI.GyroModeHeader.SetActive(true);
      _engine.MypageVRUI.TouchScreen.TouchStart(() =>
      {
        if (_engine.Camera.IsGyroControl == true)
        {
          _engine.MypageVRUI.GyroModeHeader.SetVisible(!_engine.MypageVRUI.GyroModeHeader.IsVisible);
          _engine.MypageVRUI.MessageWindow.SetVisible(!_engine.MypageVRUI.MessageWindow.IsVisible);
        }
      });
      _engine.Camera.ChangeGyroControl(true);
      GameCameraController.Instance.ResetInitialRotation();
      _engine.MypageVRUI.GyroModeBackButton.AddListener(() =>
      {
        StartCoroutine(_OnBackButton());
      });
      _engine.MypageVRUI.GyroModeCharacterChangeButton.AddListener(() =>
      {
        StartCoroutine(_OnCharacterChangeButton());
      });
    }

    /// <summary>
    /// Records the chosen mode on the engine camera before starting it. _SetChangeButtonActive and
    /// the script-end listener read it later.
    /// </summary>
    IEnumerator SelectPlayMode()
    {
      _engine.MypageVRUI.PlayModeSettingWindow.Open();
      yield return _engine.MypageVRUI.PlayModeSettingWindow.WaitForComplete();
      _engine.MypageVRUI.PlayModeSettingWindow.Close();
      if (_engine.MypageVRUI.PlayModeSettingWindow.IsVRMode == true)
      {
        // エディションはVR
        _engine.Camera.SelectedVRMode = GameCameraController.VRMode.FULL;
        yield return StartVRMode();
      }
      else
      {
        // ジャイロ
        _engine.Camera.SelectedVRMode = GameCameraController.VRMode.SIMPLE;
        yield return StartGyroMode();
      }
    }

    /// <summary>
    /// Removes AssetLoader components left from an earlier call and starts one loader per bundle
    /// name. After all loaders finish, it loads the engine resources that are not download-only,
    /// taken from whatever list remains after _GetVRResourceNames loaded each script in turn.
    /// </summary>
    IEnumerator _CreateVREngineResourceCaches(string characterId)
    {
      if (characterId == null)
      {
        yield break;
      }
      CleanLoader();
      List<AssetLoader> loaders = new List<AssetLoader>();

      List<string> vrResourceNames = null;
      yield return StartCoroutine(_GetVRResourceNames(characterId, (resourceNames) =>
      {
        vrResourceNames = resourceNames;
      }));
      if (vrResourceNames != null)
      {
        for (int i = 0; i < vrResourceNames.Count; i++)
        {
          string name = vrResourceNames[i];
          AssetLoader loader = gameObject.AddComponent<AssetLoader>();
          loader.Load(name, null);
          loaders.Add(loader);
        }
      }
      foreach (AssetLoader loader in loaders)
      {
        yield return new WaitWhile(() => loader.IsLoading);
      }
      ResourceManager resourceManager = _engine.Resource;
      List<ResourceFile> resources = resourceManager.ResourceList;
      List<YieldInstruction> coroutines = new List<YieldInstruction>();
      for (int i = 0; i < resources.Count; i++)
      {
        ResourceFile resource = resources[i];
        if (resource.DownloadOnly == false)
        {
          coroutines.Add(resourceManager.Load(resource));
        }
      }
      for (int i = 0; i < coroutines.Count; i++)
      {
        yield return coroutines[i];
      }
    }

    void CleanLoader()
    {
      AssetLoader[] loaders = GetComponents<AssetLoader>();
      if (loaders != null)
      {
        for (int i = 0; i < loaders.Length; i++)
        {
          Destroy(loaders[i]);
        }
      }
    }

    /// <summary>
    /// Replaces _scriptDatas with the API result. Each script is loaded into a cleared engine only
    /// to read its resource list, and the HashSet keeps each bundle name once across scripts. A
    /// null or empty id reports null.
    /// </summary>
    IEnumerator _GetVRResourceNames(string characterId, System.Action<List<string>> callback)
    {
      if (string.IsNullOrEmpty(characterId) == true)
      {
        callback(null);
        yield break;
      }
      // ストーリーAPIでスクリプトを一括取得
      _scriptDatas = new List<MypageStoryInfo>();
      yield return new Network.MypageStoryListConnection(characterId, (MypageStoryListResponseDto storyDto) =>
      {
        if (storyDto.list != null)
        {
          for (int i = 0; i < storyDto.list.Length; i++)
          {
            _scriptDatas.Add(new MypageStoryInfo(storyDto.list[i]));
          }
        }
        return true;
      });
      // 再生対象となるスクリプトに必要なリソースすべてのキャッシュ作成
      ResourceManager resourceManager = _engine.Resource;
      HashSet<string> resources = new HashSet<string>();
      for (int i = 0; i < _scriptDatas.Count; i++)
      {
        _engine.Clear();
        MypageStoryInfo _script = _scriptDatas[i];
        if (_script == null || string.IsNullOrEmpty(_script.content) == true)
        {
          continue;
        }
        _engine.LoadScript(_script.content);
        for (int j = 0; j < resourceManager.ResourceList.Count; j++)
        {
          resources.Add(resourceManager.ResourceList[j].AssetBundleName);
        }
      }
      callback(new List<string>(resources));
    }

    /// <summary>
    /// Waits until the tutorial popup's close callback runs.
    /// </summary>
    IEnumerator _ShowHowtoWindow()
    {
      bool showing = true;
      manager.popupTutorialController.Show(PopupTutorialType.MYPAGE_VR, () =>
      {
        showing = false;
      });
      yield return new WaitWhile(() => showing);
    }

    /// <summary>
    /// Uses the icon's world x and z, and replaces y with the default height for the front spot or
    /// 1.32 for back spots.
    /// </summary>
    void _MoveCameraPosition(MypageVRIcon cameraIcon)
    {
      Vector3 position = cameraIcon.transform.position;
      if (cameraIcon.placeType == GameEnum.MypagePlaceType.CAMERA_FRONT)
      {
        position.y = _defaultCameraLevel;
      }
      else
      {
        position.y = BACK_MOITON_CAMERA_LEVEL;
      }
      GameCameraController.Instance.basePosition = position;
      // Returning to the front shows every other camera icon and every character model, and
      // restores the front spot's props and buttons.
      if (cameraIcon.placeType == GameEnum.MypagePlaceType.CAMERA_FRONT)
      {
        // スポットに戻る
        foreach (MypageVRIcon icon in _icons)
        {
          if (icon.type == MypageVRIcon.IconType.CAMERA)
          {
            if (icon != cameraIcon)
            {
              icon.gameObject.SetActive(true);
            }
            _modelManager.SetCharacterModelActive(icon.placeType, true);
          }
        }
        // 各スポットでリスト指定されていた小道具を削除
        _RemoveOtherProps(_modelManager.GetCenterCharacterModel(), _modelManager.GetCenterCharacterGadgets());
        _SetChangeIconActive(true);
        _SetBackIconActive(false);
        _SetChangeButtonActive(true);
      }
      else
      {
        // 移動したスポットへ
        foreach (MypageVRIcon icon in _icons)
        {
          if (icon.type == MypageVRIcon.IconType.CAMERA)
          {
            if (icon.placeType == GameEnum.MypagePlaceType.CAMERA_FRONT)
            {
              icon.gameObject.SetActive(true);
            }
            else
            {
              icon.gameObject.SetActive(false);
            }
            // At a back spot only that spot's character stays visible. The front camera icon is
            // shown as the way back.
            if (icon != cameraIcon)
            {
              _modelManager.SetCharacterModelActive(icon.placeType, false);
            }
          }
        }
        _SetBackIconActive(true, cameraIcon.transform.localPosition);
        _modelManager.SetCharacterModelActive(cameraIcon.placeType, true);
        _SetChangeIconActive(false);
        _SetChangeButtonActive(false);
        _engine.MypageVRUI.BackIcon.gameObject.SetActive(true);
      }
      // The icon for the spot now occupied is always hidden.
      cameraIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns null when no front camera icon is in the list, for example before the camera-icon
    /// coroutine has added it.
    /// </summary>
    MypageVRIcon _GetHomePositionCameraIcon()
    {
      for (int i = 0; i < _icons.Count; i++)
      {
        MypageVRIcon icon = _icons[i];
        if (icon.type == MypageVRIcon.IconType.CAMERA && icon.placeType == GameEnum.MypagePlaceType.CAMERA_FRONT)
        {
          return icon;
        }
      }
      return null;
    }

    public bool IsDisplayActive()
    {
      return (manager.currentState == HomeSceneManager.DisplayState.MYPAGE_VR);
    }

    /// <summary>
    /// Waits until the warning window object has been destroyed, which Unity's null comparison
    /// reports as null.
    /// </summary>
    IEnumerator _ShowVrWarning()
    {
      DalnomexCommonWindowBase w = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
      w.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
          .SetTitle(Localize.Get("tutorial.window.vr.warning.title"))
          .SetMessage(Localize.Get("tutorial.window.vr.warning.message"))
          .Open();
      yield return new WaitUntil(() => w == null);
    }
  }
}
