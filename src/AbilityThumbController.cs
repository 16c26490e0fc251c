/*
 * Displays one ability as a thumbnail: an icon asset name, a weapon icon, a rarity frame, level
 * and value labels, and up to one sub-effect icon per slot. Two UpdateAbility overloads describe
 * an ability by effect type or resource id with no level or sub-effects. The third fills
 * everything from the player's own ability info. SetWindowData stores reward data and prepares the
 * title and description text that ShowDetailWindow later passes to the popup, so it has to be
 * called first.
 */
using System;
using TalsaRa;
using UnityEngine;
using System.Collections.Generic;
using Dalnomex;

//--------------------------------------------------
// アビリティサムネイルのテンプレート
//--------------------------------------------------
public class AbilityThumbController : MonoBehaviourExtend, DalnomexThumbnailController.IThumbnailController {

	
	[SerializeField] private UILabel _lvLabel;
	[SerializeField] private UILabel _valueLabel;
	[SerializeField] private UISprite _frameSprite;
	[SerializeField] private UISprite _abilityWeponIcon;
    [SerializeField] private UISprite[] _subAbilityIcons;

	public string assetName { get; private set; }

	private GameObject _uiRootGo;

    /// <summary>
    /// Resolved on first use and cached; while the lookup returns null it is retried on every
    /// access.
    /// </summary>
    private GameObject uiRootGo
	{
		get	
		{
			if( _uiRootGo == null )
			{
				_uiRootGo = ScreenManager.GetUIRootObject();
			}
			return _uiRootGo;
		}
	}

	private Dalnomex.Api.RewardNormalAbilityResponseData _abilityData;
	private string _thumbName;
	private string _thumbDescription;
	
    /// <summary>
    /// ウィンドウに表示する専用の文言(キャラアビリティ以外の場合)
    /// </summary>
    public const string LOCALIZE_WINDOW_ABILITY = "ui.popup.ability.detail";

    /// <summary>
    /// ウィンドウに表示する専用の文言(キャラアビリティの場合)
    /// </summary>
    public const string LOCALIZE_WINDOW_ABILITY_CHARA = "ui.popup.ability.chara.detail";

    /// <summary>
    /// ウィンドウに表示する専用の文言(アビリティが未取得の場合)
    /// </summary>
    public const string LOCALIZE_WINDOW_NONE_ABILITY = "giftbox.receive_result.ability";


	/// <summary>
	/// Loads the prefab from Resources and instantiates it on every call, then moves the instance
	/// under parent while keeping its local transform.
	/// </summary>
	public static AbilityThumbController Create( GameObject parent )
	{
		AbilityThumbController result = Instantiate( 
			Resources.Load<AbilityThumbController>("Prefabs/AbilityThumbBase")
			);
		
		result.MoveParentWithLocalTransform( parent );
		
		return result;
	}

	public void Initialize ()
	{
	}

	public void UpdateAbility(GameEnum.AbilityEffectType effectType, GameEnum.AbilityRarity rarity, GameEnum.WeaponType weaponType, GameEnum.AbilityEffectValueType valueType = GameEnum.AbilityEffectValueType.NONE, int baseValue = 0)
	{
		GameEnum.Parameter parameter = effectType.Convert();
		// The key joins the lowercased parameter and rarity names with an underscore, so parameter
		// Foo and rarity Bar give "foo_bar".
		assetName = DalnomexResourceDefine.Image.GetAbilityIcon(parameter.ToString().ToLower() + "_" + rarity.ToString().ToLower());

		_abilityWeponIcon.spriteName = weaponType.GetIconNameS();
		_frameSprite.spriteName = rarity.GetFrameName();
        // This overload has no sub-effects, so every slot is hidden to clear icons left over from
        // an earlier update of a reused thumbnail.
        foreach (var icon in _subAbilityIcons)
        {
            icon.enabled = false;
        }

        _lvLabel.text = string.Empty;
		// A zero or negative value leaves the label blank instead of formatting a number.
		if (baseValue > 0)
		{
			_valueLabel.text = Localize.Get(valueType.GetLocalizeBase(), baseValue);
		}
		else
		{
			_valueLabel.text = string.Empty;
		}
	}

	public void UpdateAbility(string resourceId, GameEnum.AbilityRarity rarity, GameEnum.WeaponType weaponType, GameEnum.AbilityEffectValueType valueType = GameEnum.AbilityEffectValueType.NONE, int baseValue = 0)
	{
		assetName = DalnomexResourceDefine.Image.GetAbilityIcon(resourceId);

		_abilityWeponIcon.spriteName = weaponType.GetIconNameS();
		_frameSprite.spriteName = rarity.GetFrameName();
		foreach (var icon in _subAbilityIcons)
		{
			icon.enabled = false;
		}
		
		_lvLabel.text = string.Empty;
		if (baseValue > 0)
		{
			_valueLabel.text = Localize.Get(valueType.GetLocalizeBase(), baseValue);
		}
		else
		{
			_valueLabel.text = string.Empty;
		}
	}

	// 自分自身のアビリティデータから作成
	public void UpdateAbility( Network.UserAbilityInfo info )
	{
		assetName = DalnomexResourceDefine.Image.GetAbilityIcon( info.resourceId);

		_abilityWeponIcon.spriteName = info.weponType.GetIconNameS();
		
		// The format key follows the main effect's value type, and the number is that effect's
		// value.
		_valueLabel.text = Localize.Get(GameEnumExtend.GetLocalizeBase(info.mainEffect.valueType), info.mainEffect.value);
		_lvLabel.text = Localize.Get("ability.level", info.level);
		
		_frameSprite.spriteName = info.rarity.GetFrameName();

        // Sorting a copy leaves info.subEffects in its original order. Ascending GetSubEffectOrder
        // decides which effect lands in which slot.
        List<Network.AbilityEffectInfo> subAbilities = new List<Network.AbilityEffectInfo>(info.subEffects);
        subAbilities.Sort((a, b) =>
        {
            return AbilityHelper.GetSubEffectOrder(a.effectType) - AbilityHelper.GetSubEffectOrder(b.effectType);
        });
        
        // Slots past the number of sub-effects are hidden. Sub-effects past the number of slots
        // are not shown.
        for (int i = 0; i < _subAbilityIcons.Length; i++)
        {
            if (i < subAbilities.Count)
            {
                _subAbilityIcons[i].enabled = true;
                _subAbilityIcons[i].spriteName = GameEnumExtend.GetAbulitySubEffectIconName(subAbilities[i].effectType);
            }
            else
            {
                _subAbilityIcons[i].enabled = false;
            }
        }
	}

	public void SetDepth(int baseDepth)
	{
		SetChildDepth(this.transform, baseDepth);
	}

	/// <summary>
	/// Adds baseDepth to every UIWidget below t, recursing through all descendants but not t
	/// itself. The offset is relative, so calling SetDepth twice adds it twice.
	/// </summary>
	void SetChildDepth( Transform t, int baseDepth )
	{
		for( int i = 0; i < t.childCount; ++i )
		{
			Transform child = t.GetChild( i );
			UIWidget widget = child.gameObject.GetComponent<UIWidget> ();

			if (widget != null) 
			{
				widget.depth += baseDepth;
			}

			SetChildDepth( child.transform, baseDepth );
		}
	}


	/// <summary>
	/// サムネクリック用ウィンドウに格納する情報のセット
	/// アビリティIDなどの設定値を渡す
	/// </summary>
	/// <param name="abilityData">Ability data.</param>
	public void SetWindowData(Dalnomex.Api.RewardNormalAbilityResponseData abilityData)
	{
		_abilityData = abilityData;
		

		// A missing name falls back to a generic localized title.
		if (string.IsNullOrEmpty (_abilityData.name)) {
			_thumbName = Localize.Get (LOCALIZE_WINDOW_NONE_ABILITY);
		}
		else {
			_thumbName = _abilityData.name;
		}


		// A non-empty character_ability_id selects the character-ability description text;
		// otherwise the general one is used.
		if (string.IsNullOrEmpty (_abilityData.character_ability_id)) {
			_thumbDescription = Localize.Get (LOCALIZE_WINDOW_ABILITY);
		} else {
			_thumbDescription = Localize.Get (LOCALIZE_WINDOW_ABILITY_CHARA);
		}


		// Overrides any frame set by UpdateAbility with the reward's own rarity.
		_frameSprite.spriteName = _abilityData.rarity.GetFrameName();

	}

	public void ShowDetailWindow()
	{
		// Does nothing while the thumbnail is inactive or no UI root can be found.
		if (!gameObject.activeSelf || uiRootGo == null) 
		{
			return;
		}

		var w = ThumbDetailWindow.Create( uiRootGo );
        w.SetContent(_abilityData, _thumbName, _thumbDescription);
		w.AddWindowButton( DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, w.Close );
		w.Open();
	}
}
