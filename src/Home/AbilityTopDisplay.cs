/*
 * Drives the ability top screen: on enable it wires each view button to a handler, picks the
 * character from the incoming parameter or from the last saved choice, and fills the view. Buttons
 * and slot clicks either move to the enhance, archive, reset or setup screens with a fresh
 * AbilityCharacterParameter that carries the back route along, or open windows and coroutines that
 * send a server request and then reload the character from user data. _userCharacterInfo is the
 * state every handler reads, so it is refreshed after each request, and the all-clear button is
 * re-evaluated after each full view refresh. On disable the current character id is saved to local
 * settings, so the next entry without a parameter reopens that character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnomex.Api;
using Network;
using UnityEngine;
using CharacterInfo = Network.CharacterInfo;

namespace Home
{
	public class AbilityTopDisplay : HomeDisplayBase
	{
		[SerializeField]
		private AbilityTopView _abilityTopView;

		private UserCharacterInfo _userCharacterInfo;

		private AbilityEnhanceWindow _enhanceWindow;

		private bool _showTutorial;

		public override void OnStart()
		{
			// Registers under ABILITY_TOP and starts hidden until the manager switches to this
			// display.
			base.RegisterScene(HomeSceneManager.DisplayState.ABILITY_TOP);
			this.SetActive(false);
		}

		/// <summary>
		/// Does nothing, so the management window's calls with false and true leave input
		/// unchanged.
		/// </summary>
		public override void SetEnableInputAction(bool enable)
		{
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			AbilityCharacterParameter param = base.Parameter.parameter as AbilityCharacterParameter;
			// Cleared first so that an entry without a parameter falls back to the saved or first
			// character instead of one left over from an earlier visit.
			this._userCharacterInfo = null;
			// Read before setup because it decides when the character select window opens: right
			// away below, or only from the tutorial callback in OnHomeEnableComplete.
			this._showTutorial = this.manager.popupTutorialController.TypeValidation(PopupTutorialType.ABILITY);
			this._abilityTopView.SetEnhanceButton(new Action(this.AbilityEnhanceButtonAction));
			this._abilityTopView.SetSellButton(new Action(this.AbilitySellButtonAction));
			this._abilityTopView.SetResetButton(new Action(this.AbilityResetButtonAction));
			this._abilityTopView.SetChangeButton(new Action(this.CharacterChangeButtonAction));
			this._abilityTopView.SetEmptyClickAction(new Action<int>(this.EmptyClickAction));
			this._abilityTopView.SetRecommendButton(new Action(this.RecommendButtonAction));
			this._abilityTopView.SetWeaponRecommendButton(new Action(this.WeaponRecommendButtonAction));
			// A long press on an icon takes the same route as clicking an empty slot, opening the
			// setup screen for that index.
			this._abilityTopView.SetIconLongPress(new Action<int>(this.EmptyClickAction));
			this._abilityTopView.SetIconClick(new Action<UserAbilityInfo, int>(this.CellClickAction));
			this._abilityTopView.SetAllClearButton(new Action(this.AllClearButtonAction));
			this._abilityTopView.SetAllUnsetButton(new Action(this.AllUnsetAction));
			if (param != null)
			{
				this._userCharacterInfo = param.UserCharacterInfo;
				CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(this._userCharacterInfo.characterId);
				this._abilityTopView.SetView(this._userCharacterInfo, characterInfo, param.SelectedIndex);
				// With no fromState the back button returns to CARD_TOP; either way the incoming
				// returnParam is handed to the screen it returns to.
				HomeSceneManager.DisplayState backDisplay = param.fromState.GetValueOrDefault(HomeSceneManager.DisplayState.CARD_TOP);
				this.manager.ui.backButton.ClickOverrideAction = delegate
				{
					this.manager.SwitchDisplayBlack(backDisplay, param.returnParam, null, false);
				};
			}
			else
			{
				// No parameter: restore the character saved in OnHomeDisableComplete.
				string lastSelectCharaId = DalnomexDataManager.GetLocalSetting().abilityLastSelectCharacterId;
				if (!string.IsNullOrEmpty(lastSelectCharaId))
				{
					this._userCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(lastSelectCharaId);
				}
				// Also covers a saved id that no longer resolves; taking index 0 requires the user
				// to own at least one character.
				if (this._userCharacterInfo == null)
				{
					List<UserCharacterInfo> userCharacters = DalnomexDataManager.GetUser().GetUserCharacters();
					this._userCharacterInfo = userCharacters[0];
				}
				CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(this._userCharacterInfo.characterId);
				this._abilityTopView.SetView(this._userCharacterInfo, characterInfo, 0);
				// When the tutorial is due, the select window waits until the tutorial callback
				// instead.
				if (!this._showTutorial)
				{
					this._abilityTopView.OpenCharacterSelectWindow(new Action<string>(this.CharacterSelectAction));
				}
			}
			this.SetAllClearButton();
			yield return 0;
			yield break;
		}

		protected override void OnHomeEnableComplete()
		{
			// The callback opens the select window only when _showTutorial is set, and does so
			// whether or not a parameter was passed in.
			this.manager.popupTutorialController.Show(PopupTutorialType.ABILITY, delegate
			{
				if (this._showTutorial)
				{
					this._abilityTopView.OpenCharacterSelectWindow(new Action<string>(this.CharacterSelectAction));
				}
			});
		}

		protected override void OnHomeDisableComplete()
		{
			// Needs _userCharacterInfo to be set by this point; the saved id is what the
			// no-parameter branch of the enable coroutine reads back.
			DalnomexDataManager.GetLocalSetting().abilityLastSelectCharacterId = this._userCharacterInfo.characterId;
			DalnomexDataManager.SaveLocalSetting();
		}

		private void UpdateView()
		{
			// Reloads by id so the view reflects the user data as it stands after a request.
			this.Setup(this._userCharacterInfo.characterId);
		}

		private void CharacterSelectAction(string characterId)
		{
			TalsaRa.SoundManager.PlayAssetVoice(DalnomexDataManager.GetMaster().GetSituationVoice(GameEnum.VoiceSituationType.ABILITY, characterId));
			this.Setup(characterId);
		}

		private void Setup(string characterId)
		{
			// Fetches the character from user data again rather than reusing the old reference.
			this._userCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(characterId);
			// Reuses the slot index passed into this display when there is one; otherwise the new
			// parameter gives index 0.
			AbilityCharacterParameter param = base.Parameter.parameter as AbilityCharacterParameter;
			if (param == null)
			{
				param = this.GetAbilityCharacterParameter();
			}
			CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(this._userCharacterInfo.characterId);
			this._abilityTopView.SetView(this._userCharacterInfo, characterInfo, param.SelectedIndex);
			this.SetAllClearButton();
		}

		private void AbilityEnhanceButtonAction()
		{
			// The new parameter carries the current character, and AttachReturnParam copies
			// fromState and returnParam from the incoming parameter so the route back to the
			// screen that opened this one is kept. The sell and reset handlers follow the same
			// pattern.
			AbilityCharacterParameter param = this.GetAbilityCharacterParameter();
			param.AttachReturnParam(base.Parameter.parameter as AbilityCharacterParameter);
			this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_ENHANCE, param, null, false);
		}

		private void AbilitySellButtonAction()
		{
			AbilityCharacterParameter param = this.GetAbilityCharacterParameter();
			param.AttachReturnParam(base.Parameter.parameter as AbilityCharacterParameter);
			this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_ARCHIVE, param, null, false);
		}

		private void AbilityResetButtonAction()
		{
			AbilityCharacterParameter param = this.GetAbilityCharacterParameter();
			param.AttachReturnParam(base.Parameter.parameter as AbilityCharacterParameter);
			this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_RESET, param, null, false);
		}

		private void CharacterChangeButtonAction()
		{
			this._abilityTopView.OpenCharacterSelectWindow(new Action<string>(this.CharacterSelectAction));
		}

		/// <summary>
		/// Ignored until a character is loaded, since the setup screen needs one.
		/// </summary>
		private void EmptyClickAction(int index)
		{
			if (this._userCharacterInfo == null)
			{
				return;
			}
			AbilityCharacterParameter param = this.GetAbilityCharacterParameter();
			param.SelectedIndex = index;
			param.AttachReturnParam(base.Parameter.parameter as AbilityCharacterParameter);
			this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_SETUP, param, null, false);
		}

		private void CellClickAction(UserAbilityInfo info, int index)
		{
			// Unlike the navigation handlers, no return route is attached; the parameter only
			// carries character and slot into the management window.
			AbilityCharacterParameter param = this.GetAbilityCharacterParameter();
			param.SelectedIndex = index;
			this.CreateManagementWindow(info, param);
		}

		private void RecommendButtonAction()
		{
			if (this._userCharacterInfo == null)
			{
				return;
			}
			base.StartCoroutine(this.SetRecommendCoroutine(false));
		}

		private void WeaponRecommendButtonAction()
		{
			if (this._userCharacterInfo == null)
			{
				return;
			}
			base.StartCoroutine(this.SetRecommendCoroutine(true));
		}

		private AbilityCharacterParameter GetAbilityCharacterParameter()
		{
			return new AbilityCharacterParameter
			{
				UserCharacterInfo = this._userCharacterInfo
			};
		}

		private void AllClearButtonAction()
		{
			base.StartCoroutine(this.AllClearCoroutine());
		}

		/// <summary>
		/// Builds ABILITY_SET_MAX entries that all have an empty ability id, so the request empties
		/// every slot of this character.
		/// </summary>
		private IEnumerator AllClearCoroutine()
		{
			List<AbilitySetAbilitiesDto> list = new List<AbilitySetAbilitiesDto>();
			for (int i = 0; i < GameDefine.ABILITY_SET_MAX; i++)
			{
				list.Add(AbilityHelper.GetAbilitySetAbilitiesDto(i, string.Empty));
			}
			// The callback counts the request as successful only when a response dto arrived.
			AbilitySetConnection connection = new AbilitySetConnection(this._userCharacterInfo.characterId, list, (AbilitySetResponseDto dto, MissionCheckResponseDto dto2) => dto != null);
			yield return connection;
			// Reloads the character after the request and redraws with slot index 0.
			this._userCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(this._userCharacterInfo.characterId);
			CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(this._userCharacterInfo.characterId);
			this._abilityTopView.SetView(this._userCharacterInfo, characterInfo, 0);
			this.SetAllClearButton();
			yield break;
		}

		private void SetAllClearButton()
		{
			// Active only when the character's ability map has at least one entry; a null map
			// counts as empty.
			this._abilityTopView.SetAllClearButtonAvtive(this._userCharacterInfo.ability != null && this._userCharacterInfo.ability.Count > 0);
		}

		private void AllUnsetAction()
		{
			base.StartCoroutine(this.AllUnsetCoroutine());
		}

		private IEnumerator AllUnsetCoroutine()
		{
			// isNext becomes true only through the OK button of the confirm window.
			bool isNext = false;
			DalnomexCommonWindowBase w = this.CreateAllUnsetConfirmWindow(delegate
			{
				isNext = true;
			});
			// Waits a frame at a time while w is non-null, so isNext is read only after that.
			while (w != null)
			{
				yield return 0;
			}
			// Cancel path: no request is sent and the view is left as it was.
			if (!isNext)
			{
				yield break;
			}
			// The request takes no character id; afterwards only the character shown here is
			// reloaded and redrawn.
			AbilityUnsetAllConnection connection = new AbilityUnsetAllConnection();
			yield return connection;
			this._userCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(this._userCharacterInfo.characterId);
			CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(this._userCharacterInfo.characterId);
			this._abilityTopView.SetView(this._userCharacterInfo, characterInfo, 0);
			this.SetAllClearButton();
			yield break;
		}

		private DalnomexCommonWindowBase CreateAllUnsetConfirmWindow(Action onConfirm)
		{
			DalnomexCommonWindowBase w = DalnomexCommonWindowBase.CreateCommonWindow(base.gameObject);
			// Cancel only closes; OK runs onConfirm before Close, so the flag is already set when
			// the waiting loop ends.
			w.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S).SetTitle(Localize.Get("ability.all_unset.window.title")).SetMessage(Localize.Get("ability.all_unset.window.message")).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, new Action(w.Close)).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				if (onConfirm != null)
				{
					onConfirm();
				}
				w.Close();
			}).Open();
			return w;
		}

		private void CreateEnhanceWindow(UserAbilityInfo info, int index)
		{
			this._enhanceWindow = AbilityEnhanceWindow.Create(base.gameObject);
			// OK starts the enhance request; the window itself is passed on to the helper
			// coroutine.
			this._enhanceWindow.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, new Action(this._enhanceWindow.Close)).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				this.StartEnhanceCroutine(info.abilityId, index);
			}).SetAbility(info).CheckAndButtonEnabled(info).Open();
		}

		protected void StartEnhanceCroutine(string abilityId, int index)
		{
			// After enhancing, the callback reloads both the ability and the character and redraws
			// only the slot at index.
			base.StartCoroutine(AbilityHelper.EnhanceWindowCoroutine(this._enhanceWindow, this.manager, abilityId, delegate(bool isLevelMax)
			{
				UserAbilityInfo info = DalnomexDataManager.GetUser().GetUserAbility(abilityId);
				this._userCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(this._userCharacterInfo.characterId);
				this._abilityTopView.UpdateSelectedAbility(info, this._userCharacterInfo, index);
			}, null));
		}

		private IEnumerator SetRecommendCoroutine(bool weaponSort)
		{
			List<AbilitySetAbilitiesDto> recommendList = this.GetRecommendList(weaponSort);
			// Skips the request when the list is null or every entry has an empty id, for example
			// when the user owns no abilities.
			if (!this.IsEmptyAbilityList(recommendList))
			{
				AbilitySetConnection setConnection = new AbilitySetConnection(this._userCharacterInfo.characterId, recommendList, delegate(AbilitySetResponseDto dto, MissionCheckResponseDto dto2)
				{
					if (dto == null)
					{
						return false;
					}
					// On success the mission results in dto2 are handed to the scene's mission
					// helper.
					base.GetComponentInParent<HomeSceneManager>().missionHelper.UpdateCheckedMission(dto2, true);
					return true;
				});
				yield return setConnection;
				this.UpdateView();
				this.SetAllClearButton();
			}
			yield break;
		}

		private bool IsEmptyAbilityList(List<AbilitySetAbilitiesDto> list)
		{
			if (list == null || list.Count == 0)
			{
				return true;
			}
			foreach (AbilitySetAbilitiesDto item in list)
			{
				if (!string.IsNullOrEmpty(item.user_ability_id))
				{
					return false;
				}
			}
			return true;
		}

		private List<AbilitySetAbilitiesDto> GetRecommendList(bool weaponSort)
		{
			// A null or empty inventory yields null, which SetRecommendCoroutine treats as nothing
			// to set.
			List<UserAbilityInfo> list = DalnomexDataManager.GetUser().GetUserAbilities();
			if (list == null || list.Count == 0)
			{
				return null;
			}
			CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(this._userCharacterInfo.characterId);
			List<UserCharacterInfo> userCharacters = DalnomexDataManager.GetUser().GetUserCharacters();
			if (weaponSort)
			{
				// With weaponSort only abilities matching the character's weapon type remain.
				list.RemoveAll((UserAbilityInfo one) => one.weponType != characterInfo.weaponType);
			}
			// Drops every ability equipped on another character; abilities already on this
			// character stay candidates.
			foreach (UserCharacterInfo userCharacterInfo in userCharacters)
			{
				if (!(userCharacterInfo.characterId == this._userCharacterInfo.characterId))
				{
					using (Dictionary<int, string>.ValueCollection.Enumerator enumerator = userCharacterInfo.ability.Values.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							string id = enumerator.Current;
							list.RemoveAll((UserAbilityInfo a) => a.abilityId.Equals(id));
						}
					}
				}
			}
			// Each parameter gets its own ordering from the helper, taken from the same filtered
			// list.
			List<UserAbilityInfo> healthAbilities = AbilityHelper.RecommendSortAbilities(list, GameEnum.Parameter.HEALTH, characterInfo, this._userCharacterInfo);
			List<UserAbilityInfo> attackAbilities = AbilityHelper.RecommendSortAbilities(list, GameEnum.Parameter.ATTACK, characterInfo, this._userCharacterInfo);
			List<UserAbilityInfo> defenseAbilities = AbilityHelper.RecommendSortAbilities(list, GameEnum.Parameter.DEFENSE, characterInfo, this._userCharacterInfo);
			// Starts with ABILITY_SET_MAX empty entries so that slots without a candidate are sent
			// as empty; filling up to slot 5 needs that maximum to be at least 6.
			List<AbilitySetAbilitiesDto> result = new List<AbilitySetAbilitiesDto>();
			for (int i = 0; i < GameDefine.ABILITY_SET_MAX; i++)
			{
				result.Add(AbilityHelper.GetAbilitySetAbilitiesDto(i, string.Empty));
			}
			int slot = 0;
			// Health fills slots 0–1, attack 2–3 and defense 4–5, matching the pairs in
			// SelectedParameter; with a single health candidate, slot 1 stays empty.
			foreach (UserAbilityInfo userAbilityInfo in healthAbilities)
			{
				result[slot] = AbilityHelper.GetAbilitySetAbilitiesDto(slot, userAbilityInfo.abilityId);
				slot++;
				if (slot == 2)
				{
					break;
				}
			}
			// Each group restarts at its fixed first slot, however many slots the group before it
			// filled.
			slot = 2;
			foreach (UserAbilityInfo userAbilityInfo in attackAbilities)
			{
				result[slot] = AbilityHelper.GetAbilitySetAbilitiesDto(slot, userAbilityInfo.abilityId);
				slot++;
				if (slot == 4)
				{
					break;
				}
			}
			slot = 4;
			foreach (UserAbilityInfo userAbilityInfo in defenseAbilities)
			{
				result[slot] = AbilityHelper.GetAbilitySetAbilitiesDto(slot, userAbilityInfo.abilityId);
				slot++;
				if (slot == 6)
				{
					break;
				}
			}
			return result;
		}

		protected void CreateManagementWindow(UserAbilityInfo info, AbilityCharacterParameter param)
		{
			AbilityManagementWindow w = AbilityManagementWindow.Create(base.gameObject);
			// Closing through the single button also calls SetEnableInputAction(true).
			w.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, delegate
			{
				this.SetEnableInputAction(true);
				w.Close();
			}).SetAbility(info, param.UserCharacterInfo, param.SelectedIndex).SetOnSetEndAction(delegate(bool isPeel)
			{
				TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SEAL_PEEL);
				this._userCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(param.UserCharacterInfo.characterId);
				this._abilityTopView.UpdateSelectedAbility(null, this._userCharacterInfo, param.SelectedIndex);
				this.SetAllClearButton();
				this.SetEnableInputAction(true);
				w.Close();
			}).SetChangeButton(delegate
			{
				w.Close();
				this.EmptyClickAction(param.SelectedIndex);
			}).SetEnhanceButton(delegate
			{
				w.Close();
				this.CreateEnhanceWindow(info, param.SelectedIndex);
			}, info.level < GameDefine.ABILITY_LV_MAX);
			this.SetEnableInputAction(false);
			w.Open();
		}
	}
}
