/*
 * Drives the event top screen. Start routes button and material-container clicks through private
 * handlers to public Action fields, and hands the key visual container to the scroll controller.
 * OnStart is a coroutine that stores the event data and sets the term panel. It dims or enables
 * the quest button, starts the background load, and chooses which score panel to show. It then
 * anchors the system buttons under that panel, waits for the key visual and background, and
 * finally sizes the scroll drag area. OnDisplayEnableComplete starts auto-scroll afterwards, and
 * Reset stops the promotion text animation.
 */
#define UNITY_ANDROID

using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Network;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using Dalnomex;

namespace Home.Event
{
// ----------------------------------------------------------------------------
// イベント画面

public class QuestEventView : TalsaRa.MonoBehaviourExtend
{
	[SerializeField] private GameObject _keyVisualContainer;
	[SerializeField] private EventTopScrollController _scrollController;
	[SerializeField] private TextureAssetLoader _bg;
	[SerializeField] private EventTerm _eventTermPanel;
	[SerializeField] private DalnomexButtonBase _goQuestButton;
	[SerializeField] private UISprite _goQuestNotiBase;
	[SerializeField] private UILabel _goQuestNotiText;
	[SerializeField] private EventMaterialContainer _materialContainer;
	[SerializeField] private EventTotalScoreContainer _totalScore;
	[SerializeField] private EventBigBossContainer _bigBossScore;
	[SerializeField] private UIWidget _systemButtonContainer;
	[SerializeField] private DalnomexButtonBase _HowToPlayButton;
	[SerializeField] private DalnomexButtonBase _hintButton;
	[SerializeField] private DalnomexButtonBase _rewardButton;
	[SerializeField] private DalnomexButtonBase _missionButton;

	/// <summary>
	/// Set by OnStart and read by isExchangeable, so OnStart must run before any exchangeability
	/// check.
	/// </summary>
	private EventDataInfo _eventInfo;
	private List<ListVirtualCellBase> _cellList;
	/// <summary>
	/// Assigned by the owning screen; the click handlers read these fields at click time, so
	/// reassigning one takes effect without rewiring the buttons.
	/// </summary>
	public Action GoExchange;
	public Action GoBoxGacha;
	public Action GoQuest;
	public Action HowToPlay;
	public Action Hint;
	public Action OpenScoreRewardWindow;
	public Action Mission;

	public Action GoRankingReward;

	// Use this for initialization
	void Start ()
	{
		_materialContainer.OnExchangeButtonClickHandler = GoExchangeOnClick;
		_materialContainer.OnBoxGachaButtonClickHandler = GoBoxGachaOnClick;
		_goQuestButton.onClick = GoQuestOnClick;
		_HowToPlayButton.onClick = HowToPlayOnClick;
		_hintButton.onClick = HintOnClick;
		_rewardButton.onClick = ScoreRewardOnClick;
		_missionButton.onClick = MissionOnClick;

		// SetScrollDragArea later reads this same container's UIPanel to find the top of the
		// scroll area.
		_scrollController.Initialize(_keyVisualContainer);
	}

	public IEnumerator OnStart(EventTopDisplay top, EventDataInfo eventInfo)
	{
		_eventInfo = eventInfo;
		// The event id is used as the exchange id; 0 comes back when no exchange matches.
		ulong exchangeLimit = GetExchangeLimit(_eventInfo.eventId);
		_eventTermPanel.SetTerm(_eventInfo.term, exchangeLimit);
		// A finished event gets a quest button dimmed to alpha 0.4 and disabled, and passing null
		// to SetPromotionText hides the notification.
		if (eventInfo.term.IsFinished)
		{
			_goQuestButton.GetComponent<UISprite>().alpha = 0.4f;
			_goQuestButton.Disable();
			SetPromotionText(null);
		}
		else
		{
			_goQuestButton.GetComponent<UISprite>().alpha = 1.0f;
			_goQuestButton.Enabled();
			SetPromotionText(eventInfo.promotionTexts);
		}
		// The load callback sets the flag whatever the result, so a failed load still lets OnStart
		// reach its end.
		bool bgfinished = false;
		_bg.LoadAsset(_eventInfo.backgroundId, (bool result)=>{
			bgfinished=true;
		});
		_materialContainer.SetData(eventInfo);
		bool useScoreReward = eventInfo.hasScoreRewards;
		// Three layouts: BIG_BOSS shows the big-boss panel even when score rewards exist;
		// otherwise score rewards show the total-score panel; otherwise neither is shown. In every
		// case the system buttons anchor 19 to 67 units below the bottom edge of the lowest
		// visible panel.
		if (eventInfo.eventType == GameEnum.EventType.BIG_BOSS || useScoreReward)
		{

			if (eventInfo.eventType == GameEnum.EventType.BIG_BOSS)
			{
				_totalScore.gameObject.SetActive(false);
				_bigBossScore.gameObject.SetActive(true);
				_bigBossScore.SetData(eventInfo);
				_systemButtonContainer.bottomAnchor.Set(_bigBossScore.transform, 0, -67);
				_systemButtonContainer.topAnchor.Set(_bigBossScore.transform, 0, -19);
				_systemButtonContainer.ResetAndUpdateAnchors();
			}
			else
			{
				_totalScore.gameObject.SetActive(true);
				_totalScore.SetData(eventInfo);
				_bigBossScore.gameObject.SetActive(false);
				_systemButtonContainer.bottomAnchor.Set(_totalScore.transform, 0, -67);
				_systemButtonContainer.topAnchor.Set(_totalScore.transform, 0, -19);
				_systemButtonContainer.ResetAndUpdateAnchors();
			}
		}
		else
		{
			_totalScore.gameObject.SetActive(false);
			_bigBossScore.gameObject.SetActive(false);
			_systemButtonContainer.bottomAnchor.Set(_materialContainer.transform, 0, -67);
			_systemButtonContainer.topAnchor.Set(_materialContainer.transform, 0, -19);
			_systemButtonContainer.ResetAndUpdateAnchors();
		}
		_rewardButton.gameObject.SetActive(eventInfo.hasScoreRewards);
		_missionButton.gameObject.SetActive(eventInfo.hasEventMission);
    	// Without a reward button, the mission button takes the reward button's slot; with one, it
    	// sits 157 units to its left.
    	if (_missionButton.gameObject.activeSelf)
    	{
        	if (!_rewardButton.gameObject.activeSelf)
        	{
            	_missionButton.localPosition = _rewardButton.localPosition;
        	}
        	else
        	{
            	_missionButton.localPosition = _rewardButton.localPosition + new Vector3(-157, 0, 0);
        	}
    	}

		// The drag area is computed only after both loads finish and the anchors above have been
		// updated, because it reads world corners.
		yield return StartCoroutine(_scrollController.StartKeyVisualLoad(eventInfo));

		yield return new WaitUntil(()=>bgfinished);

		SetScrollDragArea();
	}

	public void OnDisplayEnableComplete()
	{
		_scrollController.StartKeyVisualAutoScroll();
	}

	public void Reset()
	{
		// Kills the looping promotion sequence, whose target SetPromotionText sets to this
		// transform; passing false stops it without completing it.
		DOTween.Kill(_goQuestNotiBase.transform, false);
	}

	private void SetScrollDragArea()
	{
		const int scrollMargin = 20; // 上部に補正用マージン20を足す

		UIPanel scrollPanel = _keyVisualContainer.GetComponent<UIPanel>();
		// worldCorners[1] is the panel's top-left and [0] the container's bottom-left. Both are
		// scaled by half the screen height. For example, top 300 and bottom 100 give 200 + 20 =
		// 220, and an inverted pair is clamped to 2 + 20 = 22.
		float scrollTop = scrollPanel.worldCorners[1].y * ScreenManager.ScreenHalfSize.y;
		float bottom = _systemButtonContainer.worldCorners[0].y * ScreenManager.ScreenHalfSize.y;

		float height = Mathf.Max(scrollTop - bottom, 2) + scrollMargin;
		_scrollController.SetDragArea(height);
	}

	/**
	 * @brief イベントに紐づいている交換の交換期限を取得する
	 */
	ulong GetExchangeLimit(string eventId)
	{
		// Linear scan of the master exchange list; the first id match returns its end time.
		var exchangeInfos = DalnomexDataManager.GetMaster().GetExchangeInfoList();
		foreach (var info in exchangeInfos)
		{
			if (info.exchangeId == eventId)
			{
				return info.detail.term.end;
			}
		}
		return 0;
	}

	/**
		交換可能なアイテムがあるかどうかをチェック
	*/
	bool isExchangeable()
	{
		// True as soon as one entry passes ExchangeableItem; an empty list gives false.
		foreach(ExchangeListInfo item in _eventInfo.exchangeList) {
			if(ExchangeableItem(item)) return true;
		}
		return false;
	}

	/**
		交換可能かどうか
	*/
	bool ExchangeableItem(ExchangeListInfo item) {
		// 在庫無しは map中に非表示にしているので 判定から除外する
		if ( 0 == item.stock ) return false; 

		// Every material needs stock at or above its quantity; for example, stock 3 against
		// quantity 5 rejects the item. An item with no materials passes.
		foreach (ExchangeListMaterialInfo mi in item.materials) {
			if (mi.stock < mi.quantity) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 交換クエストの説明文表示群をセット
	/// </summary>
	/// <param name="promoStrs"></param>
	private void SetPromotionText(List<string> promoStrs)
	{
		if (null == promoStrs || promoStrs.Count == 0)
		{
			_goQuestNotiBase.gameObject.SetActive(false);
			return;
		}

		// Stops tweens on the sprite before a new sequence is built.
		_goQuestNotiBase.DOKill();
		_goQuestNotiText.text = promoStrs[0];
		_goQuestNotiBase.gameObject.SetActive(true);

		Sequence seq = DOTween.Sequence();
		seq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(_goQuestNotiBase));
		// With several strings, each loop fades in, holds for 2 seconds, then fades out while
		// fading in again. Afterwards the callback swaps in the next string, wrapping to 0. With 3
		// strings the text runs 0, 1, 2, 0, 1, and so on. notiIndex lives in the closure, so it
		// persists across the endless loops (-1).
		if (promoStrs.Count > 1)
		{
			int notiIndex = 1;
			seq.AppendInterval(2.0f);
			seq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(_goQuestNotiBase));
			seq.Join(DalnomexCommonAnimation.CommonTransition.FadeIn(_goQuestNotiBase));
			seq.AppendCallback(()=>{
				_goQuestNotiText.text = promoStrs[notiIndex];
				notiIndex++;
				if (notiIndex >= promoStrs.Count)
				{
					notiIndex = 0;
				}
			});
			seq.SetLoops(-1);
		}
		// This target lets Reset find and kill the sequence.
		seq.target = _goQuestNotiBase.transform;
		seq.Play();

		// テキスト幅に合わせて表示エリアの長さを調整
		_goQuestNotiBase.leftAnchor.absolute = Mathf.CeilToInt(-(_goQuestNotiText.printedSize.x) - 20.0f);	// ベースのソースに幅の補強を足します
		_goQuestNotiBase.ResetAndUpdateAnchors();
	}

	/// <summary>
	/// These click handlers only forward to their Action through InvokeSafe.
	/// </summary>
	private void GoQuestOnClick()
	{
		GoQuest.InvokeSafe();
	}

	private void GoExchangeOnClick()
	{
		GoExchange.InvokeSafe();
	}

	private void GoBoxGachaOnClick()
	{
		GoBoxGacha.InvokeSafe();
	}

	private void HowToPlayOnClick()
	{
		HowToPlay.InvokeSafe();
	}

	private void HintOnClick()
	{
		Hint.InvokeSafe();
	}

	private void ScoreRewardOnClick()
	{
		OpenScoreRewardWindow.InvokeSafe();
	}
	private void MissionOnClick()
	{
		Mission.InvokeSafe();
	}


	#region BigBoss

	private void BigBossRankingRewardOnClick()
	{
		// Null-checked invoke of the ranking reward callback.
		if (GoRankingReward != null)
		{
			GoRankingReward.Invoke();
		}
	}
	
	#endregion
}

// ----------------------------------------------------------------------------

} // Home
