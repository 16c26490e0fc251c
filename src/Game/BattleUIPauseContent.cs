/*
 * Pause popup content that shows battle title, wave and drop rewards, and forwards the drop-out
 * and option button clicks to subscribers. Awake binds the button clicks to the private delegates
 * behind the public events, so handlers added before or after Awake are both called. OnDestroy
 * clears the delegates and references. Create records the widget's prefab size for later
 * restoring.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

namespace Game
{
  [RequireComponent(typeof(UIWidget))]
  public class BattleUIPauseContent : MonoBehaviourExtend, IBattleUIPopupContent
  {
    private System.Action _onDropout;
    private System.Action _onOption;

    /// <summary>
    /// Custom accessors store handlers in _onDropout, so the click lambda set in Awake invokes
    /// whatever is subscribed at click time.
    /// </summary>
    public event System.Action onDropout
    {
      add { this._onDropout += value; }
      remove { this._onDropout -= value; }
    }
    public event System.Action onOption
    {
      add { this._onOption += value; }
      remove { this._onOption -= value; }
    }
    [SerializeField]
    private UILabel _battleNumberLabel;
    [SerializeField]
    private UILabel _battleNameLabel;
    [SerializeField]
    private UILabel _arenaNameLabel;
    [SerializeField]
    private UILabel _waveNameLabel;
    [SerializeField]
    private BattleUIDropRewardArea _dropRewardArea;
    [SerializeField]
    private DalnomexButtonBase _dropoutButton;
    [SerializeField]
    private DalnomexButtonBase _optionButton;

    private readonly static string _PREFAB_PATH = "Prefabs/Window/BattleUIPauseContent";

    public static BattleUIPauseContent Create()
    {
      var resource = Resources.Load<BattleUIPauseContent>(_PREFAB_PATH);
      var instance = Instantiate(resource);
      instance._RecordDefaultSize();
      return instance;
    }

    /// <summary>
    /// Height of the backing UIWidget, obtained lazily through _Widget.
    /// </summary>
    public int Height
    {
      get { return _Widget.height; }
    }

    public BattleUIDropRewardArea DropReward
    {
      get { return _dropRewardArea; }
    }

    private UIWidget _widget = null;
    /// <summary>
    /// Caches the widget returned by WeakAddComponent on first access; later reads return the
    /// cached one while it still exists.
    /// </summary>
    private UIWidget _Widget
    {
      get { return _widget != null ? _widget : (_widget = WeakAddComponent<UIWidget>(this)); }
    }

    private Vector2 _defaultSize;

    public void SetWaveIndex(int currentWaveIndex, int waveCount)
    {
      // Converts the zero-based index to one-based: index 0 of 3 waves passes 1 and 3 to the
      // localized format.
      _waveNameLabel.text = Localize.Get("game.wave_count", currentWaveIndex + 1, waveCount);
    }

    /// <summary>
    /// Arena battles show only the arena label; other battles show battle name and wave. The number
    /// label is hidden in both cases, though its text is still set.
    /// </summary>
    public void Initialize(BattleFixedInfo battleFixedInfo)
    {
      var isArenaParty = battleFixedInfo.situation.battleType == GameEnum.BattleType.ARENA;

      _battleNameLabel.text = battleFixedInfo.situation.title;
      _battleNumberLabel.text = battleFixedInfo.situation.subTitle;

      _battleNameLabel.gameObject.SetActive(!isArenaParty);
      _battleNumberLabel.gameObject.SetActive(false);
      _waveNameLabel.gameObject.SetActive(!isArenaParty);
      _arenaNameLabel.gameObject.SetActive(isArenaParty);
    }

    private void Awake()
    {
      _dropoutButton.onClick = () =>
      {
        if (_onDropout != null)
        {
          _onDropout();
        }
      };

      _optionButton.onClick = () =>
      {
        if (_onOption != null)
        {
          _onOption();
        }
      };
    }

    private void OnDestroy()
    {
      _onDropout = null;
      _onOption = null;

      _battleNumberLabel = null;
      _battleNameLabel = null;
      _arenaNameLabel = null;
      _waveNameLabel = null;
      _dropRewardArea = null;
      _dropoutButton = null;
      _optionButton = null;
    }

    private void _RecordDefaultSize()
    {
      _defaultSize = new Vector2(_Widget.width, _Widget.height);
    }

    private void _RestoreDefaultSize()
    {
      // Casts back to int because the size was stored in a Vector2 of floats.
      _Widget.width = (int)_defaultSize.x;
      _Widget.height = (int)_defaultSize.y;
    }
  }
}
