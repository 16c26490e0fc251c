/*
 * Shows one end-content stage's detail panel: banner, icon, name, description, a progress gauge
 * and limit-break or evolution button tied to the stage's gate mission, the team's material item
 * counts, and a scrolling list of the other missions. Setup reads master and user data, fills
 * every part, then rebuilds the real list cells and the virtual cell list. Resetup looks the stage
 * up by id and reruns Setup between a fade-out and a fade-in, keeping the scroll position. The
 * gate mission chosen in Setup is what the button hands to the display.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Network;
using UnityEngine;

namespace Home.EndContent
{
	public class EndContentMapStage : MonoBehaviourExtend 
	{
		[SerializeField] private EndContentMapDisplay _display;

		[SerializeField] private UIPanel _panel;

		[SerializeField] protected ListDragArea _listDragArea;
		[SerializeField] protected ListDragObject _listDragObject;

		[SerializeField] private TextureAssetLoader _bannerTexture;
		[SerializeField] private TextureAssetLoader _stageIconTexture;
		[SerializeField] private UILabel _stageName;
		[SerializeField] private UILabel _stageDescription;
		[SerializeField] private UISprite _stageBorder;

		[SerializeField] private DalnomexButtonBase _limitbreakButton;
		[SerializeField] private UILabel _limitbreakLabel;
		[SerializeField] private UISprite _limitbreakSprite;
		[SerializeField] private UILabel _progressTitle;
		[SerializeField] private UILabel _progressLabel;
		[SerializeField] private UIProgressBar _progressGauge;

		[SerializeField] private EndContentMissionRealCell _realCellPrefab;

		[SerializeField] private UIWidget listTopWidget;
		[SerializeField] private UIWidget listBottomWidget;

        [SerializeField] private UIWidget _kirakira;

		private readonly int CREATE_REAL_CELL_COUNT = 6;
		private List<ListVirtualCellBase> _virtualCells = new List<ListVirtualCellBase>();

		[SerializeField] private List<EndContentMapStageItem> _ecItems;

		private EndContentMissionInfo _completeMission;
		/// <summary>
		/// Set once real cells exist; CreateRealCell skips rebuilding unless forced.
		/// </summary>
		private bool _isReadyRealCell = false;

		public bool listAreaScrollable
		{
			get
			{
				return _listDragArea.ScrollEnable;
			}
			set
			{
				_listDragArea.ScrollEnable = value;
			}
		}

		void Start()
		{
			// List insets come from the anchors of the top and bottom bounding widgets, each
			// adjusted by 5, with a 15 clip margin.
			ListAreaSizeChanger changer = new ListAreaSizeChanger(Mathf.Abs(listTopWidget.bottomAnchor.absolute - 5), Mathf.Abs(listBottomWidget.topAnchor.absolute + 5));
			changer.SetClipMargin(15.0f).ApplyTo(_listDragArea);

			_limitbreakButton.onClick = OnClickLimitbreakButton;

			// リストポジション初期化
			_listDragArea.centerAlignmentIfFit = true;
		}

		public void Setup(EndContentStageInfo stage)
		{
			if(stage == null)
			{
				return;
			}

			// Cleared first so a stage without a gate mission leaves the button with no mission.
			_completeMission = null;

			// Sequence 3 appends to the prefix's trailing 0, giving asset names ending in 03.
			_stageIconTexture.LoadAsset("img_ui_piece_ec-0" + stage.sequence);
			_bannerTexture.LoadAsset("img_ui_list_ec-stage-0" + stage.sequence);

			_stageName.text = stage.name;
			_stageDescription.text = stage.description;

			// 進捗状況を作る
			EndContentData ecData = DalnomexDataManager.GetEndContentData();
			List<EndContentMissionInfo> missions = DalnomexDataManager.GetMaster().GetEndContentMissions(stage.ecStageId);
			int detailCount = 0;
			int clearCount = 0;
			bool isEvolutionMission = false;
			bool isCompleteMissionExist = false;
			// clearCount counts every cleared mission in the stage; the gate mission (isComplete)
			// supplies the target. If several are flagged, the last sets the target and
			// _completeMission, while the evolution flag stays set if any was EVOLUTION.
			foreach(var mission in missions)
			{
				EndContentProgressMissionInfo ecMission = ecData.GetMission(mission.ecMissionId);
				if(ecMission != null && ecMission.isCleared)
				{
					clearCount++;
				}

				// ゲートとしての条件
				if(mission.isComplete)
				{
					if(mission.category == GameEnum.EcMissionCategory.EVOLUTION)
					{
						isEvolutionMission = true;
					}

					_completeMission = mission;
					detailCount = mission.detail.value;
					isCompleteMissionExist = true;
				}
			}

			// Capped so 5 cleared against a target of 3 shows 3/3 and a full gauge; a target of 0
			// gets gauge 0 instead of a division.
			clearCount = Mathf.Min(clearCount, detailCount);
			_progressLabel.text = string.Format("{0}/{1}", clearCount, detailCount);
			if(detailCount == 0)
			{
				_progressGauge.value = 0;
			}
			else
			{
				_progressGauge.value = (float)clearCount / (float)detailCount;
			}

			// Without a gate mission the progress parts and button are hidden and the description
			// widens to 460.
			SetLimitBreakModuleActive(isCompleteMissionExist);
			if(isCompleteMissionExist)
			{
				// アイテムは名称が長くなると見切れるので対策が必要
				_stageDescription.width = _stageBorder.width = 270;
				// Usable only when the target is met and this stage is the one being challenged in
				// its end content.
				SetLimitbreakButtonEnable(clearCount >= detailCount && stage.ecStageId == ecData.GetChallengingStage(stage.ecId));
			}
			else
			{
				_stageDescription.width = _stageBorder.width = 460;
			}

			if(isEvolutionMission)
			{
				_limitbreakSprite.spriteName = "img_ui_icon_evolution-s";
				_limitbreakLabel.text = Localize.Get("ec.map.stage.evo");
			}
			else
			{
				_limitbreakSprite.spriteName = "img_ui_icon_limitbreak-s";
				_limitbreakLabel.text = Localize.Get("ec.map.stage.lb");
			}

			// ECアイテム一覧
			var ecItemList = DalnomexDataManager.GetMaster().GetItemInfoList(GameEnum.ItemCategory.EC_MATERIAL);
			ecItemList.Sort((a, b) => a.sequence - b.sequence);

			int count = 0;
			// Matching items, in ascending sequence order, fill the fixed slots until they run
			// out; slots past the last match are not touched here.
			for(int i=0; i<ecItemList.Count; i++)
			{
				// チーム属性に合致するものを追加してく
				if(IsMatchTeam(stage, ecItemList[i]))
				{
					_ecItems[count++].Setup(ecItemList[i]);
				}

				if(count >= _ecItems.Count)
				{
					break;
				}
			}


			// 各セルを作る
			CreateRealCell(true);
			PrepareVirtualCell(stage);
		}

		private void SetLimitBreakModuleActive(bool isActive)
		{
			_limitbreakButton.gameObject.SetActive(isActive);
            _kirakira.gameObject.SetActive(isActive);
			_progressTitle.gameObject.SetActive(isActive);
			_progressLabel.gameObject.SetActive(isActive);
			_progressGauge.gameObject.SetActive(isActive);
		}

		public void Resetup(string ecStageId)
		{
			EndContentStageInfo stage = DalnomexDataManager.GetMaster().GetEndContentStageInfo(ecStageId);
			if(stage == null)
			{
				return;
			}

			StartCoroutine(_Resetup(stage));
		}

		private IEnumerator _Resetup(EndContentStageInfo stage)
		{
			// 非表示にする前に縦位置保存
			float scrollRate = _listDragArea.ScrollRatio;

			// Cellを非表示に
			yield return DalnomexCommonAnimation.CommonTransition.FadeZoomOut(GetCellWidgets()).Play().WaitForCompletion();

			// 再セットアップ
			Setup(stage);
			// Setup resets the list position through PrepareVirtualCell, so the saved ratio is
			// applied afterwards to restore it.
			_listDragArea.SetInitialize(scrollRate);
			// One frame passes before the visible cell widgets are gathered for the fade-in.
			yield return null;

			// Cellを再表示
			yield return DalnomexCommonAnimation.CommonTransition.FadeZoomIn(GetCellWidgets()).Play().WaitForCompletion();
		}

		private void CreateRealCell(bool force = false)
		{
			if(_isReadyRealCell && !force)
			{
				return;
			}

			// リスト初期化
			_listDragArea.ListClear();

			for(int i=0; i<CREATE_REAL_CELL_COUNT; i++)
			{
				_listDragArea.CellAdd(Instantiate(_realCellPrefab));
			}

			_isReadyRealCell = true;
		}

		private void PrepareVirtualCell(EndContentStageInfo ecStage)
		{
			_virtualCells.Clear();

			List<EndContentMissionInfo> missionList = DalnomexDataManager.GetMaster().GetEndContentMissions(ecStage.ecStageId);

			// Gate missions are skipped and each kept mission's index is its position among kept
			// ones: missions A, gate, B get 0 and 1.
			for(int i=0; i<missionList.Count; i++)
			{
                // isComplete はUIを出さない
				if(missionList[i].isComplete)
				{
					continue;
				}

				_virtualCells.Add(new EndContentMissionVirtualCell(_virtualCells.Count, missionList[i]));
			}

			_listDragArea.SetVirtualCellList(_virtualCells);
			_listDragArea.SortUpdate();

			_listDragArea.SetInitialize();
		}

		public void Enable()
		{
			// Alpha is zeroed before activation so the panel fades in from invisible.
			_panel.alpha = 0.0f;
			_panel.gameObject.SetActive(true);
			
			DOTween.To(() => _panel.alpha, (a) =>
			{
				_panel.alpha = a;
			},
			1.0f,
			DalnomexCommonAnimation.SHORT_DURATION
			).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE);
		}

		public void Disable()
		{
			_panel.gameObject.SetActive(false);
		}


		/// <summary>
		/// Enabled: full alpha, clickable, and _kirakira restarts from scale 1 and alpha 0, growing
		/// to 3 while fading in. Disabled: dimmed to 0.3, not clickable, _kirakira hidden.
		/// </summary>
		private void SetLimitbreakButtonEnable(bool enable)
		{
			if(enable)
			{
				_limitbreakButton.widget.alpha = 1.0f;
				_limitbreakButton.enabledCollider = true;

                _kirakira.transform.localScale = Vector3.one;
                _kirakira.alpha = 0.0f;
                _kirakira.gameObject.SetActive(true);
				_kirakira.transform.DOScale(3.0f, DalnomexCommonAnimation.SHORT_DURATION);
				DOTween.To(
					() => { return _kirakira.alpha; },
					(a) => { _kirakira.alpha = a; },
					1.0f, DalnomexCommonAnimation.SHORT_DURATION);
			}
			else
			{
				_limitbreakButton.widget.alpha = 0.3f;
				_limitbreakButton.enabledCollider = false;
                _kirakira.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Collects the container widgets of visible real cells, skipping cells of other types, for
		/// the fades in _Resetup.
		/// </summary>
		private List<UIWidget> GetCellWidgets()
		{
			var list = new List<UIWidget>();
			var realCells = _listDragObject.GetRealCellsInView();
			foreach(var cells in realCells)
			{
				foreach(var cell in cells)
				{
					var realCell = cell as EndContentMissionRealCell;
					if(realCell != null)
						list.Add(realCell.cellBaseWidget);
				}
			}

			return list;
		}

		/// <summary>
		/// Passes the gate mission from the last Setup, null when that stage had none.
		/// </summary>
		private void OnClickLimitbreakButton()
		{
			_display.OnClickEvolution(_completeMission);
		}

		/// <summary>
		/// True when the item's target team matches the end content's character team; a missing
		/// content or character record excludes the item.
		/// </summary>
		private bool IsMatchTeam(EndContentStageInfo stage, ItemInfo item)
		{
			EndContentInfo ecInfo = DalnomexDataManager.GetMaster().GetEndContentInfo(stage.ecId);
			if(ecInfo == null)
			{
				return false;
			}

			Network.CharacterInfo chara = DalnomexDataManager.GetMaster().GetCharacterInfo(ecInfo.characterId);
			if(chara == null)
			{
				return false;
			}

			return GameEnumExtend.IsMatch(item.effect.targetTeam, chara.team);
		}
	}
}
