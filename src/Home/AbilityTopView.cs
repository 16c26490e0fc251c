/*
 * Fills an ability screen for one character. SetView shows the view and writes the team icon, the
 * names, the face texture, the total stats, every slot icon and the weapon bonus text. Awake
 * builds one thumbnail controller per icon object, and the slot methods index that list in step
 * with the empty-slot buttons. Filled-slot delegates reach the stored icon actions only when the
 * click happens, so a handler set after SetView still applies. Empty-slot clicks invoke the stored
 * empty action with no null check, so SetEmptyClickAction has to be called before an empty slot
 * can be clicked. UpdateSelectedAbility redraws one slot and then recomputes the totals.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using Dalnomex.Api;
using Network;
using UnityEngine;
using CharacterInfo = Network.CharacterInfo;

namespace Home
{
	/// <summary>
	/// Draws the character header, total stats and six ability slots, and forwards slot clicks to
	/// the display through the stored callbacks.
	/// </summary>
	public class AbilityTopView : MonoBehaviourExtend
	{
		/// <summary>
		/// Render depth that Awake gives every slot thumbnail.
		/// </summary>
		private const int ICON_DEPTH = 15;

		[SerializeField]
		private UITexture _faceTexture;

		[SerializeField]
		private UILabel _jaNameLabel;

		[SerializeField]
		private UILabel _enNameLabel;

		[SerializeField]
		private UILabel _attackLabel;

		[SerializeField]
		private UILabel _healthLabel;

		[SerializeField]
		private UILabel _defenseLabel;

		[SerializeField]
		private UILabel _speedLabel;

		[SerializeField]
		private UILabel _agilityLabel;

		[SerializeField]
		private UILabel _accuracyLabel;

		[SerializeField]
		private UILabel _criticalRateLabel;

		/// <summary>
		/// The slot loop indexes this array and _emptyIcons by the same i, up to
		/// GameDefine.ABILITY_SET_MAX. Both arrays need at least that many entries, in matching
		/// slot order.
		/// </summary>
		[SerializeField]
		private GameObject[] _icons;

		[SerializeField]
		private DalnomexButtonBase[] _emptyIcons;

		[SerializeField]
		private UISprite _weaponIconSprite;

		[SerializeField]
		private UILabel _weaponMatchBonusLabel;

		[SerializeField]
		private DalnomexButtonBase _enhanceButton;

		[SerializeField]
		private DalnomexButtonBase _sellButton;

		[SerializeField]
		private DalnomexButtonBase _resetButton;

		[SerializeField]
		private DalnomexButtonBase _changeButton;

		[SerializeField]
		private DalnomexButtonBase _recommendButton;

		[SerializeField]
		private DalnomexButtonBase _weaponRecommendButton;

		[SerializeField]
		private CharacterSelectWindow _characterSelectWindow;

		[SerializeField]
		private UISprite _teamSprite;

		[SerializeField]
		private DalnomexButtonBase _allClearButton;

		[SerializeField]
		private DalnomexButtonBase _allUnsetButton;

		private AssetLoader _faceTextureLoader;

		private List<DalnomexThumbnailController> _iconController;

		/// <summary>
		/// Empty-slot delegates call this directly without checking for null.
		/// </summary>
		private Action<int> _onEmptyClick;

		private Action<int> _onIconLongPress;

		/// <summary>
		/// Receives the ability that was resolved when the slot was last drawn, together with its
		/// slot index.
		/// </summary>
		private Action<UserAbilityInfo, int> _onIconClick;

		/// <summary>
		/// One thumbnail controller per icon object, in the same order as _icons, so
		/// _iconController[i] and _emptyIcons[i] refer to the same slot.
		/// </summary>
		private void Awake()
		{
			// The loader is added once and reused for every face load on this view.
			this._faceTextureLoader = this._faceTexture.gameObject.AddComponent<AssetLoader>();
			this._iconController = new List<DalnomexThumbnailController>();
			foreach (GameObject icon in this._icons)
			{
				DalnomexThumbnailController dalnomexThumbnailController = DalnomexThumbnailController.Create(icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
				dalnomexThumbnailController.SetDepth(ICON_DEPTH);
				// The threshold is set here so that the onLongPress handlers assigned in the slot
				// methods can fire.
				dalnomexThumbnailController.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
				this._iconController.Add(dalnomexThumbnailController);
			}
		}

		public void SetActive(bool active)
		{
			base.gameObject.SetActive(active);
		}

		/// <summary>
		/// Redraws the whole screen; it also activates the view, so calling it shows a hidden
		/// screen.
		/// </summary>
		public void SetView(UserCharacterInfo userCharacterInfo, CharacterInfo characterInfo, int selectedIndex)
		{
			this.SetActive(true);
			this._teamSprite.spriteName = GameEnumExtend.GetIconName(characterInfo.team);
			this._jaNameLabel.text = characterInfo.name.ja;
			this._enNameLabel.text = characterInfo.name.en;
			// The face loads asynchronously, so it can appear after the labels and stats set
			// below.
			this.LoadFaceTexture(characterInfo.assetId);
			this.SetAbilityTotalParameter(userCharacterInfo);
			this.LoadAbilityTexture(userCharacterInfo.ability);
			this._weaponIconSprite.enabled = true;
			this._weaponIconSprite.spriteName = GameEnumExtend.GetIconNameS(characterInfo.weaponType);
			// The localize key is picked by the effect's value type, and the numeric value is
			// passed in as the format argument.
			this._weaponMatchBonusLabel.text = Localize.Get(GameEnumExtend.GetLocalizeBase(userCharacterInfo.weaponEffect.valueType), userCharacterInfo.weaponEffect.value);
		}

		public void SetAbilityTotalParameter(UserCharacterInfo userCharacterInfo)
		{
			// AbilityHelper does the summing; this method only writes each stat as plain integer
			// text.
			ParameterInfo parameterInfo = AbilityHelper.CalcAbilityTotalParameter(userCharacterInfo);
			this._healthLabel.text = parameterInfo.health.ToString();
			this._attackLabel.text = parameterInfo.attack.ToString();
			this._defenseLabel.text = parameterInfo.defense.ToString();
			this._speedLabel.text = parameterInfo.speed.ToString();
			this._accuracyLabel.text = parameterInfo.accuracy.ToString();
			this._agilityLabel.text = parameterInfo.agility.ToString();
			this._criticalRateLabel.text = parameterInfo.criticalRate.ToString();
		}

		public void SetEmptyClickAction(Action<int> action)
		{
			this._onEmptyClick = action;
		}

		public void SetEnhanceButton(Action action)
		{
			this._enhanceButton.onClick = action;
		}

		public void SetSellButton(Action action)
		{
			this._sellButton.onClick = action;
		}

		public void SetResetButton(Action action)
		{
			this._resetButton.onClick = action;
		}

		public void SetChangeButton(Action action)
		{
			this._changeButton.onClick = action;
		}

		public void SetRecommendButton(Action action)
		{
			this._recommendButton.onClick = action;
		}

		public void SetWeaponRecommendButton(Action action)
		{
			this._weaponRecommendButton.onClick = action;
		}

		public void SetAllClearButton(Action action)
		{
			this._allClearButton.onClick = action;
		}

		/// <summary>
		/// A disabled button is also faded to 30% alpha so it reads as inactive.
		/// </summary>
		public void SetAllClearButtonAvtive(bool active)
		{
			// Enabled and Disable switch the input state; the alpha only changes how the button
			// looks.
			if (active)
			{
				this._allClearButton.Enabled();
				this._allClearButton.widget.alpha = 1f;
			}
			else
			{
				this._allClearButton.Disable();
				this._allClearButton.widget.alpha = 0.3f;
			}
		}

		public void SetAllUnsetButton(Action action)
		{
			this._allUnsetButton.onClick = action;
		}

		public void SetIconLongPress(Action<int> action)
		{
			this._onIconLongPress = action;
		}

		public void SetIconClick(Action<UserAbilityInfo, int> action)
		{
			this._onIconClick = action;
		}

		private void LoadFaceTexture(string id)
		{
			// On a failed load the texture is hidden rather than left showing the previous
			// character's face.
			this._faceTextureLoader.LoadMainAsset<Texture2D>(DalnomexResourceDefine.Image.GetCharacterFace(id), delegate(bool success, Texture2D tex)
			{
				if (success)
				{
					this._faceTexture.enabled = true;
					this._faceTexture.mainTexture = tex;
				}
				else
				{
					this._faceTexture.enabled = false;
				}
			});
		}

		/// <summary>
		/// The dictionary is keyed by slot index; a missing key, or an id the user no longer owns,
		/// falls through to the empty-slot state.
		/// </summary>
		private void LoadAbilityTexture(Dictionary<int, string> abilityId)
		{
			// Every slot is rewritten on each call, so a slot left over from a previous character
			// cannot keep its old icon or handler.
			for (int i = 0; i < GameDefine.ABILITY_SET_MAX; i++)
			{
				// Captures a copy of the loop counter so each click delegate keeps its own slot
				// index.
				int index = i;
				if (abilityId.ContainsKey(i))
				{
					this._emptyIcons[i].gameObject.SetActive(false);
					this._iconController[i].gameObject.SetActive(true);
					// The stored id is resolved against the current user's abilities. A null
					// result, such as an id the user does not own, drops through to the empty-slot
					// branch below.
					UserAbilityInfo info = DalnomexDataManager.GetUser().GetUserAbility(abilityId[i]);
					if (info != null)
					{
						this._iconController[i].UpdateAbility(info);
						// Assigning to onClick replaces any earlier handler instead of adding to
						// it. The delegate keeps the info resolved here until the slot is redrawn.
						this._iconController[i].button.onClick = delegate
						{
							this.AbilityClickAction(info, index);
						};
						this._iconController[i].button.onLongPress = delegate
						{
							this.AbilityLongPressAction(index);
						};
						continue;
					}
				}
				this._emptyIcons[i].gameObject.SetActive(true);
				this._iconController[i].gameObject.SetActive(false);
				// Reached both when the key is missing and when the lookup returned null.
				this._emptyIcons[i].onClick = delegate
				{
					this._onEmptyClick(index);
				};
			}
		}

		/// <summary>
		/// Redraws one slot from an ability the caller has already resolved. A null info shows the
		/// empty-slot button, the same result as a missing key in LoadAbilityTexture.
		/// </summary>
		private void UpdateAbilityTexture(UserAbilityInfo info, int index)
		{
			// Guards only against an index above the controller count; negative indexes are not
			// checked.
			if (index >= this._iconController.Count)
			{
				return;
			}
			if (info != null)
			{
				this._emptyIcons[index].gameObject.SetActive(false);
				this._iconController[index].gameObject.SetActive(true);
				this._iconController[index].UpdateAbility(info);
				this._iconController[index].button.onClick = delegate
				{
					this.AbilityClickAction(info, index);
				};
				this._iconController[index].button.onLongPress = delegate
				{
					this.AbilityLongPressAction(index);
				};
			}
			else
			{
				this._emptyIcons[index].gameObject.SetActive(true);
				this._iconController[index].gameObject.SetActive(false);
				this._emptyIcons[index].onClick = delegate
				{
					this._onEmptyClick(index);
				};
			}
		}

		/// <summary>
		/// The null check lets clicks before SetIconClick do nothing.
		/// </summary>
		private void AbilityClickAction(UserAbilityInfo info, int index)
		{
			if (this._onIconClick != null)
			{
				this._onIconClick(info, index);
			}
		}

		/// <summary>
		/// Only the slot index is passed on a long press, not the ability.
		/// </summary>
		private void AbilityLongPressAction(int index)
		{
			if (this._onIconLongPress != null)
			{
				this._onIconLongPress(index);
			}
		}

		/// <summary>
		/// The caller must pass a userCharacterInfo that already holds the new ability, because the
		/// totals are recomputed from it and not from info.
		/// </summary>
		public void UpdateSelectedAbility(UserAbilityInfo info, UserCharacterInfo userCharacterInfo, int index)
		{
			this.UpdateAbilityTexture(info, index);
			this.SetAbilityTotalParameter(userCharacterInfo);
		}

		public void OpenCharacterSelectWindow(Action<string> onSelect)
		{
			// On a selection, onSelect runs first and then the window closes. Cancel only closes
			// the window, without calling onSelect.
			this._characterSelectWindow.OpenWindow(base.gameObject, delegate(string id)
			{
				onSelect(id);
				this._characterSelectWindow.CloseWindow();
			}, new Action(this._characterSelectWindow.CloseWindow), CharacterSelectCell.ViewType.ABILITY, null);
		}
	}
}
