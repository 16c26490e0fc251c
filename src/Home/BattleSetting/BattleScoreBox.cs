/*
 * Fills the stage score panel from event data. A null event hides the whole panel. Otherwise each
 * call switches the ranking rows on or off and moves the panel's top edge to fit them. It then
 * swaps the boss label and the score label by event type and shifts the total score to match.
 * Last, it places the required-score text to the left of its anchor by the text's own printed
 * width. Each call sets every anchor it changes, so the panel can be refreshed with new data at
 * any time.
 */
using TalsaRa;
using Network;
using UnityEngine;
using DG.Tweening;
using GameEnum;

namespace Home.BattleSetting
{
	/// <summary>
	/// バトルソロ設定画面 獣神化クエスト選択画面でのスコアボード
	/// </summary>
	public class BattleScoreBox : MonoBehaviourExtend
	{
		//スコアボード拡張時のサイズ
		protected const int BOX_HEIGHT_SCORE = 28;
		protected const int BOX_HEIGHT_RANKING = 58;

		//スコア計算表示
		[SerializeField] private UISprite baseSprite = null;
		[SerializeField] private UILabel bossLabel = null;
		[SerializeField] private UILabel scoreLabel = null;
		[SerializeField] private UILabel totalScore = null;
		[SerializeField] private UILabel requireScore = null;
		[SerializeField] private UILabel rankLabel = null;
		[SerializeField] private UILabel ranking = null;

		public BattleScoreBox()
		{
		}
		/// ステージのスコアボードを表示設定する
		public void SetStageScore(EventDataInfo eventData, bool isRanking = false)
		{
			// 表示する情報がないときは非表示にする。
			if (eventData == null)
			{
				baseSprite.gameObject.SetActive(false);
				return;
			}
			baseSprite.gameObject.SetActive(true);

			// ランキング
			rankLabel.gameObject.SetActive(isRanking);
			ranking.gameObject.SetActive(isRanking);

			if (isRanking)
			{
				// With ranking rows shown, the top edge sits 30 px further out (276 against 246),
				// making room for the extra rows.
				baseSprite.topAnchor.absolute = 276;
			}
			else
			{
				baseSprite.topAnchor.absolute = 246;
				//ランキング非表示の時は仮
				ranking.text = "RANK VALUE";
			}

			// Applies the changed top offset now, so the panel is laid out for this call's ranking
			// state.
			baseSprite.UpdateAnchors();

			// 最終スコア
			if (eventData.eventType == GameEnum.EventType.BIG_BOSS)
			{
				bossLabel.gameObject.SetActive(true);
				scoreLabel.gameObject.SetActive(false);
				totalScore.leftAnchor.absolute = 126;
			}
			else
			{
				bossLabel.gameObject.SetActive(false);
				scoreLabel.gameObject.SetActive(true);
				totalScore.leftAnchor.absolute = 246;
			}
			totalScore.UpdateAnchors();
			totalScore.text = Localize.Get("home.quest.achievement_score.point", TalsaRa.Utility.ConvertCommaNumberString(eventData.score));

			// 必要スコア
			requireScore.text = Localize.Get("home.quest.achievement_score.point", TalsaRa.Utility.ConvertCommaNumberString(eventData.GetShortageScore()));
			// Resizes the label to its new text, so printedSize matches the number just set.
			requireScore.MakePixelPerfect();
			Vector2 reqscorePrintedSize = requireScore.printedSize;
			// The label's left edge goes its own width plus an 8 px gap left of the anchor target.
			// For example, a printed width of 100 gives floor(-100 - 8) = -108.
			requireScore.leftAnchor.absolute = Mathf.FloorToInt((-1 * reqscorePrintedSize.x - 8));
			requireScore.UpdateAnchors();
		}
	}
}
