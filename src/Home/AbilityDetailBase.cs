/*
 * Displays one ability's detail panel: icon, rarity, name, level arrow, enhance gauge, remaining
 * tries and sub abilities. SetView is the entry point. It blanks the panel through SetEmpty on
 * null, hands a max-level ability to SetCurrentView, and otherwise updates the panel in place. The
 * cached _info and _maxEnhanceCount carry over between calls, so icon, rarity and name are written
 * only when nothing was shown before, and the try count is looked up again only when the level
 * changes. The thumbnail controller is created on the first texture load and reused afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Home
{
	public class AbilityDetailBase : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private GameObject _icon;

		[SerializeField]
		private UILabel _abilityNameLabel;

		[SerializeField]
		private UISprite _raritySprite;

		[SerializeField]
		private UISprite[] _subAbilityBaseSprite;

		[SerializeField]
		private UILabel[] _subAbilityNameLabel;

		[SerializeField]
		private UILabel[] _subAbilityValueLabel;
		
		[SerializeField]
		protected UIWidget[] _subAbilityWidget;
		
		[SerializeField]
		protected UIProgressBar _gauge;

		[SerializeField]
		private UILabel _currentLevelLabel;

		[SerializeField]
		private UILabel _nextLevelLabel;

		[SerializeField]
		private UILabel _remainLabel;
		
		[SerializeField]
		private GameObject _arrowObject;

		private DalnomexThumbnailController _abilityThumbnailController;

		protected Network.UserAbilityInfo _info;

		protected int _maxEnhanceCount;
		protected float _gaugeScale;
		
		public AbilityDetailBase()
		{
		}

		/// <summary>
		/// Draw depth for the thumbnail, read only when LoadAbilityTexture first creates the
		/// controller; subclasses may override it.
		/// </summary>
		protected virtual int IconDepth()
		{
			return 15;
		}

		public virtual void SetView(Network.UserAbilityInfo info)
		{
			if (info == null)
			{
				this.SetEmpty();
				return;
			}
			if (info.level == GameDefine.ABILITY_LV_MAX)
			{
				this.SetCurrentView(info);
				return;
			}
			if (this._info == null)
			{
				this._icon.SetActive(true);
				this._raritySprite.enabled = true;
				this._raritySprite.spriteName = info.rarity.GetRarityIconName();
				this._abilityNameLabel.text = info.name;
			}
			// The try count is fetched for level+1 and kept in _maxEnhanceCount, so it is reused
			// while the level stays the same.
			if (_info == null || info.level != _info.level)
			{
				this._arrowObject.SetActive(true);
				this._currentLevelLabel.text = Localize.Get("ability.level", info.level);
				this._nextLevelLabel.text = (info.level + 1).ToString();
				this._maxEnhanceCount = DalnomexDataManager.GetMaster().GetAbilityEnhanceTryCount(info.rarity, info.level+1);
				this._gaugeScale = 1f / (float)this._maxEnhanceCount;
			}
			this._info = info;
			this.LoadAbilityTexture(info);
			// Example: with 10 tries and 3 failures, the remain label gets 7 and the gauge is set
			// to 0.3.
			this._remainLabel.text = Localize.Get("ability.enhance.remain", this._maxEnhanceCount - info.failedCount);
			this._gauge.value = (float)info.failedCount / (float)this._maxEnhanceCount;

		}

		protected void SetEmpty()
		{
			this._info = null;
			this._icon.SetActive(false);
			this._raritySprite.enabled = false;
			this._abilityNameLabel.text = string.Empty;
			this._gauge.value = 0f;
			this._remainLabel.text = string.Empty;
			this._arrowObject.SetActive(false);
			this._nextLevelLabel.text = string.Empty;
			this.InitSubAbilityAlpha();
		}

		/// <summary>
		/// Hides sub ability slots by alpha up to SUB_ABILITY_SET_MAX, skipping indexes beyond the
		/// widget array.
		/// </summary>
		protected void InitSubAbilityAlpha()
		{
			for(int i = 0; i < GameDefine.SUB_ABILITY_SET_MAX;i++)
			{
				if(i < _subAbilityWidget.Length)
					_subAbilityWidget[i].alpha = 0f;
			}
		}

		/// <summary>
		/// Full redraw used for max-level abilities: the arrow, next level and remain text are
		/// cleared, and the gauge is filled to 1 at the max level. Sub abilities are hidden first,
		/// then shown again from info.subEffects.
		/// </summary>
		protected void SetCurrentView(Network.UserAbilityInfo info)
		{
			if (info == null)
			{
				SetEmpty();
				return;
			}
		
			this._icon.SetActive(true);
			this._raritySprite.enabled = true;
			this._raritySprite.spriteName = info.rarity.GetRarityIconName();
			this._abilityNameLabel.text = info.name;
			this._arrowObject.SetActive(false);
			this._currentLevelLabel.text = Localize.Get("ability.level", info.level);
			this._nextLevelLabel.text = string.Empty;
			this._maxEnhanceCount = DalnomexDataManager.GetMaster().GetAbilityEnhanceTryCount(info.rarity, info.level+1);
			this._gaugeScale = 1f / (float)this._maxEnhanceCount;
			this._info = info;
			this.LoadAbilityTexture(info);
			this._remainLabel.text = string.Empty;
			this._gauge.value = (info.level == GameDefine.ABILITY_LV_MAX) ? 1f : (float)info.failedCount / (float)this._maxEnhanceCount;
			InitSubAbilityAlpha();

			//補助スキル
			if(info.subEffects != null )
			{
				// Sorting a copy leaves info.subEffects in its own order; ascending
				// GetSubEffectOrder puts the lowest order in slot 0.
				var sorted = new List<Network.AbilityEffectInfo>(info.subEffects);
				sorted.Sort((Network.AbilityEffectInfo a, Network.AbilityEffectInfo b)=>{
					return AbilityHelper.GetSubEffectOrder(a.effectType) - AbilityHelper.GetSubEffectOrder(b.effectType);});
				SetAndShowSubAbility(sorted);
			}
		}

		/// <summary>
		/// Fills slots from the list up to SUB_ABILITY_SET_MAX; extra entries are ignored, and
		/// slots without an entry keep the alpha they had before.
		/// </summary>
		protected void SetAndShowSubAbility(List<Network.AbilityEffectInfo> sub)
		{
			for(int i = 0;i < GameDefine.SUB_ABILITY_SET_MAX;i++)
			{
				if(i < sub.Count)
				{
					this.SetSubAbility(sub[i],i);
					this.ShowSubAbility(i);
				}
			}
		}

		protected void SetAndShowSubAbility(Network.AbilityEffectInfo info,int index)
		{
			this.SetSubAbility(info,index);
			this.ShowSubAbility(index);
		}
		
		protected void ShowSubAbility(int index)
		{
			if(index < this._subAbilityWidget.Length)
				this._subAbilityWidget[index].alpha = 1f;
		}
		
		protected void SetSubAbility(Network.AbilityEffectInfo effectInfo,int index)
		{
			// Writes only when the index fits all three arrays, so a shorter array leaves that
			// slot unchanged.
			if(index < this._subAbilityBaseSprite.Length && 
			   index < this._subAbilityNameLabel.Length && 
			   index < this._subAbilityValueLabel.Length)
			{
				this._subAbilityBaseSprite[index].color = effectInfo.effectType.GetParameterColor();
				this._subAbilityNameLabel[index].text = Localize.Get(effectInfo.effectType.GetLocalizeBase());
				float value = effectInfo.value;
				// Critical rate values are divided by ten before formatting, for example 50 is
				// shown as 5.
				if(effectInfo.effectType == GameEnum.Parameter.CRITICAL_RATE)
					value /= 10f;//クリティカル表記対策
				this._subAbilityValueLabel[index].text = Localize.Get(effectInfo.valueType.GetLocalizeBase(),value);
			}
			
		}

		protected void LoadAbilityTexture(Network.UserAbilityInfo info)
		{
			if (_abilityThumbnailController == null)
			{
				this._abilityThumbnailController = DalnomexThumbnailController.Create(this._icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
				this._abilityThumbnailController.SetDepth(this.IconDepth());
			}
			this._abilityThumbnailController.UpdateAbility(info);
		}
		
		public Network.UserAbilityInfo GetCurrentAbilityInfo()
		{
			return this._info;
		}

	}
}
