/*
 * Plays through the battle continue flow using the live user and shop data. On enable it builds
 * battle info once, initializes the popup director, and looks up the revive shop item; if there is
 * none, the result becomes dropout. It repeats the popup sequence while _result stays SELECTING,
 * then sends a revive request on CONTINUE. Each popup step waits until its window reference
 * compares equal to null.
 */
using UnityEngine;
using System.Collections;
using Game;
using Home;

namespace Sandbox
{
	public class BattleUIContinuePopupTest : MonoBehaviour
	{
		public Sandbox.BattleDebugStarter debugBattler;

		///コンティニューダイアログ
		public UseQuartzWindow useQuartzWindowPrefab;
		public UseQuartzWindow.MessageType type;
		/// <summary>
		/// Cached after the first build so that enabling the component again reuses it instead of
		/// adding another BattleInfoProvider.
		/// </summary>
		private BattleInfo battleInfo;

		/// <summary>
		/// Serialized so the current state shows in the inspector. While it is SELECTING,
		/// BattleStart keeps reopening the popups.
		/// </summary>
		[SerializeField]
		private ContinueConfirmResult _result;
		private enum ContinueConfirmResult
		{
			SELECTING = 0,
			DROPOUT,
			CONTINUE,
		}

		void OnEnable()
		{
			StartCoroutine(BattleStart());
		}

		private IEnumerator BattleStart()
		{
			if (battleInfo == null) {
				var infoBuilder = gameObject.AddComponent<BattleInfoProvider>();

				yield return infoBuilder.BuildBattleDataCoroutine();

				battleInfo = infoBuilder.Info;
			}
			TalsaRa.MonoBehaviourExtendSingleton<BattlePopupDirector>.Instance.Initialize(battleInfo.fixedInfo, battleInfo.executeInfo);
			Network.ShopItemInfo continueInfo = DalnomexDataManager.GetMaster().GetShopInfo(GameEnum.ShopType.REVIVE);
			if (continueInfo == null) {
				Debug.LogError("コンティニュー？そんな商品ないよ");
				_result = ContinueConfirmResult.DROPOUT;
				yield break;
			}

			_result = ContinueConfirmResult.SELECTING;

			// A pass that does not set _result leaves it SELECTING, so the popups open again. This
			// happens when dropout is declined, after the shop path, or when the final confirm is
			// cancelled.
			while (_result == ContinueConfirmResult.SELECTING) {
				yield return StartCoroutine(_ContinuePopups(continueInfo.price));
			}

			if (_result == ContinueConfirmResult.CONTINUE) {
				yield return StartCoroutine(_DoContinue(continueInfo.price));
			}
			else {
				Debug.Log("諦めたっっぽい");
			}
		}

		private IEnumerator _ContinuePopups(int price)
		{
			Network.UserQuartzInfo userQuartzInfo = DalnomexDataManager.GetUser().quartzInfo;
			if (userQuartzInfo == null) {
				Debug.LogError("クオーツ持ってないよ");
				_result = ContinueConfirmResult.DROPOUT;
				yield break;
			}
			// Only the yes callback sets isYes. Both callbacks destroy the popup and null the
			// local, which is what the WaitUntil below polls.
			var isYes = false;
			UseQuartzWindow firstContinuePopup = Instantiate(useQuartzWindowPrefab) as UseQuartzWindow;
			firstContinuePopup.MoveParentWithLocalTransform(gameObject);
			firstContinuePopup.OpenWindow(gameObject, UseQuartzWindow.MessageType.BATTLE_CONTINUE, userQuartzInfo.all, price,
				() => {
				isYes = true;
				if (firstContinuePopup != null) {
					Destroy(firstContinuePopup.gameObject);
				}
				firstContinuePopup = null;
			},
				() => {
				if (firstContinuePopup != null) {
					Destroy(firstContinuePopup.gameObject);
				}
				firstContinuePopup = null;
			});

			yield return new WaitUntil(() => { return firstContinuePopup == null; });
			if (!isYes) {
				// Only a confirmed dropout changes _result; otherwise the sequence runs again.
				yield return TalsaRa.MonoBehaviourExtendSingleton<BattlePopupDirector>.Instance.OpenDropoutConfirm(
					(isDropout) => {
					if (isDropout) {
						_result = ContinueConfirmResult.DROPOUT;

					}
				},
					1
				);
				yield break;
			}
			// Example: with a price of 10 and 7 quartz held, this is false, so the shop path runs
			// and _result stays SELECTING.
			bool hasEnoughQuartz = (price <= userQuartzInfo.all);
			if (!hasEnoughQuartz) {
				yield return StartCoroutine(_ShopLinePopup(userQuartzInfo.all, price));
				yield break;
			}

			var isYesRealy = false;
			//最終確認ダイアログ
			var lastConfirmWindow = DalnomexCommonWindowBase.CreateCommonWindow(gameObject)
				.SetTitle<DalnomexCommonWindowBase>("確認")
				.SetMessage<DalnomexCommonWindowBase>("本当にコンティニューしますか？");
			lastConfirmWindow
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_YES, () => {
				isYesRealy = true;
				lastConfirmWindow.Close();
			})
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
				lastConfirmWindow.Close();
			});
			lastConfirmWindow.Open();
			// Neither button callback assigns null to lastConfirmWindow, so this wait ends only
			// when the window reference itself compares equal to null.
			yield return new WaitUntil(() => { return lastConfirmWindow == null; });

			if (!isYesRealy) {
				yield break;
			}

			_result = ContinueConfirmResult.CONTINUE;
		}

		/// <summary>
		/// つまった
		/// </summary>
		/// <returns>処理終了</returns>
		/// <param name="currentQuartz">持ち石</param>
		/// <param name="price">必要な石</param>
		private IEnumerator _ShopLinePopup(int currentQuartz, int price)
		{
			// Shows the short-quartz popup. On yes it opens a ShopBuyQuartz window and waits for
			// it. _result is never changed here, so the continue popups reopen afterwards.
			var isYes = false;

			#region ガチャした石が足りない
			UseQuartzWindow shortQuartzPopup = Instantiate(useQuartzWindowPrefab) as UseQuartzWindow;
			shortQuartzPopup.MoveParentWithLocalTransform(gameObject);
			shortQuartzPopup.OpenWindow(gameObject, UseQuartzWindow.MessageType.SHORT_QUARTZ_GACHA, currentQuartz, price, 
				() => {
				isYes = true;
				if (shortQuartzPopup != null) {
					Destroy(shortQuartzPopup.gameObject);
				}
				shortQuartzPopup = null;
			},
				() => {
				if (shortQuartzPopup != null) {
					Destroy(shortQuartzPopup.gameObject);
				}
				shortQuartzPopup = null;
			});
			yield return new WaitUntil(() => { return shortQuartzPopup == null; });
			if (!isYes) {
				yield break;
			}

			#endregion ガチャした石が足りない

			#region クオーツ不足 & 投入確認用ダイアログ.

			// The close callback destroys the popup's GameObject without nulling the local. The
			// wait below ends once Unity's null check sees the destroyed component.
			ShopBuyQuartz popup = new GameObject(typeof(ShopBuyQuartz).Name).AddComponent<ShopBuyQuartz>();
			popup.OpenWindow(gameObject);
			popup.OnCloseWindow = (ShopBuyQuartz.ResultState result) => {
				if (popup != null) {
					Destroy(popup.gameObject);
				}
			};

			yield return new WaitUntil(() => { return popup == null; });

			#endregion クオーツ不足 & 投入確認用ダイアログ.
		}

		private IEnumerator _DoContinue(int price)
		{
			Debug.Log("コンティニューする！！！！");
			// The callback only logs and returns true; success is read from IsSuccess after the
			// yield.
			Network.ShopReviveConnection connection = new Network.ShopReviveConnection(
				price, battleInfo.fixedInfo.token,
				(result) => {
				Debug.Log("result " + result);
				return true;
			});

			yield return connection;

			if (!connection.IsSuccess) {
				Debug.Log("しくった！");
				yield break;
			}

			Debug.Log("復活したぞおおおお！");
		}
	}
}
