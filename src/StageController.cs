/*
 * Loads one stage prefab from an asset bundle, owns its instance and exposes controls over it.
 * LoadStage splits a trailing _d, _e or _n from the name into a light map type. When the name has
 * such a suffix and maps to the bundle already loaded, it keeps the current instance and only
 * reapplies the light map. Otherwise it destroys the instance and asks an AssetLoader for the
 * bundle. OnLoadComplete instantiates the prefab, collects its materials and its _opt renderers,
 * applies the light map and sets up animation before calling the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using TalsaRa;
using TalsaRa.StringExtension;

/// <summary>
/// SSで使用するマップを管理します
/// </summary>
public class StageController : TalsaRa.MonoBehaviourExtend
{
  /// <summary>
  /// Callback for the load in progress; each LoadStage call replaces it, so only the latest caller
  /// is notified.
  /// </summary>
  private Action<bool> _onLoadComplete = null;
  private GameObject _stage;
  private string _fullAssetName;
  private LightMapModelController _lightMap = null;
  /// <summary>
  /// Null means the requested name had no suffix, which makes UpdateLightMap apply the default
  /// type.
  /// </summary>
  private LightMapType? _lightMapType = null;
  /// <summary>
  /// Every material of every renderer in the stage, used by SetStencilType; null before the first
  /// successful load and while a reload is pending.
  /// </summary>
  private List<Material> _materials = null;
  /// <summary>
  /// Renderers whose names end in _opt, switched together by SetOptionEnable.
  /// </summary>
  private List<Renderer> _optionRenderers = null;
  private AssetLoader _loader = null;
  [SerializeField]
  private RuntimeAnimatorController simpleAnimatorController = null;
  private StageAnimationController _animationController = null;
  private StageAnimationController animationController
  {
    get
    {
      // Filled on first access through WeakAddComponent and kept in the backing field afterwards.
      return _animationController != null ? _animationController : (_animationController = WeakAddComponent<StageAnimationController>(this));
    }
  }

  public bool isLoading { get; private set; }

  public string assetName
  {
    get
    {
      return _fullAssetName;
    }
  }

  void Awake()
  {
    if (!string.IsNullOrEmpty(assetName))
    {
      LoadStage(assetName, (bool obj) => { });
    }
  }

  /// <summary>
  /// マップのデフォルトのステンシルを特殊なものに変更
  /// </summary>
  public void SetStencilType(StencilType type)
  {
    // Requires a finished load; before it, an error is logged and nothing changes.
    if (_materials == null
     || _materials.Count == 0
      )
    {
      Debug.LogError("ロードが完了していません");
      return;
    }

    // NORMAL draws where the stencil differs from the reference value, SPECIAL only where it
    // matches.
    var compareFunction = CompareFunction.NotEqual;
    if (type == StencilType.SPECIAL)
    {
      compareFunction = CompareFunction.Equal;
    }

    foreach (var material in _materials)
    {
      material.SetInt(PropertyId.STENCIL_COMP, (int)compareFunction);
    }
  }

  public void LoadStage(string assetName)
  {
    LoadStage(assetName, null);
  }

  public void LoadStage(string assetName, Action<bool> onLoadComplete)
  {
    name = assetName;
    if (_loader == null)
    {
      _loader = gameObject.AddComponent<AssetLoader>();
    }
    _onLoadComplete = onLoadComplete;
    _lightMapType = null;
    _fullAssetName = assetName;

    var isReload = true;

    LightMapType? resultType = null;
    var assetBundleName = GetAssetBundleName(assetName, out resultType);
    if (resultType != null)
    {
      _lightMapType = resultType;
      // Example: requesting "stage01_n" after "stage01_d" yields the bundle "stage01", which is
      // already loaded, so only the light map changes; a light map controller is required because
      // this path only recolors the current instance.
      if (_lightMap != null && assetBundleName.Equals(_loader.assetName))
      { // _lightMap 存在しAssetBundle名を抽出した結果が _loader.assetNameと 同じならAssetBundleのリロードの必要なし
        isReload = false;
      }
    }

    if (isReload)
    {
      isLoading = true;
      // The old instance and everything collected from it are dropped before loading, so
      // SetStencilType reports an unfinished load until OnLoadComplete runs.
      if (_stage != null)
      {
        _materials.Clear();
        _materials = null;
        UnityEngine.Object.Destroy(_stage);
        _stage = null;
        _lightMap = null;
      }
      _loader.LoadMainAsset<GameObject>(assetBundleName, OnLoadComplete);
    }
    else
    {
      // On this path the callback runs synchronously inside LoadStage with true.
      UpdateLightMap();
      if (_onLoadComplete != null)
      { // ロード完了コールバック
        _onLoadComplete(true);
      }
    }
  }

  public void UpdateLightMap()
  {
    if (_lightMap == null)
    {
      return;
    }

    if (_lightMapType.HasValue)
    {
      _lightMap.SetLightMapType(_lightMapType.Value);
    }
    else
    {
      _lightMap.SetDefaultLightMapType();
    }
  }

  /// <summary>
  /// オプションモデルの表示切替
  /// </summary>
  public void SetOptionEnable(bool enable)
  {
    if (_optionRenderers == null)
    {
      return;
    }

    for (int i = 0; i < _optionRenderers.Count; i++)
    {
      if (_optionRenderers[i] != null)
      {
        _optionRenderers[i].enabled = enable;
      }
    }
  }

  private void InitializeAnimationController()
  {
    animationController.Initialize(_stage);
    animationController.UpdateRootAnimatorController(simpleAnimatorController);
  }

  private void OnLoadComplete(bool success, GameObject obj)
  {
    if (success)
    {
      if (_materials == null)
      {
        _materials = new List<Material>();
      }
      else
      {
        _materials.Clear();
      }

      if (_optionRenderers == null)
      {
        _optionRenderers = new List<Renderer>();
      }
      else
      {
        _optionRenderers.Clear();
      }

      _stage = UnityEngine.Object.Instantiate(obj);
      _lightMap = _stage.GetComponent<LightMapModelController>();
      // The instance goes on the same layer 12 that Create gives the controller.
      SetLayer(_stage, 12);

      this.AddChildWithLocalTransform(_stage);

      var renderers = _stage.GetComponentsInChildren<Renderer>(true);
      for (int i = 0; i < renderers.Length; i++)
      {
        if (renderers[i].name.FastEndsWith("_opt"))
        {
          _optionRenderers.Add(renderers[i]);
        }

        // シェーダの復元
        var renderMaterials = renderers[i].materials;
        for (int j = 0; j < renderMaterials.Length; j++)
        {
          // Reading materials gives each renderer its own material instances, and each one's
          // shader is replaced by the shader Shader.Find returns for the same name; the stencil
          // changes then affect only this stage.
          renderMaterials[j].shader = Shader.Find(renderMaterials[j].shader.name);
        }
        _materials.AddRange(renderMaterials);
      }

      UpdateLightMap();
      InitializeAnimationController();
    }
    else
    {
      Debug.LogError("Load Error.");
    }

    // isLoading is cleared and the callback runs on failure too, with success false.
    isLoading = false;
    if (_onLoadComplete != null)
    { // ロード完了コールバック
      _onLoadComplete(success);
    }
  }

  public void Play(MotionDefine motionDefine, float transitionDuration = 0.0f)
  {
    if (animationController != null)
    {
      animationController.Play(motionDefine, transitionDuration);
    }
  }

  public void Seek(float time)
  {
    if (animationController != null)
    {
      animationController.Seek(time);
    }
  }

  public void Stop()
  {
    if (animationController != null)
    {
      animationController.Stop();
    }
  }

  public void Pause()
  {
    if (animationController != null)
    {
      animationController.Pause();
    }
  }

  public void Resume()
  {
    if (animationController != null)
    {
      animationController.Resume();
    }
  }

  public void ResetClips()
  {
    if (animationController != null)
    {
      animationController.ResetClips();
    }
  }

  public enum StencilType
  {
    NORMAL,
    SPECIAL,
  }

  public static string GetAssetBundleName(string fileName)
  {
    LightMapType? type;
    return GetAssetBundleName(fileName, out type);
  }

  /// <summary>
  /// 後ろが_d,_e,_nとなっているファイルからlightMapTypeを抽出し、
  /// AssetBundle名を返します
  /// </summary>
  public static string GetAssetBundleName(string fileName, out LightMapType? type)
  {
    type = null;
    // Example: "room_e" has '_' second to last and ends in 'e', so type becomes EVENING and "room"
    // is returned; "room_x" keeps its full name and a null type, and names of two characters or
    // fewer are returned unchanged.
    if (fileName.Length > 2 && fileName[fileName.Length - 2] == '_')
    {
      var c = fileName[fileName.Length - 1];
      switch (c)
      {
        case 'd':
          type = LightMapType.NOON;
          break;
        case 'e':
          type = LightMapType.EVENING;
          break;
        case 'n':
          type = LightMapType.NIGHT;
          break;
        default:
          break;
      }
      if (type != null)
      {
        return fileName.Remove(fileName.Length - 2);
      }
    }
    return fileName;
  }

  /// <summary>
  /// StageControllerのprefabを元にインスタンスを作成し返す
  /// </summary>
  public static StageController Create(GameObject parent = null)
  {
    var stageController = UnityEngine.Object.Instantiate<StageController>
                              (Resources.Load<StageController>("Prefabs/StageController"));

    stageController.SetLayer(12);

    if (parent != null)
    {
      stageController.MoveParentWithLocalTransform(parent);
    }
    return stageController;
  }
}
