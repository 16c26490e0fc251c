/*
 * Shows the card menu hub, where seven buttons each switch the home scene to a card-related
 * display, alongside a badge for newly obtained cards and an enhance-campaign label. OnStart wires
 * the buttons and hides the display. The enable coroutine builds a fade-slide-in sequence with the
 * buttons locked, refreshes the badge and campaign label, and binds the back key.
 * OnHomeEnableComplete plays that stored sequence, whose final callback unlocks the buttons, and
 * then plays the situation voice.
 */
using TalsaRa;
using DG.Tweening;
using GameEnum;
using Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
	public class CardTopDisplay : HomeDisplayBase
	{
		[SerializeField] private DalnomexButtonBase deck;
		[SerializeField] private DalnomexButtonBase list;
		[SerializeField] private DalnomexButtonBase enhance;
		[SerializeField] private DalnomexButtonBase sell;
		[SerializeField] private DalnomexButtonBase limitbreak;
		[SerializeField] private DalnomexButtonBase book;
		[SerializeField] private DalnomexButtonBase ability;
		[SerializeField] private UILabel cardCount;
		[SerializeField] private UISprite cardCountNoti;
		[SerializeField] private UILabel campaignLabel;
		[SerializeField] private UISprite campaignNoti;

		/// <summary>
		/// Built in OnHomeEnableStartCoroutine and played in OnHomeEnableComplete; it is null until
		/// the first enable, hence the null check there.
		/// </summary>
		Sequence animationSeq = null;

		/// <summary>
		/// 初期処理
		/// </summary>
		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.CARD_TOP);
			
			deck.onClick = this.OnClickDeck;
			list.onClick = this.OnClickList;
			enhance.onClick = this.OnClickEnhance;
			sell.onClick = this.OnClickSell;
			limitbreak.onClick = this.OnClickLimitBreak;
			book.onClick = this.OnClickBook;
			ability.onClick = this.OnClickAbility;
			
			SetActive(false);
		}

		/// <summary>
		/// 画面有効時の遷移コルーチン
		/// </summary>
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// Colliders stay off while the buttons fade in, so a tap cannot start a transition
			// mid-animation; the callback appended below turns them back on after every joined
			// tween has finished.
			SetButtonColloder(false);

			animationSeq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(new List<UIWidget>()
				{
					list.widget,
					limitbreak.widget,
					book.widget
				});
			// Join runs these slides in parallel with the grouped slide-in above rather than after
			// it, so all seven buttons animate together.
			animationSeq.Join( DalnomexCommonAnimation.CommonTransition.FadeSlideIn(deck.widget, DalnomexCommonAnimation.SlideDirection.LEFT) );
			animationSeq.Join( DalnomexCommonAnimation.CommonTransition.FadeSlideIn(enhance.widget, DalnomexCommonAnimation.SlideDirection.LEFT) );
			animationSeq.Join( DalnomexCommonAnimation.CommonTransition.FadeSlideIn(sell.widget, DalnomexCommonAnimation.SlideDirection.LEFT) );
			animationSeq.Join( DalnomexCommonAnimation.CommonTransition.FadeSlideIn(ability.widget, DalnomexCommonAnimation.SlideDirection.BOTTOM) );
			animationSeq.AppendCallback(() =>
				{
					SetButtonColloder(true);
				});

			SetCardCount();
			SetCampaign();

			DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager, 90);

			yield break;
		}

		/// <summary>
		/// 画面無効時の遷移コルーチン
		/// </summary>
		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
			yield break;
		}

		/// <summary>
		/// ボタンの押下設定
		/// </summary>
		/// <param name="enable">押下可否</param>
		private void SetButtonColloder(bool enable)
		{
			deck.enabledCollider = enable;
			list.enabledCollider = enable;
			enhance.enabledCollider = enable;
			sell.enabledCollider = enable;
			limitbreak.enabledCollider = enable;
			book.enabledCollider = enable;
			ability.enabledCollider = enable;
		}

		/// <summary>
		/// 新規取得カード数の設定
		/// </summary>
		private void SetCardCount()
		{
			var userCards = DalnomexDataManager.GetUser().GetUserCards();
			if ( userCards == null)
			{
				//カードを持っていない
				cardCount.enabled = false;
				cardCountNoti.enabled = false;
				return;
			}

			LocalSettingData localSettingInfo = DalnomexDataManager.GetLocalSetting();
			int count = 0;
			// Counts cards whose creation value is strictly later than the last recorded card-list
			// access; with lastAccessCardList 100 and cards created at 90, 100 and 150 the count
			// is 1, because 100 is not later than itself.
			foreach (var card in userCards)
			{
				if (localSettingInfo.lastAccessCardList < card.create)
				{
					count++;
				}
			}

			// The label and its sprite are hidden together here and for a null card list, so the
			// number never shows without its background.
			if (count == 0)
			{
				cardCount.enabled = false;
				cardCountNoti.enabled = false;
				return;
			}
			
			cardCount.enabled = true;
			cardCountNoti.enabled = true;
			cardCount.text = Utility.ConvertMaxQuantityText(99, count);
		}

		/// <summary>
		/// キャンペーンの設定
		/// </summary>
		private void SetCampaign()
		{
			// カードTOPのキャンペーン
			var info = DalnomexDataManager.GetMaster().GetCampaignInfo(CampaignType.ENHANCE);
			// An empty enhance-campaign list hides both the label and its sprite and skips the
			// layout work below.
			if(info.Count == 0)
			{
				campaignLabel.enabled = campaignNoti.enabled = false;
				return;
			}

			campaignLabel.text = CampaignHelper.GetCampaignText(info, CampaignHelper.ViewType.CARD);
			campaignLabel.MakePixelPerfect();
			// Sets the right anchor to the left anchor plus the rendered text width, truncated to
			// whole pixels, so the box fits the text: left 10 with a printed width of 120.7 gives
			// 130. The sprite's anchors are then refreshed so it follows the resized label.
			campaignLabel.rightAnchor.absolute = campaignLabel.leftAnchor.absolute + (int)campaignLabel.printedSize.x;
			campaignNoti.ResetAndUpdateAnchors();

			campaignLabel.enabled = campaignNoti.enabled = true;
		}

		/// <summary>
		/// 画面有効時の遷移後処理
		/// </summary>
		protected override void OnHomeEnableComplete()
		{
			if (animationSeq != null)
			{
				animationSeq.Play();
			}
			
			// 所感ボイス設定を参照して、特定のシチュエーション用に設定されているボイスがあるならそれを再生する
			SoundManager.PlayAssetVoice(DalnomexDataManager.GetMaster().GetSituationVoice(VoiceSituationType.CARD_TOP));
		}

		/// <summary>
		/// デッキボタン押下時処理
		/// </summary>
		public void OnClickDeck()
		{
			// Every click handler only asks the manager to switch to one target display, passing
			// no parameter; book opens CARD_ARCHIVE and ability opens ABILITY_TOP.
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DECK);
		}

		/// <summary>
		/// カード一覧ボタン押下時処理
		/// </summary>
		public void OnClickList()
		{
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_LIST);
		}

		/// <summary>
		/// カード強化ボタン押下時処理
		/// </summary>
		public void OnClickEnhance()
		{
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ENHANCE);
		}

		/// <summary>
		/// カード売却ボタン押下時処理
		/// </summary>
		public void OnClickSell()
		{
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_SELL);
		}

		/// <summary>
		/// 限界突破ボタン押下時処理
		/// </summary>
		public void OnClickLimitBreak()
		{
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_LIMITBREAK);
		}

		/// <summary>
		/// カード図鑑ボタン押下時処理
		/// </summary>
		public void OnClickBook()
		{
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ARCHIVE);
		}

		/// <summary>
		/// アビリティボタン押下時処理
		/// </summary>
		public void OnClickAbility()
		{
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP);
		}
	}
}
