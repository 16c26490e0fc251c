/*
 * Runs the tower battle-setting screen. It maps each SelectState to a tower content, restores the
 * selection from the incoming BattleSettingParameter, then on enable gets the tower status from a
 * passed DTO or a server request. After that it looks up the tower master, picks the normal or
 * big-boss background and colour, and loads the cyber background texture. The Select methods
 * switch content only once enabling has completed and set isSwitchable. CreateCurrentData packs
 * the current selection so another screen can return here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;
using Home.BattleSetting;
using Dalnomex.Api;

namespace Home.Tower
{
	public class TowerSettingDisplay : BattleSettingDisplayBase
	{
		[SerializeField] protected TowerFloorContent			floor;
		[SerializeField] protected TowerDeckContent				deck;
		[SerializeField] protected WinnerDeckContent			winnerDeck;
		[SerializeField] protected TowerFloorInfoContent		floorInfo;
		[SerializeField] protected TowerRankingContent			ranking;
		[SerializeField] protected TowerRewardContent			reward;
		[SerializeField] protected UIPanel						cyberPanelBg;
		[SerializeField] protected UICyberEffect				cyberPanelEffect;
		[SerializeField] protected UITexture					cyberBgTex;
		[SerializeField] protected TextureAssetLoader			cyberBgLoader;
		/// <summary>
		/// Status passed in by the caller; UpdateTowerStatus uses it once and clears it, so a later
		/// enable queries the server.
		/// </summary>
		private TowerGetByTowerIdResponseDto					_towerDto;

		private static readonly string CYBERBG_BASE_TEXT		= @"img_bg_ui-tower";
		private static readonly string CYBERBG_BASE_TEXT_BB		= @"img_bg_ui-bbtower";

		private static readonly Color32 CYBERCOLOR_TOWER		= new Color32(0, 206, 184, 255);
		private static readonly Color32 CYBERCOLOR_BBTOWER		= new Color32(206, 0, 0, 255);

		protected override HomeSceneManager.DisplayState displayState
		{
			get	{ return HomeSceneManager.DisplayState.TOWER_SETTING; }
		}

		protected override GameEnum.BattleType battleType
		{
			get { return GameEnum.BattleType.TOWER; }
		}
		
		public string selectedTowerId { get; protected set; }
		
		public string currentTowerId { get; protected set; }

		public TowerRankRewardInfo resultReward { get; private set; }

		public TowerInfo			selectedTowerInfo { get; private set; }

		public bool IsChallengingPeriod
		{
			get
			{
				// False until BattleSettingEnableStart has loaded the tower info.
				if (selectedTowerInfo == null)
				{
					return false;
				}

				return selectedTowerInfo.IsChallengingPeriod;
			}
		}
		public bool isBigBossTower
		{
			get
			{
				if (selectedTowerInfo == null ||
				    selectedTowerInfo.towerType != GameEnum.TowerDisplayType.BB_TOWER)
				{
					return false;
				}

				return true;
			}
		}
		
		public List<Tuple<string, string>> tutorials
		{
			// Reads selectedTowerInfo without a null check, so it is only usable after enable has
			// loaded the tower info.
			get { return selectedTowerInfo.howToPlayList; }
		}

		protected override void SetDisplayConfig()
		{
			_contents = new Dictionary<SelectState, BattleSettingContentBase>()
			{
				{	SelectState.STAGE,		floor	}
			,	{	SelectState.DECK,		deck	}
			,	{	SelectState.STAGE_INFO,	floorInfo}
			,	{	SelectState.RANKING,	ranking }
			,	{	SelectState.REWARD,		reward	}
			,	{	SelectState.WINNER_DECK,winnerDeck}
			};
		}

		protected override void BattleSettingOnStart()
		{
			cyberPanelBg.gameObject.SetActive(false);
		}
		
		protected override void GetDisplayParams()
		{
			// Resets the selection first, so a missing or incomplete parameter leaves the STAGE
			// state with no tower chosen.
			base.GetDisplayParams();
			currentState = SelectState.STAGE;
			selectedTowerId = null;
			selectedWinnerDeck = null;
			resultReward = null;
			_towerDto = null;
			var param = Parameter.parameter as BattleSettingParameter;

			if (param == null || param.selectData == null || string.IsNullOrEmpty(param.selectData.towerId))
			{
				// With no tower id, enable later falls back to the current tower.
				return;
			}

			this.currentState = param.targetState;
			this.returnType = param.returnType;
			if (param.towerDto != null)
			{
				_towerDto = param.towerDto;
			}
			selectedTowerId = param.selectData.towerId;

			if (!string.IsNullOrEmpty(param.selectData.stageId))
			{
				selectedStageId = param.selectData.stageId;
			}

			if (param.selectData.selectDeck != null)
			{
				selectedUserDeck = param.selectData.selectDeck;
			}

			if (param.winnerDeck != null)
			{
				selectedWinnerDeck = param.winnerDeck;
			}
		}

		protected override IEnumerator BattleSettingEnableStart()
		{
			// Waits for the status so that currentTowerId is known before the id check.
			yield return StartCoroutine(UpdateTowerStatus());
			
			if (string.IsNullOrEmpty(selectedTowerId))
			{
				selectedTowerId = currentTowerId;
			}

			// A requested tower that differs from the current one sends the player back to the
			// title scene.
			if (selectedTowerId != currentTowerId)
			{
				DalnomexErrorUtility.ReturnToTitleScene();
				yield break;
			}
						
			selectedTowerInfo = DalnomexDataManager.GetMaster().GetTowerInfo(currentTowerId);
			if (selectedTowerInfo == null)
			{
				Debug.LogError("TowerMaster not found. " + currentTowerId);
				yield break;
			}

			rankTabs = selectedTowerInfo.rankTabs;
			
			selectedAreaId = selectedTowerInfo.areaId;
			string texName;
			if (selectedTowerInfo.towerType == GameEnum.TowerDisplayType.BB_TOWER)
			{
				texName = CYBERBG_BASE_TEXT_BB;
				backgroundType = HomeSceneManager.BackgroundType.BBTOWER;
				cyberPanelEffect.CyberColor = CYBERCOLOR_BBTOWER;
			}
			else
			{
				texName = CYBERBG_BASE_TEXT;
				backgroundType = HomeSceneManager.BackgroundType.TOWER;
				cyberPanelEffect.CyberColor = CYBERCOLOR_TOWER;
			}
			manager.ui.background.ChangeBackGround(backgroundType, false);

			cyberBgLoader.tweenEnable = false;
			// The load finishes later, so the callback checks the objects again before copying the
			// loaded texture into the material and sizing it to the background.
			cyberBgLoader.LoadAsset(texName, success =>
			{
				if (!success)
				{
					return;
				}

				if (cyberBgTex == null || cyberBgTex.material == null || homeManager == null || homeManager.backgroundController == null)
				{
					return;
				}

				cyberBgTex.material.mainTexture = cyberBgTex.mainTexture;
				Vector2 textureSize = homeManager.backgroundController.Get2DTextureSize();
				cyberBgTex.SetDimensions(Mathf.RoundToInt(textureSize.x), Mathf.RoundToInt(textureSize.y));
			});
			// Panel visibility is set right away from the current state and does not wait for the
			// texture.
			SetCyberTexBg(currentState);
		}

		protected override void BattleSettingEnableComplete()
		{
			isSwitchable = true;
		}
		
		protected override IEnumerator BattleSettingDisableStart()
		{
			yield break;
		}

		protected override void BattleSettingDisableComplete()
		{
			cyberPanelBg.gameObject.SetActive(false);
			
			// Detaches the texture from the material before the asset is unloaded.
			cyberBgTex.material.mainTexture = null;
			cyberBgLoader.Unload();
		}
		
		protected override void OnContentChange(SelectState target)
		{
			SetCyberTexBg(target);
		}

		protected void SetCyberTexBg(SelectState state)
		{
			// The cyber panel shows only for the floor list, ranking and floor info contents.
			switch (state)
			{
				case SelectState.STAGE:
				case SelectState.RANKING:
				case SelectState.STAGE_INFO:
					cyberPanelBg.gameObject.SetActive(true);
					break;
				default:
					cyberPanelBg.gameObject.SetActive(false);
					break;
			}
		}
		
		private IEnumerator UpdateTowerStatus()
		{
			currentTowerId = null;
			totalRank      = 0;
			totalScore     = 0;
			// A passed DTO fills the status without any network request.
			if (_towerDto != null)
			{
				currentTowerId = _towerDto.tower_id;
				totalRank      = _towerDto.total_rank;
				totalScore     = _towerDto.total_score;
				totalCount     = _towerDto.total_count;
				// The result reward is set only when the received reward has a name; otherwise it
				// stays null from GetDisplayParams.
				if (_towerDto.received_rank_reward != null && !string.IsNullOrEmpty(_towerDto.received_rank_reward.name))
				{
					resultReward = new TowerRankRewardInfo(_towerDto.received_rank_reward.name, _towerDto.received_rank_reward.rewards);
				}

				_towerDto = null;
				yield break;
			}

			TowerGetCurrentConnection connection = new TowerGetCurrentConnection(
				selectedTowerId,
				(dto =>
				{
					// A null response leaves the reset values in place and returns false to the
					// connection.
					if (dto == null)
					{
						return false;
					}

					currentTowerId = dto.tower_id;
					totalRank      = dto.total_rank;
					totalScore     = dto.total_score;
					totalCount     = dto.total_count;
					if (dto.received_rank_reward != null && !string.IsNullOrEmpty(dto.received_rank_reward.name))
					{
						resultReward = new TowerRankRewardInfo(dto.received_rank_reward.name, dto.received_rank_reward.rewards);
					}
					return true;
				})
			);
			yield return connection;

			// If the request fails, currentTowerId stays null for the checks in
			// BattleSettingEnableStart.
			if (!connection.IsSuccess)
			{
				yield break;
			}

			yield return null;
		}

		public void SelectTowerTop()
		{
			if (!isSwitchable)
			{
				return;
			}

			// Going back to the floor list always resets the difficulty to NORMAL.
			selectedDifficulty = GameEnum.Difficulty.NORMAL;
			StartCoroutine(_ChangeContent(SelectState.STAGE));
		}

		public override void SelectStage(string stageId, GameEnum.Difficulty diffculty = GameEnum.Difficulty.NORMAL)
		{
			if (!isSwitchable)
			{
				return;
			}
			
			selectedStageId = stageId;
			selectedDifficulty = diffculty;
			StartCoroutine(_ChangeContent(SelectState.DECK));
		}
		
		public override void SelectStageInfo(string stageId, GameEnum.Difficulty diffculty = GameEnum.Difficulty.NORMAL, bool isBack = false)
		{
			if (!isSwitchable)
			{
				return;
			}
			
			selectedStageId = stageId;
			selectedDifficulty = diffculty;

			// A fresh selection resets the floor info tab, while going back keeps the tab that was
			// showing.
			if (!isBack)
			{
				var floorInfoContent = _contents[SelectState.STAGE_INFO] as TowerFloorInfoContent;
				floorInfoContent.InitTabIndex();
			}

			StartCoroutine(_ChangeContent(SelectState.STAGE_INFO));
		}

		public override void SelectTotalRanking()
		{
			if (!isSwitchable)
			{
				return;
			}
			
			StartCoroutine(_ChangeContent(SelectState.RANKING));
		}
		
		public override void SelectReward()
		{
			if (!isSwitchable)
			{
				return;
			}
			
			StartCoroutine(_ChangeContent(SelectState.REWARD));
		}
		
		public override void SelectDeckChange()
		{
			if (!isSwitchable)
			{
				return;
			}
			
			var returnData = CreateCurrentData(ReturnType.DECK);
			if (returnData != null && returnData.selectData != null)
			{
				// The return parameter carries no deck; the deck screen gets the current deck
				// through DeckDisplayParameter instead.
				returnData.selectData.selectDeck = null;
			}

			var deckDisplayParam = new Home.Card.CardDeckDisplay.DeckDisplayParameter(selectedUserDeck);
			deckDisplayParam.fromDisplay = HomeSceneManager.DisplayState.TOWER_SETTING;
			deckDisplayParam.returnParameter = returnData;
		
			
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DECK, deckDisplayParam);
		}

		public override BattleSettingParameter CreateCurrentData(ReturnType type)
		{
			var battleSettingDto = new BattleSettingDto()
			{
				towerId		= this.selectedTowerId,
				areaId		= this.selectedAreaId,
				stageId		= this.selectedStageId,
				difficulty	= this.selectedDifficulty,
				selectDeck  = this.selectedUserDeck,
				suppoter	= this.selectedSupporter,
			};
			// Records the current state so that returning restores the same content; the winner
			// deck is attached separately.
			var param = new BattleSettingParameter(currentState, battleSettingDto, type);
			param.SetWinnerDeck(selectedWinnerDeck);
			return param;
		}
	}
}
