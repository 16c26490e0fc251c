/*
 * Builds and drives the sortable ability list shared by the home screen's ability displays, and
 * opens the windows for sorting, selling, enhancing, managing and resetting abilities.
 * SetVirtualCell turns the user's abilities into virtual cells, tags each with the character
 * holding it, and lets a subclass disable or drop cells through _changeCellParameterAction.
 * UpdateCells rebuilds those cells and either shows them or shows the empty notice. Every window
 * goes through OpenWindow and CloseWindow, which turn list scrolling off and back on. Sell and
 * reset requests run as coroutines that wait for the server reply and then show a result, refresh
 * the list and call the caller's onEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnomex.Api;
using Network;
using UnityEngine;

namespace Home
{
	public class AbilityListDisplayBase : HomeDisplayBase
	{
		/// <summary>
		/// The base returns null, so list work here is skipped or needs a subclass that returns its
		/// own view; SetEnableInputAction checks for null, but most other methods use the view
		/// directly.
		/// </summary>
		protected virtual AbilityListViewBase ListView
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Passed to the enhance coroutine in StartEnhanceCroutine; it may be left null.
		/// </summary>
		protected Action OnConnectionEndAction
		{
			get;
			set;
		}

		/// <summary>
		/// Key under which the sort settings are loaded in InitSortParam and saved from the sort
		/// window, so each display keeps its own sort settings.
		/// </summary>
		protected virtual HomeSceneManager.DisplayState DisplayState
		{
			get
			{
				return HomeSceneManager.DisplayState.ABILITY_SETUP;
			}
		}

		public override void SetEnableInputAction(bool enable)
		{
			if (this.ListView == null || this.ListView.AbilityListDragArea == null)
			{
				return;
			}
			this.ListView.AbilityListDragArea.ScrollEnable = enable;
		}

		/// <summary>
		/// Leaves _inputCells null when there is no AbilityCharacterParameter or the user has no
		/// abilities, and UpdateCells treats that as an empty list.
		/// </summary>
		protected virtual void SetVirtualCell()
		{
			this._param = null;
			this._param = (this.Parameter.parameter as AbilityCharacterParameter);
			List<UserAbilityInfo> userAbilities = DalnomexDataManager.GetUser().GetUserAbilities();
			this._inputCells = null;
			if (this._param != null && userAbilities != null && userAbilities.Count > 0)
			{
				this.ListView.SetActiveDragArea(true);
				List<UserCharacterInfo> userCharacters = DalnomexDataManager.GetUser().GetUserCharacters();
				// Maps each ability id to the id of the character holding it, built from every
				// character's ability values.
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				foreach (UserCharacterInfo current in userCharacters)
				{
					if (current.ability.Values.Count > 0)
					{
						foreach (string abilityId in current.ability.Values)
						{
							dictionary.Add(abilityId, current.characterId);
						}
					}
				}
				// The filter and sort helper is given _sortParam, so a default is created if
				// InitSortParam has not run yet.
				if (this._sortParam == null)
				{
					this._sortParam = new AbilitySortParameter();
				}
				List<UserAbilityInfo> list = AbilityHelper.FilterAndSortAbilities(userAbilities, this._sortParam);
				int num = 0;
				this._inputCells = new List<TalsaRa.ListVirtualCellBase>();
				foreach (UserAbilityInfo userAbility in list)
				{
					// Abilities no character holds get a null character id, and the cell's IsSet
					// and FaceIconId treat that the same as an empty id.
					string text = (!dictionary.ContainsKey(userAbility.abilityId)) ? null : dictionary[userAbility.abilityId];
					AbilityListVirtualCell abilityListVirtualCell = new AbilityListVirtualCell(userAbility, text);
					// Lets a subclass mark the cell Disabled or IsDelete before it is added;
					// AbilityResetDisplay uses this to disable level 1 abilities.
					if (this._changeCellParameterAction != null)
					{
						this._changeCellParameterAction(abilityListVirtualCell);
					}
					// Only kept cells are numbered, so indexes have no gaps: with three sorted
					// abilities where the second is deleted, the first gets 0 and the third gets
					// 1.
					if (!abilityListVirtualCell.IsDelete)
					{
						abilityListVirtualCell.Index = num;
						this._inputCells.Add(abilityListVirtualCell);
						num++;
					}
				}
			}
		}

		/// <summary>
		/// scrollEnabled goes straight to UpdateView; the sell and reset coroutines pass false and
		/// the other callers pass true.
		/// </summary>
		protected void UpdateCells(bool scrollEnabled = true)
		{
			this.SetVirtualCell();
			if (this.ListView != null)
			{
				if (this._inputCells != null && this._inputCells.Count > 0)
				{
					this.ListView.SetActiveDragArea(true);
					this.ListView.HideNothingNoti();
					this.ListView.UpdateView(this._inputCells, this._sortParam, scrollEnabled);
				}
				else
				{
					this.ListView.SetActiveDragArea(false);
					this.ListView.ShowNothingNoti();
				}
			}
		}

		/// <summary>
		/// Loads the sort settings saved for this DisplayState, falls back to defaults, and sets
		/// the order and sort buttons to match.
		/// </summary>
		protected void InitSortParam()
		{
			this._sortParam = DalnomexDataManager.GetAbilitySortParameter(this.DisplayState);
			if (this._sortParam == null)
			{
				this._sortParam = new AbilitySortParameter();
			}
			this.ListView.SetOrderButtonView(this._sortParam.sortOrder);
			this.ListView.SetSortButtonView(this._sortParam.sortType);
		}

		/// <summary>
		/// The window's close action goes through CloseWindow, so list scrolling comes back when
		/// the error is dismissed.
		/// </summary>
		protected void CreateErrorWindow(string title, string message)
		{
			this._errorWindow = DalnomexCommonWindowBase.CreateCommonWindow(base.gameObject);
			this._errorWindow.OnCloseAction = delegate
			{
				this.CloseWindow(this._errorWindow);
			};
			this._errorWindow.SetTitle(title).SetMessage(message);
			this.OpenWindow(this._errorWindow);
		}

		/// <summary>
		/// Checks _errorWindow once per frame until it compares equal to null, then returns to the
		/// ability top screen.
		/// </summary>
		protected IEnumerator ErrorCorutine(string title, string message)
		{
			this.CreateErrorWindow(title, message);
			while (this._errorWindow != null)
			{
				yield return 0;
			}
			this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP, null, null, false);
			yield break;
		}

		/// <summary>
		/// Ignored while the list is animating; otherwise it moves the sort order to the next enum
		/// value, rebuilds the cells with it and then updates the order button.
		/// </summary>
		protected void OrderButtonAction()
		{
			if (this.ListView.IsPlayAnim)
			{
				return;
			}
			if (this._sortParam == null)
			{
				this._sortParam = new AbilitySortParameter();
			}
			this._sortParam.sortOrder = Utility.NextEnumValue(this._sortParam.sortOrder);
			this.UpdateCells(true);
			this.ListView.SetOrderButtonView(this._sortParam.sortOrder);
		}

		/// <summary>
		/// The sort window is seeded with _sortParam, so a default is created first if none exists.
		/// </summary>
		protected void SortButtonAction()
		{
			if (this._sortParam == null)
			{
				this._sortParam = new AbilitySortParameter();
			}
			this.CreateSortWindow();
		}

		/// <summary>
		/// OK takes the window's parameter, saves it under DisplayState and closes the window; the
		/// close action then rebuilds the list with the new sort.
		/// </summary>
		private void CreateSortWindow()
		{
			this._sortWindow = AbilitySortWindow.Create(base.gameObject);
			this._sortWindow.OnCloseAction = delegate
			{
				this.UpdateCells(true);
			};
			this._sortWindow.SetSortParameter(this._sortParam).AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, delegate
			{
				this._sortParam = this._sortWindow.GetParam();
				DalnomexDataManager.SetAbilitySortParameter(this._sortParam, this.DisplayState);
				this.CloseWindow(this._sortWindow);
			});
			this.OpenWindow(this._sortWindow);
		}

		/// <summary>
		/// Cancel calls the window's own Close while its close action goes through CloseWindow; OK
		/// starts the enhance request for this ability.
		/// </summary>
		protected void CreateEnhanceWindow(UserAbilityInfo abilityInfo)
		{
			this._enhanceWindow = AbilityEnhanceWindow.Create(base.gameObject);
			this._enhanceWindow.OnCloseAction = delegate
			{
				this.CloseWindow(this._enhanceWindow);
			};
			this._enhanceWindow.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, new Action(this._enhanceWindow.Close)).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				this.StartEnhanceCroutine(abilityInfo.abilityId);
			}).SetAbility(abilityInfo).CheckAndButtonEnabled(abilityInfo);
			this.OpenWindow(this._enhanceWindow);
		}

		/// <summary>
		/// UpdateCells is passed as the bool callback, so the helper coroutine decides whether the
		/// rebuilt list may scroll.
		/// </summary>
		private void StartEnhanceCroutine(string abilityId)
		{
			base.StartCoroutine(AbilityHelper.EnhanceWindowCoroutine(this._enhanceWindow, this.manager, abilityId, new Action<bool>(this.UpdateCells), this.OnConnectionEndAction));
		}

		/// <summary>
		/// Sends the ids of all selected abilities together with their total selling value as one
		/// request.
		/// </summary>
		protected IEnumerator SellWindowCroutine(List<UserAbilityInfo> selectedList, Action onEnd)
		{
			List<string> abilityIds = new List<string>();
			foreach (UserAbilityInfo one in selectedList)
			{
				abilityIds.Add(one.abilityId);
			}
			AbilitySellResponseDto responseDto = null;
			// The callback returns false for a null reply; on a reply it updates checked missions
			// and keeps the reply so the code after the yield knows the sale went through.
			AbilitySellConnection connection = new AbilitySellConnection(abilityIds, AbilityHelper.GetSellingValue(selectedList), delegate(AbilitySellResponseDto dto, MissionCheckResponseDto dto2)
			{
				if (dto == null)
				{
					return false;
				}
				this.missionHelper.UpdateCheckedMission(dto2, true);
				responseDto = dto;
				return true;
			});
			yield return connection;
			// Without a stored reply nothing is shown, the list is not refreshed and onEnd is not
			// called.
			if (responseDto != null)
			{
				this.CreateResultWindow(Localize.Get("ability.sell.result.window.title"), Localize.Get("ability.sell.result.window.message"));
				this.UpdateCells(false);
				if (onEnd != null)
				{
					onEnd();
				}
			}
			yield break;
		}

		/// <summary>
		/// Confirmation for a sale with no rare abilities: the message shows the number selected
		/// and their total value, and OK starts the sale coroutine before closing this window.
		/// </summary>
		protected void CreateNotContainRareWindow(List<UserAbilityInfo> selectedList, Action onEnd)
		{
			DalnomexCommonWindowBase dalnomexCommonWindowBase = DalnomexCommonWindowBase.CreateCommonWindow(base.gameObject);
			dalnomexCommonWindowBase.SetTitle(Localize.Get("ability.sell.window.title")).SetMessage(Localize.Get("ability.sell", new object[]
			{
				selectedList.Count,
				AbilityHelper.GetSellingValue(selectedList)
			}), Color.white).SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				this.CloseWindow(dalnomexCommonWindowBase);
			}).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				base.StartCoroutine(this.SellWindowCroutine(selectedList, onEnd));
				dalnomexCommonWindowBase.Close();
			});
			this.OpenWindow(dalnomexCommonWindowBase);
		}

		/// <summary>
		/// Confirmation for a sale that includes rare abilities: the window is given the HR
		/// abilities among the selection, OK starts out inactive, and pressing it starts the sale
		/// only when the window's IsCheck is true.
		/// </summary>
		protected void CreateContainRareWindow(List<UserAbilityInfo> selectedList, Action onEnd)
		{
			AbilitySellRareWindow abilitySellRareWindow = AbilitySellRareWindow.Create(base.gameObject, selectedList, AbilityHelper.GetSpecifiedRareList(selectedList, GameEnum.AbilityRarity.HR), AbilityHelper.GetSellingValue(selectedList));
			abilitySellRareWindow.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				this.CloseWindow(abilitySellRareWindow);
			}).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				if (abilitySellRareWindow.IsCheck)
				{
					base.StartCoroutine(this.SellWindowCroutine(selectedList, onEnd));
					abilitySellRareWindow.Close();
				}
			}).SetOKButtonActive(false);
			this.OpenWindow(abilitySellRareWindow);
		}

		/// <summary>
		/// Small message window whose close action re-enables list scrolling through CloseWindow.
		/// </summary>
		protected void CreateResultWindow(string title, string message)
		{
			DalnomexCommonWindowBase w = DalnomexCommonWindowBase.CreateCommonWindow(base.gameObject);
			w.OnCloseAction = delegate
			{
				this.CloseWindow(w);
			};
			w.SetTitle(title).SetMessage(message).SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S);
			this.OpenWindow(w);
		}

		/// <summary>
		/// Turns off list scrolling before the window opens; CloseWindow is its counterpart and
		/// turns scrolling back on.
		/// </summary>
		protected void OpenWindow(DalnomexCommonWindowBase window)
		{
			this.SetEnableInputAction(false);
			window.Open();
		}

		protected void CloseWindow(DalnomexCommonWindowBase window)
		{
			this.SetEnableInputAction(true);
			window.Close();
		}

		/// <summary>
		/// Needs _param, since the window is given the parameter's character and SelectedIndex.
		/// </summary>
		protected void CreateManagementWindow(UserAbilityInfo info, bool isSet, bool isLevelMax)
		{
			AbilityManagementWindow abilityManagementWindow = AbilityManagementWindow.Create(base.gameObject);
			abilityManagementWindow.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, delegate
			{
				this.CloseWindow(abilityManagementWindow);
			}).SetAbility(info, this._param.UserCharacterInfo, this._param.SelectedIndex).SetOnSetEndAction(delegate(bool isPeel)
			{
				string sE = (!isPeel) ? DalnomexResourceDefine.SE.Common.SEAL_STICK : DalnomexResourceDefine.SE.Common.SEAL_PEEL;
				TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, sE);
				this._param.UserCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(this._param.UserCharacterInfo.characterId);
				this.UpdateCells(true);
				this.CloseWindow(abilityManagementWindow);
			}).SetSellButton(delegate
			{
				abilityManagementWindow.Close();
				List<UserAbilityInfo> list = new List<UserAbilityInfo>();
				list.Add(info);
				if (AbilityHelper.IsContainRare(list, GameEnum.AbilityRarity.R))
				{
					this.CreateContainRareWindow(list, null);
				}
				else
				{
					this.CreateNotContainRareWindow(list, null);
				}
			}, !isSet).SetEnhanceButton(delegate
			{
				abilityManagementWindow.Close();
				this.CreateEnhanceWindow(info);
			}, !isLevelMax);
			this.OpenWindow(abilityManagementWindow);
		}

		/// <summary>
		/// First step of a reset: OK opens the confirmation window built in
		/// CreatedResetConfirmWindow and closes this one.
		/// </summary>
		protected void CreateResetWindow(UserAbilityInfo abilityInfo, Action onEnd)
		{
			AbilityResetWindow abilityResetWindow = AbilityResetWindow.Create(base.gameObject);
			abilityResetWindow.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				this.CloseWindow(abilityResetWindow);
			}).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				this.CreatedResetConfirmWindow(abilityInfo, onEnd);
				abilityResetWindow.Close();
			}).SetAbility(abilityInfo);
			this.OpenWindow(abilityResetWindow);
		}

		/// <summary>
		/// Second step of a reset: the body comes from the AbilityResetConfirmContent prefab under
		/// Resources, and OK starts ResetCoroutine before closing the window.
		/// </summary>
		protected void CreatedResetConfirmWindow(UserAbilityInfo abilityInfo, Action onEnd)
		{
			GameObject content = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Window/AbilityResetConfirmContent"));
			DalnomexCommonWindowBase w = DalnomexCommonWindowBase.CreateCommonWindow(base.gameObject);
			w.AddContents(content);
			w.SetTitle(Localize.Get("ability.reset.confirm.window.title")).SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
			{
				this.CloseWindow(w);
			}).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
			{
				base.StartCoroutine(this.ResetCoroutine(abilityInfo, onEnd));
				w.Close();
			});
			this.OpenWindow(w);
		}

		/// <summary>
		/// Sends the reset request for one ability id; the callback keeps the reply only when it is
		/// not null.
		/// </summary>
		private IEnumerator ResetCoroutine(UserAbilityInfo abilityInfo, Action onEnd)
		{
			AbilityResetResponseDto responseDto = null;
			AbilityResetConnection connection = new AbilityResetConnection(abilityInfo.abilityId, delegate(AbilityResetResponseDto dto)
			{
				if (dto == null)
				{
					return false;
				}
				responseDto = dto;
				return true;
			});
			yield return connection;
			// On success, shows the result, rebuilds the list without scrolling and calls onEnd.
			if (responseDto != null)
			{
				this.CreateResultWindow(Localize.Get("ability.reset.success.window.title"), Localize.Get("ability.reset.success.window.message"));
				this.UpdateCells(false);
				if (onEnd != null)
				{
					onEnd();
				}
			}
			yield break;
		}

		/// <summary>
		/// Checked by ErrorCorutine to tell when the error window is gone.
		/// </summary>
		protected DalnomexCommonWindowBase _errorWindow;

		/// <summary>
		/// Cells from the last SetVirtualCell; null when there was no parameter or no abilities.
		/// </summary>
		protected List<TalsaRa.ListVirtualCellBase> _inputCells;

		protected AbilityCharacterParameter _param;

		protected AbilitySortParameter _sortParam;

		/// <summary>
		/// Subclass hook run on each new cell in SetVirtualCell before it is filtered by IsDelete.
		/// </summary>
		protected Action<AbilityListVirtualCell> _changeCellParameterAction;

		/// <summary>
		/// Kept so StartEnhanceCroutine can give the open enhance window to the helper coroutine.
		/// </summary>
		protected AbilityEnhanceWindow _enhanceWindow;

		private AbilitySortWindow _sortWindow;
	}
}
