/*
 * Shows a card's current level, predicted level after extra experience, level cap, experience
 * still needed and a fill gauge. Setup() blanks the panel. Setup(userCard, addExp) computes the
 * predicted level and fill, rewrites and resizes the labels, then passes the fill to
 * SetGaugeAbsolute.
 */
using TalsaRa;
using UnityEngine;
using Network;

namespace Home.Card
{
	/**
	* カード強化ページ: レベル表示UI
	*/
	public class CardEnhanceLevelModule : MonoBehaviourExtend
	{
		[SerializeField] UILabel remainningExpLabel;
		[SerializeField] UILabel remainningExpLabelAt;
		[SerializeField] UILabel currentLevel;
		[SerializeField] UILabel nextLevel;
		[SerializeField] UILabel maxLevel;
		[SerializeField] UISprite levelArrow;

		[SerializeField] UIWidget gaugeBase;
		[SerializeField] UISprite gauge;
		const int GAUGE_SIDE_MARGIN = 6;
		
		readonly string NONE_TEXT = "- - -";

		/**
		* 空にしておく
		*/
		public void Setup()
		{
			currentLevel.text = this.NONE_TEXT;
			this.gauge.enabled = this.levelArrow.enabled = this.maxLevel.enabled = this.nextLevel.enabled = this.remainningExpLabelAt.enabled = this.remainningExpLabel.enabled = false;
		}

		/** 
		 * 強化数値設定
		 * @param addExp 追加経験値、強化予想表示用
		 */
		public void Setup(UserCardInfo userCard, int addExp)
		{
			// The predicted level is capped at this maximum. At the cap, the gauge uses the
			// experience range of the level below instead.
			int maxLevel = userCard.GetCurrentMaxLevel();

			// 合計経験値
			int expAll = userCard.exp + addExp;

			// NEXTレベル
			int newLevel = Mathf.Min(maxLevel, CardExpDefine.GetLevel(userCard.masterCard, expAll));

			// ゲージ表示の上限下限の経験値を求める
			Tuple<int, int> curMinMax = ((newLevel == maxLevel) ? CardExpDefine.GetLevelMinMax(userCard.masterCard, newLevel - 1) : CardExpDefine.GetLevelMinMax(userCard.masterCard, newLevel));

			// ゲージの増加算出用(0-1) 1.0 -> fullsize(max)
			float gaugeDelta = 1.0f;
			if (curMinMax.Item1 <= expAll && curMinMax.Item2 >= expAll)
			{
				// For a range of 100..200 and expAll of 150 this gives 0.5. If expAll falls
				// outside the range, the fill stays 1.0.
				gaugeDelta = ((float)(expAll - curMinMax.Item1) / (float)(curMinMax.Item2 - curMinMax.Item1));
			}
			// MAX時の表示は満タンで固定
			if ((addExp != 0) && (maxLevel == newLevel))
			{
				gaugeDelta = 1.0f;
				// Pinning expAll to the top of the range makes the remaining label read 0 once the
				// preview reaches the cap.
				expAll = curMinMax.Item2;
			}

			// Update levels
			this.currentLevel.text = string.Format(Localize.Get("home.card_disp.card_level"), userCard.level);
			this.nextLevel.text = string.Empty + newLevel;
			this.maxLevel.text = "/" + maxLevel;

			// Update remainning label and at label
			this.remainningExpLabel.text = string.Empty + Mathf.Max(0, curMinMax.Item2 - expAll);
			this.remainningExpLabel.MakePixelPerfect();
			// MakePixelPerfect runs first so that printedSize matches the new text. The at-label
			// is re-anchored after this offset changes.
			this.remainningExpLabel.leftAnchor.absolute = -(int)this.remainningExpLabel.printedSize.x - 10;
			this.remainningExpLabelAt.ResetAndUpdateAnchors();

			// Update currentLevel label
			this.currentLevel.MakePixelPerfect();
			this.currentLevel.rightAnchor.absolute = (int)this.currentLevel.printedSize.x + 5;

			// Update nextLevel label
			this.nextLevel.MakePixelPerfect();
			this.nextLevel.rightAnchor.absolute = this.nextLevel.leftAnchor.absolute + (int)this.nextLevel.printedSize.x + 5;

			// Update maxLevel label
			this.maxLevel.ResetAndUpdateAnchors();

			SetGaugeAbsolute(gaugeDelta);

			// The gauge is left out here because SetGaugeAbsolute has already set its visibility.
			this.levelArrow.enabled = this.maxLevel.enabled = this.nextLevel.enabled = this.remainningExpLabelAt.enabled = this.remainningExpLabel.enabled = true;
		}

		private void SetGaugeAbsolute(float amount)
		{
			// Hide gauge when is zero
			if (amount == 0.0f)
			{
				this.gauge.enabled = false;
				return;
			}
			else
			{	// Clamp the gauge width to (the max value of gauge width) - (side margin * 2)
				// With gaugeBase.width 112 the track is 100. Amount 0.5 gives a gap of 50, so the
				// right anchor is -50. Amount 1.0 gives 0, which is clamped up to 6, so the side
				// margin remains.
				int gapToTurnBackPoint = Mathf.RoundToInt((1.0f - amount) * (this.gaugeBase.width - GAUGE_SIDE_MARGIN * 2));
				this.gauge.enabled = true;
				this.gauge.rightAnchor.absolute = -Mathf.Clamp(gapToTurnBackPoint, GAUGE_SIDE_MARGIN, this.gaugeBase.width - GAUGE_SIDE_MARGIN * 2);
			}
		}
	}
}
