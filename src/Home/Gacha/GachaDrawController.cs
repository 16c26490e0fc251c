/*
 * Runs one gacha draw from confirmation to result. DrawGacha stores the slot, then a confirm
 * window opens showing the matching currency and how much of it the user holds. Confirming either
 * opens the quartz purchase popup, when the slot's errCode says quartz is short, or starts a
 * coroutine that sends the draw request and passes the results to OnGachaDrawFinished. Every
 * close, cancel or purchase path ends in OnGachaDrawCancel. Start must have run before the
 * purchase popup is used, and DrawGacha must have set _slotStatus before any confirm callback
 * fires.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Dalnomex;
using Network;
using Dalnomex.Api;

namespace Home.Gacha
{
	public class GachaDrawController : MonoBehaviourExtend
	{
		public BuyMyCardConfirmWindow _buyMyCardConfirmPopup;
		[UnityEngine.SerializeField] private UseQuartzWindow _confirmWindow;

		private ShopBuyQuartz _buyQuartzPopup;

		private UserGachaSlotInfo _slotStatus;

		public System.Action<UserGachaResultInfo, UserArenaGachaInfo> OnGachaDrawFinished { get; set; }
		public System.Action OnGachaDrawCancel { set; get; }

		public System.Action OnBuyQuartzComplete { get; set; }

		private void Start()
		{
			// ShowBuyQuartzPopup uses this field directly, so it must not be called before Start
			// has run.
			this._buyQuartzPopup = WeakAddComponent<ShopBuyQuartz>(this.gameObject);
			// Closing the purchase popup always ends the draw flow through _OnQuartzPopupClosed,
			// whatever the purchase result.
			this._buyQuartzPopup.OnCloseWindow = _OnQuartzPopupClosed;
		}

		public void DrawGacha(UserGachaSlotInfo slotStatus)
		{
			// Kept for the confirm and exec steps, which run later from window callbacks.
			this._slotStatus = slotStatus;
			this._GachaDrawConfirm();
		}



		private void _GachaDrawConfirm()
		{
			// owned and cost go to the confirm window. itemId stays null for quartz draws.
			int owned = 0;
			int cost = this._slotStatus.price;
			string itemId = null;


			GachaSeriesInfo series = DalnomexDataManager.GetMaster().GetGachaSeriesInfo(this._slotStatus.gachaSeriesId);

			UseQuartzWindow.MessageType charge;
			// ARENA and TICKET read the held quantity of the first consumption item, and owned
			// stays 0 if the user has none of it. These two cases never compare owned with cost.
			// Other types use paid quartz when consumptions.paid_quartz is set, otherwise all
			// quartz, and pick the SHORT_ message when owned < cost. For example, 20 owned against
			// a cost of 25 gives SHORT_QUARTZ_GACHA.
			switch (series.gachaType) {
				case GameEnum.GachaType.ARENA:
					charge = UseQuartzWindow.MessageType.USE_ARENAMEDAL_GACHA;
					itemId = this._slotStatus.consumptions.item[0].item_id;
					UserItemInfo medals = DalnomexDataManager.GetUser().GetUserItem(itemId);
					if (medals != null)
						owned = medals.quantity;
					break;

				case GameEnum.GachaType.TICKET:
					charge = UseQuartzWindow.MessageType.USE_TICKET_GACHA;
					itemId = this._slotStatus.consumptions.item[0].item_id;
					UserItemInfo tickets = DalnomexDataManager.GetUser().GetUserItem(itemId);
					if (tickets != null)
						owned = tickets.quantity;
					break;

				default:
					if (this._slotStatus.consumptions.paid_quartz != null) {
						owned = DalnomexDataManager.GetUser().quartzInfo.paid;
						if (owned >= cost)
							charge = UseQuartzWindow.MessageType.USE_PAIDQUARTZ_GACHA;
						else
							charge = UseQuartzWindow.MessageType.SHORT_PAIDQUARTZ_GACHA;
					} else {
						owned = DalnomexDataManager.GetUser().quartzInfo.all;
						if (owned >= cost)
							charge = UseQuartzWindow.MessageType.USE_QUARTZ_GACHA;
						else
							charge = UseQuartzWindow.MessageType.SHORT_QUARTZ_GACHA;
					}
					break;
			}

			// The confirm button leads to _OnGachaConfirmFinished, and closing leads to
			// _OnGachaDrawClose.
			this._confirmWindow.OpenWindow(this.gameObject, charge, owned, cost, itemId,
				                        this._OnGachaConfirmFinished, this._OnGachaDrawClose);
		}



		private void _OnGachaConfirmFinished()
		{
			// The branch depends on the slot's errCode, not on the owned/cost check above, so a
			// SHORT_ message alone does not lead to the purchase popup.
			if (this._slotStatus.errCode == GameEnum.GachaErrCode.QUARTZ_INSUFFICIENT) {
				ShowBuyQuartzPopup ();
				return;
			}

			StartCoroutine(this._GachaDrawExec());
		}

		public void ShowBuyQuartzPopup()
		{
			this._buyQuartzPopup.OpenWindow(this.gameObject);
		}

		private void _OnGachaDrawClose()
		{
			if (this.OnGachaDrawCancel != null)
				this.OnGachaDrawCancel();
		}


		private void _OnQuartzPopupClosed(ShopBuyQuartz.ResultState state)
		{
			// On success OnBuyQuartzComplete fires first. OnGachaDrawCancel then fires in every
			// case, so the draw is not resumed here.
			if (state == ShopBuyQuartz.ResultState.SUCCESS) {
				if (this.OnBuyQuartzComplete != null)
					this.OnBuyQuartzComplete();
			}

			if (this.OnGachaDrawCancel != null)
				this.OnGachaDrawCancel();
		}


		private IEnumerator _GachaDrawExec()
		{
			GachaDrawConnection gachaDrawConnection = null;
			UserGachaResultInfo result = null;
			UserArenaGachaInfo arenaGacha = null;

			// Guards against the coroutine starting before DrawGacha has stored a slot.
			if (this._slotStatus == null) {
				UnityEngine.Debug.LogError("GachaSlotStatus required.");
				yield break;
			}


			// The coroutine yields on the connection object itself. result and arenaGacha are
			// assigned only inside the response callback.
			yield return gachaDrawConnection = new GachaDrawConnection (
				this._slotStatus.gachaSeriesId, this._slotStatus.gachaId, this._slotStatus.drawCount,
				(GachaDrawResponseDto response, MissionCheckResponseDto missionRes, GachaGetResponseDto gachaRes) => {
					// A null response skips the mission update and result creation, and reports
					// false to the connection.
					if (response == null)
						return false;

					// トップのボタンについてるアラート表示用
					GetComponentInParent<HomeSceneManager>().missionHelper.UpdateCheckedMission(missionRes, false);

					result = new UserGachaResultInfo(response);
					// arenaGacha stays null when there is no gachaRes, so OnGachaDrawFinished can
					// receive null as its second argument.
					if (gachaRes != null)
						arenaGacha = new UserArenaGachaInfo(gachaRes);
					return true;
				});


			// On failure neither OnGachaDrawFinished nor OnGachaDrawCancel fires.
			if (!gachaDrawConnection.IsSuccess)
				yield break;


			if (this.OnGachaDrawFinished != null)
				this.OnGachaDrawFinished(result, arenaGacha);
		}


		public void OnConfirmCancel()
		{
			// Closes and forgets the card-purchase confirm popup, if one is set, before reporting
			// the cancel.
			if (this._buyMyCardConfirmPopup != null) {
				this._buyMyCardConfirmPopup.Close();
				this._buyMyCardConfirmPopup = null;
			}
			
			// ガシャ画面に戻る.
			this._OnGachaDrawClose();
		}
	}
}
