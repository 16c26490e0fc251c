/*
 * Shows the supporter list on the quest setup screen and lets the player pick one supporter or
 * none. GetSuppoters fills supporters from a reserved list or from a SupporterListConnection
 * response. SetSuppoterList then sorts that list, builds one virtual cell per supporter and fades
 * the cells in, with busy set until the animation ends. SortSupporter orders supporters by rank
 * and then by access, and groups them by the stage's favoured and unfavoured attributes. The
 * change button cycles the details shown on the visible cells, and the update button fetches and
 * redraws the list.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using GameEnum;
using Dalnomex.Api;
using Network;
using UnityEngine;

namespace Home.Quest
{
	public class QuestSupportContent : QuestSelectContentBase
	{
		/// <summary>
		/// OnTapChange cycles through these in the order USER, SKILL, SUB and back to USER.
		/// </summary>
		public enum ShowType
		{
			/// <summary>
			/// ユーザ名、ランク表示
			/// </summary>
			USER,

			/// <summary>
			/// スキル発動条件など表示
			/// </summary>
			SKILL,

			/// <summary>
			/// フレンドコード、最終ログイン表示
			/// </summary>
			SUB
		}

		/// <summary>
		/// Number of real cells created for the list on the first build; the virtual cells are
		/// shown through them.
		/// </summary>
		private const int CELL_COUNT = 10;
		/// <summary>
		/// Delay in seconds before the fade-in starts when there is at least one supporter.
		/// </summary>
		private const float CELL_ANIMATION_INTERVAL = 0.6f;
		private delegate int SupporterSortDelegate(SupporterInfo a, SupporterInfo b);

		[SerializeField]
		private QuestSelectSupportRealCell suppoterPrefab;
		[SerializeField]
		private UISprite topLine;
		[SerializeField]
		private UISprite bottomLine;
		[SerializeField]
		private DalnomexButtonBase changeButton;
		[SerializeField]
		private DalnomexButtonBase updateButton;

		public ShowType showType { get; private set; }
		/// <summary>
		/// True while the list is being rebuilt and animated; taps on change and update are ignored
		/// and the change button's collider is off.
		/// </summary>
		public bool busy { get; private set; }
		public bool isCellAnimation { get; private set; }

		protected List<ListVirtualCellBase> virtualSuppoters;
		private List<SupporterInfo> supporters = new List<SupporterInfo>();
		/// <summary>
		/// Comparers tried in order by SortSupporterRank; a later one only decides ties left by the
		/// earlier ones.
		/// </summary>
		private static readonly List<SupporterSortDelegate> SORT_LIST = new List<SupporterSortDelegate>()
		{
			CompareByRank,
			CompareByTime
		};
		/// <summary>
		/// Lets exactly one selection through, either a supporter or the deck member, until
		/// SetupComplete sets it again.
		/// </summary>
		private bool isCanTap;

		public override SelectState selectState
		{
			get { return SelectState.SUPPORT; }
		}

		private void Start()
		{
			changeButton.onClick = OnTapChange;
			updateButton.onClick = OnTapUpdate;
			SetBusy(false);
		}

		public override IEnumerator SetupStart()
		{
			panel.enabled = true;
			panel.alpha = 0;
			showType = ShowType.USER;
			// The list area spans from the top line's bottom anchor to the bottom line's top
			// anchor, using absolute values of the anchor offsets.
			ListAreaSizeChanger listAreaSizeChanger = new ListAreaSizeChanger(
				Mathf.Abs(topLine.bottomAnchor.absolute - 5),
				Mathf.Abs(bottomLine.topAnchor.absolute));
			listAreaSizeChanger.ApplyTo(listArea);
			yield break;
		}

		/// <summary>
		/// サポーターリスト設定
		/// </summary>
		public override void SetupComplete()
		{
			if (questSelectDisplay.suppoterInfoCell != null)
			{
				questSelectDisplay.suppoterInfoCell.callback = SelectDeckMember;
			}

			// StartCoroutine needs an active GameObject, so the list is only built while this
			// object is active in the hierarchy.
			if (gameObject.activeInHierarchy) StartCoroutine(SetSuppoterList());

			if (!DalnomexDataManager.GetUser().tutorial.isCleared)
				PlayMainTutorial();

			isCanTap = true;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void EndTaskStart()
		{
			supporters.Clear();
			if (questSelectDisplay.suppoterInfoCell != null)
			{
				questSelectDisplay.suppoterInfoCell.callback = null;	
			}
			SetBusy(false);

			if (!DalnomexDataManager.GetUser().tutorial.isCleared)
			{
				TutorialController.HideController();
			}
		}

		/// <summary>
		/// サポーター取得
		/// </summary>
		public IEnumerator GetSuppoters(List<SupporterInfo> reservedSupporters = null)
		{
			supporters.Clear();

			// A non-empty reserved list is used as is and not copied, so the in-place Sort in
			// SortSupporter runs on the caller's list.
			if (reservedSupporters != null && reservedSupporters.Count > 0)
			{
				supporters = reservedSupporters;
				yield break;
			}

			// Returns without fetching when the deck has no value, then sends "0" as the deck id.
			// A null response or a null supporters array leaves the list empty.
			yield return new SupporterListConnection(
					questSelectDisplay.selectedData.selectDeck.GetValueOrDefault().ToString(), IsTutorial, false, dto =>
					{
						if (dto == null || dto.supporters == null)
						{
							return true;
						}

						foreach (SupporterListSupportersResponseData supporter in dto.supporters)
						{
							supporters.Add(new SupporterInfo(supporter));
						}

						return true;
					});
		}

		/// <summary>
		/// サポーターリスト表示
		/// </summary>
		private IEnumerator SetSuppoterList(bool isInit = true)
		{
			supporters = SortSupporter();

			questSelectDisplay.GetNotiController().Hide();
			SetBusy(true);
			isCellAnimation = true;
			listArea.ListClear();
			// Real cells are created only on the first build; later rebuilds reuse the ones
			// already in listArea.
			if (isInit)
			{
				for (int i = 0; i < CELL_COUNT; i++)
				{
					listArea.CellAdd(QuestSelectSupportRealCell.Initialize(suppoterPrefab, this, SelectHelper, LongPressHelper));
				}
			}

			virtualSuppoters = new List<ListVirtualCellBase>();
			for (int i = 0; i < supporters.Count; i++)
			{
				virtualSuppoters.Add(new QuestSelectSupportVirtualCell(i, supporters[i]));
			}

			listPanel.alpha = 0;
			listArea.SetVirtualCellList(virtualSuppoters);
			listArea.SortUpdate();
			listArea.SetInitialize();

			// Waits one frame so the list has laid out its cells before GetCellWidgets collects
			// them for the animation.
			yield return null;
			listArea.ScrollEnable = false;
			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetCellWidgets(), false);
			// An empty list gets a 0.3 s pause after the animation so the empty notice appears
			// late. Otherwise the cells wait CELL_ANIMATION_INTERVAL before they start.
			if (virtualSuppoters.Count == 0)
			{
				seq.AppendInterval(0.3f);
			}
			else
			{
				seq.PrependInterval(CELL_ANIMATION_INTERVAL);
			}

			seq.AppendCallback(() =>
			{
				// The empty-list notice hidden at the start of the rebuild is shown again only
				// when there are no supporters.
				if (virtualSuppoters.Count == 0)
				{
					questSelectDisplay.GetNotiController().Show(selectState);
				}

				SetBusy(false);
				listArea.ScrollEnable = true;
				isCellAnimation = false;
			});
			listPanel.alpha = 1;
			seq.Play();
		}

		private void SetBusy(bool busy)
		{
			this.busy = busy;
			if (busy)
			{
				changeButton.enabledCollider = false;
			}
			else
			{
				changeButton.enabledCollider = true;
			}
		}

		/// <summary>
		/// チェンジが押された場合
		/// </summary>
		private void OnTapChange()
		{
			if (busy)
			{
				return;
			}

			if (showType == ShowType.SKILL)
			{
				showType = ShowType.SUB;
			}
			else if (showType == ShowType.USER)
			{
				showType = ShowType.SKILL;
			}
			else
			{
				showType = ShowType.USER;
			}

			// Only the real cells on screen are switched; cells that scroll into view later are
			// not changed here.
			List<ListRealCellBase> cells = questSelectDisplay.GetRealCells(true);
			foreach (ListRealCellBase cell in cells)
			{
				QuestSelectSupportRealCell supporter = cell as QuestSelectSupportRealCell;
				if(supporter != null)
				{
					supporter.Show(showType);
				}
			}
		}

		/// <summary>
		/// 更新が押された場合
		/// </summary>
		private void OnTapUpdate()
		{
			if (busy)
			{
				return;
			}

			StartCoroutine(UpdateSupporterList());
		}

		/// <summary>
		/// サポーター更新
		/// </summary>
		private IEnumerator UpdateSupporterList()
		{
			// Fetches first and rebuilds after that, so the redraw sorts the fresh response.
			yield return StartCoroutine(GetSuppoters());
			yield return StartCoroutine(SetSuppoterList());
		}

		/// <summary>
		/// 変更ボタンポジション取得
		/// </summary>
		public Vector3 GetSubButtonPosition()
		{
			return changeButton.transform.localPosition;
		}

		/// <summary>
		/// サポーターヘルパー選択
		/// </summary>
		private void SelectHelper(QuestSelectSupportVirtualCell cell)
		{
			if (!isCanTap)
			{
				return;
			}
			// Locks further taps so a second tap cannot send another selection.
			isCanTap = false;
			questSelectDisplay.SelectHelper(cell.suppoter);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
		}

		/// <summary>
		/// 長押し
		/// </summary>
		private void LongPressHelper(QuestSelectSupportVirtualCell cell, int index)
		{
			// Passes the whole sorted list and the tapped index with the chosen supporter; this
			// does not use the isCanTap lock.
			questSelectDisplay.SelectCardDetail(cell.suppoter, supporters, true, ReturnQuestType.SUPPORTER_CARD_DETAIL, index);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.MOVE);
		}

		/// <summary>
		/// デッキメンバータップ時
		/// </summary>
		public void SelectDeckMember()
		{
			if (!isCanTap)
			{
				return;
			}
			isCanTap = false;
			// Null tells the display that the player picked no supporter.
			questSelectDisplay.SelectHelper(null);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
		}

		/// <summary>
		/// サポーターソート
		/// </summary>
		private List<SupporterInfo> SortSupporter()
		{
			if (supporters == null)
			{
				supporters = new List<SupporterInfo>();
			}

			// Rank goes high to low, and equal ranks put the larger access value first.
			supporters.Sort(SortSupporterRank);

			StageInfo stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(questSelectDisplay.selectedData.stageId);
			List<Attribute> advantageAttributes = stageInfo.advantageAttributes;
			List<Attribute> disadvantageAttributes = stageInfo.disadvantageAttributes;

			List<SupporterInfo> advantageList = new List<SupporterInfo>();
			List<SupporterInfo> disadvantageList = new List<SupporterInfo>();
			List<SupporterInfo> nonAdvantageList = new List<SupporterInfo>();

			// Each supporter goes into the first group whose attributes contain its main card's
			// attribute. An attribute listed as both advantage and disadvantage counts as
			// advantage.
			foreach (SupporterInfo supporter in supporters)
			{
				if (advantageAttributes.Contains(supporter.mainCard.masterCard.attribute))
				{
					advantageList.Add(supporter);
				}
				else if (disadvantageAttributes.Contains(supporter.mainCard.masterCard.attribute))
				{
					disadvantageList.Add(supporter);
				}
				else
				{
					nonAdvantageList.Add(supporter);
				}
			}

			// The final order is advantage, then neutral, then disadvantage, and the rank order
			// stays inside each group. For example, ranks 80 (disadvantage), 50 (neutral) and 30
			// (advantage) come out as 30, 50, 80.
			advantageList.AddRange(nonAdvantageList);
			advantageList.AddRange(disadvantageList);

			return advantageList;
		}

		/// <summary>
		/// 設定されたリストから比較を行い差分を返す
		/// </summary>
		private int SortSupporterRank(SupporterInfo a, SupporterInfo b)
		{
			foreach (SupporterSortDelegate func in SORT_LIST)
			{
				int result = func(a, b);
				if (result != 0)
				{
					return result;
				}
			}

			return 0;
		}

		/// <summary>
		/// ユーザーのランクで比較
		/// </summary>
		private static int CompareByRank(SupporterInfo a, SupporterInfo b)
		{
			// Descending by rank: a at rank 10 and b at rank 40 gives 30, so b is placed before a.
			return b.user.rank - a.user.rank;
		}

		/// <summary>
		/// ログイン時間で比較
		/// </summary>
		private static int CompareByTime(SupporterInfo a, SupporterInfo b)
		{
			if (a.user.access == b.user.access)
			{
				return 0;
			}
			if (a.user.access > b.user.access)
			{
				return -1;
			}
			return 1;
		}

		protected override IEnumerator PlayMainTutorialCoroutine()
		{
			yield return new WaitForSeconds(1.2f);

			// Points the tutorial at the first visible supporter cell; nothing is shown when there
			// are no cells.
			List<UIWidget> cells = GetCellWidgets();
			if (cells != null && cells.Count > 0)
			{
				UIWidget cell = cells[0];

				Transform t = TutorialController.Highlight.MaskTransform;
				t.position = cell.transform.position;

				Vector3 pos = t.localPosition;
				// The speech bubble sits 200 units below a point one unit under the mask position.
				Vector3 speakPos = new Vector3(pos.x, t.localPosition.y - 1, t.localPosition.z);
				UIWidget widget = suppoterPrefab.GetComponent<UIWidget>();

				TutorialController.OpenController(() =>
				{
					TutorialController.OpenSpeak(Localize.Get("tutorial.dalnomex.text.4"), speakPos.y - 200f, null, () =>
					{
						TutorialController.OpenHighlight(widget.width, widget.height, speakPos, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);
						TutorialController.SetActiveHighlightOutsideCollider(true);						
					});
					TutorialController.OpenHighlight(widget.width, widget.height, speakPos, TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);
				});
			}
		}
	}
}
