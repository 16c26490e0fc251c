/*
 * Runs the arena gacha screen: it gets gacha data, builds the banner list and content view, pages
 * between gachas, fires draws, and shows their results. The _isActionEnabled flag gates the input
 * handlers, and handlers that start asynchronous work switch it off. Input comes back through the
 * window-close callbacks, the end of ResultAnimations, ChangeViewType and _ChangeGachaDisplay.
 * _ChangeViewType switches between the top screen and the list or single result views by toggling
 * widgets. On enable, the data must load before banners preload and the menu is set up; on
 * disable, the caches and the Spine effect are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Loading;
using Dalnomex;
using Network;
using Home;
using TalsaRa;

namespace Home.Gacha
{
	/// <summary>
	///  ガチャ画面制御クラス.
	/// </summary>
	public class ArenaGachaDisplay : HomeDisplayBase
	{
		/// <summary>
		/// GACHA_TOP is the gacha selection screen, LIST_VIEW shows several draw results, and
		/// SINGLE_VIEW shows exactly one.
		/// </summary>
		public enum ViewType
		{
			GACHA_TOP,
			LIST_VIEW,
			SINGLE_VIEW,
		}
			
		#region Fields

		private const float ARROW_MARGIN = 20f;

		private	ViewType					_viewType;

		[SerializeField]
		private UIPanel _basePanel;
		[SerializeField]
		private DalnomexButtonBase _gachaTopBtn;
		[SerializeField]
		private ArenaContentView _contentView;
		[SerializeField]
		private DalnomexButtonBase _rewardListBtn;
		[SerializeField]
		private GachaFireButton _gachaOnceBtn;
		[SerializeField]
		private GachaFireButton _gachaMultiBtn;
		[SerializeField]
		private GachaFireButton _gachaRedrawBtn;
		[SerializeField]
		private ArrowAnimation _arrowAnim;
		[SerializeField]
		private UIWidget _gachaListView;
		[SerializeField]
		private RewardItemView _rewardItemView;
		[SerializeField]
		private RewardListContainer _rewardListView;
		[SerializeField]
		private GachaDrawController _drawCon;
		[SerializeField]
		private UISprite _itemFullMessage;
		[SerializeField]
		private GachaBannerList _bannerList;
		[SerializeField]
		private DalnomexButtonBase _leftBannerBtn;
		[SerializeField]
		private DalnomexButtonBase _rightBannerBtn;

		[SerializeField]
		private AppearanceListWindow _appearanceListWindow;

		private GachaDataHelper _gachaDataHelper;
		/// <summary>
		/// Every input handler returns early while this is false; it is written only through
		/// SetEnableInputAction.
		/// </summary>
		private bool _isActionEnabled;
		/// <summary>
		/// Kept between calls so that _ChangeViewType can show the item-full message on result
		/// views.
		/// </summary>
		private bool _isItemFull;

		// Prefabs
		private RareItemGetSpine _rareItemGetSpine;

		/// <summary>
		/// Captured on enable and used by the Android back key to return to the screen that opened
		/// this one.
		/// </summary>
		private HomeSceneManager.DisplayState _prevState;
		#endregion // Fields


		#region Function
		public override void OnStart()
		{
			SetActive(false);
			RegisterScene(HomeSceneManager.DisplayState.GACHA_ARENA);

			_gachaTopBtn.onClick = _OnClickGachaTopBtn;
			_rewardListBtn.onClick = _OnClickRewardListBtn;
			_leftBannerBtn.onClick = _MoveGachaRight;		// 矢印の表示と逆に遷移させる
			_rightBannerBtn.onClick = _MoveGachaLeft;		// 矢印の表示と逆に遷移させる

			// All three fire buttons share one handler; the pressed button's own slot status
			// decides what is drawn.
			_gachaOnceBtn.ClickAction = _OnClickGachaDrawBtn;
			_gachaMultiBtn.ClickAction = _OnClickGachaDrawBtn;
			_gachaRedrawBtn.ClickAction = _OnClickGachaDrawBtn;

			_drawCon.OnGachaDrawFinished = _OnGachaDrawFinished;
			// Cancelling a draw and closing the appearance list both only restore input, which
			// their openers had disabled.
			_drawCon.OnGachaDrawCancel = _OnCloseWindow;
			_appearanceListWindow.OnCloseWindow = _OnCloseWindow;
			// Arrow x is half the screen width minus half the right button's width minus the
			// margin, e.g. 568 - 80/2 - 20 = 508.
			var arrowPos = ScreenHalfSize.x - _rightBannerBtn.widget.width / 2 - ARROW_MARGIN;
			_arrowAnim.SetStartPosition(arrowPos);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			SceneLoadingManager.Show();
			// The panel stays transparent until OnHomeEnableComplete sets its alpha back to 1.
			_basePanel.alpha = 0f;

			manager.ui.backButton.ClickOverrideAction = _OnClickBackButton;
			// 初期化.
			_isItemFull = false;

			// Created once per enable and destroyed in OnHomeDisableComplete.
			if (_rareItemGetSpine == null) {
				_rareItemGetSpine = RareItemGetSpine.Create(gameObject);
			}

			yield return StartCoroutine(_LoadUserGachaInfo());
			// A failed load stops here, so no banner, menu or view setup runs.
			if (_gachaDataHelper == null) {
				Debug.LogError("GachaList could't update.");
				yield break;
			}
			_bannerList.SetGachaBanner(_gachaDataHelper);
			// Preloading must finish before _SetupMenuView, because SetGachaInfo only reads
			// already-cached textures.
			yield return StartCoroutine(_contentView.PreLoadBannerImage(_gachaDataHelper));
			yield return StartCoroutine(_SetupMenuView());
			_prevState = manager.currentState;
			_ChangeViewType(ViewType.GACHA_TOP);
			_arrowAnim.StartAnimation();

			SceneLoadingManager.Hide();
		}

		protected override void OnHomeEnableComplete()
		{
			_basePanel.alpha = 1f;
			// Paired with the unsubscribe in OnHomeDisableStartCoroutine so flicks are not handled
			// twice after re-entry.
			InputManager.Instance.FlickCallback += this.OnFlickEvent;

			// The back key is bound only when there is a real previous state to return to.
			if (_prevState != HomeSceneManager.DisplayState.NONE) {
				DalnomexAndroidBackKey.CreateKeyBindObject(gameObject, 90,
					false, () => manager.SwitchDisplayBlack(_prevState));
			}
		}

		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
			InputManager.Instance.FlickCallback -= this.OnFlickEvent;
			_contentView.ResetAnimation();
			yield break;
		}

		protected override void OnHomeDisableComplete()
		{
			_arrowAnim.KillAnimation();
			_bannerList.ClearBannerList();
			_rewardListView.ClearRewardList();
			_contentView.ClearBanners();

			Destroy(_rareItemGetSpine.gameObject);
			_rareItemGetSpine = null;
		}

		public override void SetEnableInputAction(bool enable)
		{
			_isActionEnabled = enable;
		}

		private void _OnClickGachaTopBtn()
		{
			if (!_isActionEnabled) {
				return;
			}
			SetEnableInputAction(false);
			// Hands the loaded helper to the regular gacha screen; _LoadUserGachaInfo accepts a
			// helper the same way, which avoids reloading the list.
			var nextParam = new GachaDisplayParameter(_gachaDataHelper);
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA, nextParam);
		}

		private void _OnClickRewardListBtn()
		{
			if (!_isActionEnabled) {
				return;
			}
			SetEnableInputAction(false);
			// Input is restored by _OnCloseWindow through the window's OnCloseWindow callback.
			_appearanceListWindow.OpenWindow(gameObject, _gachaDataHelper.SelectedGachaSeriesId, false);
		}

		private void _OnClickGachaDrawBtn(GachaFireButton btn)
		{
			if (!_isActionEnabled) {
				return;
			}
			SetEnableInputAction(false);
			// Input is restored at the end of ResultAnimations or by _OnCloseWindow when the draw
			// is cancelled.
			_drawCon.DrawGacha(btn.GachaSlotStatus);
		}

		private void _OnGachaDrawFinished(UserGachaResultInfo resultInfo, UserArenaGachaInfo arenaGacha)
		{
			_gachaRedrawBtn.SetActive(false);
			_gachaDataHelper.UpdateArenaGachaStatus(arenaGacha);
			// A next gacha whose series is missing from master data sends the user back to the
			// title scene.
			if (resultInfo.nextGacha != null) {
				var gachaSeries = DalnomexDataManager.GetMaster().GetGachaSeriesInfo(resultInfo.nextGacha.gachaSeriesId);
				if (gachaSeries == null) {
					DalnomexErrorUtility.ReturnToTitleScene();
					return;
				}
			}
			// A draw with no rewards is treated as an error and also returns to the title scene.
			if (resultInfo.others.Count == 0) {
				DalnomexErrorUtility.ReturnToTitleScene();
				return;
			}
			// The reward count picks the view, e.g. 10 rewards give LIST_VIEW and 1 gives
			// SINGLE_VIEW.
			if (resultInfo.others.Count > 1) {
				_SetItemListView(resultInfo.others);
				_ChangeViewType(ViewType.LIST_VIEW);
			} else {
				_SetItemSingleView(resultInfo.others[0]);
				_ChangeViewType(ViewType.SINGLE_VIEW);
			}
			// _ChangeViewType above used the old flag, so the message is set again here from the
			// new result.
			_isItemFull = resultInfo.isItemFull;
			_itemFullMessage.gameObject.SetActive(_isItemFull);

			// _ChangeViewType hid the redraw button. It is re-activated here but kept hidden until
			// ResultAnimations calls ShowGachaButton.
			if (resultInfo.nextGacha != null) {
				_gachaRedrawBtn.SetActive(true);
				_gachaRedrawBtn.SetGachaButtonInfo(resultInfo.nextGacha, true);
				_gachaRedrawBtn.HideGachaButton();
			}

			StartCoroutine(ResultAnimations(resultInfo.others));
		}

		private IEnumerator ResultAnimations(List<UserGachaResultOthersInfo> rewards)
		{
			// In list view each reward appears in turn and plays its rare effect before the next
			// one starts; non-rare rewards pause briefly. Single view plays the effect and then
			// reveals the one reward.
			_rewardListView.SetupArenaRewardAnimation();
			if (_viewType == ViewType.LIST_VIEW) {
				for (int i = 0; i < rewards.Count; i++) {
					_rewardListView.ArenaRewardAppearAnimation(i);
					yield return StartCoroutine(_rareItemGetSpine.StartAnimation(rewards[i]));
				}
				yield return StartCoroutine(_rewardListView.WaitAnimationDone());
			}
			else {
				yield return StartCoroutine(_rareItemGetSpine.StartAnimation(rewards[0]));
				yield return StartCoroutine(_rewardItemView.DispItemReward());
			}

			// 戻るボタンも表示する.
			manager.ui.backButton.alpha = 1f;
			// リドロ一覧ボタン押下、排出アイテム一覧ボタン押下を可能状態にする.
			_gachaRedrawBtn.ShowGachaButton();
			// Input is enabled last, after the back and redraw buttons are visible again.
			SetEnableInputAction(true);
			manager.missionHelper.ShowCompleteNotification();
		}


		private void _OnClickBackButton()
		{
			if (!_isActionEnabled) {
				return;
			}
			// At the top screen, back leaves to the arena; in a result view it rebuilds the top
			// screen, and ChangeViewType re-enables input.
			if (_viewType == ViewType.GACHA_TOP) {
				manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA);
			} else {
				StartCoroutine(ChangeViewType(ViewType.GACHA_TOP));
			}
		}

		private void OnFlickEvent(InputManager.Direction flickDirection)
		{
			if (!_isActionEnabled) {
				return;
			}
			// Flicks page only on the top screen; a left flick moves to the next gacha index.
			switch (flickDirection) {
			case InputManager.Direction.LEFT:
				if (_viewType == ViewType.GACHA_TOP) {
					SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
					_MoveGachaLeft();
				}
				break;
			case InputManager.Direction.RIGHT:
				if (_viewType == ViewType.GACHA_TOP) {
					SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);
					_MoveGachaRight();
				}
				break;
			}
		}

		private void _OnCloseWindow()
		{
			SetEnableInputAction(true);
		}

		private void _MoveGachaLeft()
		{
			if (!_isActionEnabled) {
				return;
			}
			// When the index cannot move further, nothing happens and input stays enabled.
			// Otherwise the content slides out, and the callback rebuilds the menu for the new
			// index and slides it back in.
			if (_gachaDataHelper.IncreaseGachaIndex()) {
				SetEnableInputAction(false);
				_contentView.CloseContent(ArenaContentView.AnimationType.SWIPE_LEFT, delegate {
					ChangeGachaDisplay(ArenaContentView.AnimationType.SWIPE_LEFT);
				});
			}
		}

		private void _MoveGachaRight()
		{
			if (!_isActionEnabled) {
				return;
			}
			if (_gachaDataHelper.DecreaseGachaIndex()) {
				SetEnableInputAction(false);
				_contentView.CloseContent(ArenaContentView.AnimationType.SWIPE_RIGHT, delegate {
					ChangeGachaDisplay(ArenaContentView.AnimationType.SWIPE_RIGHT);
				});
			}
		}
		#endregion // Function

		#region Change view
		protected IEnumerator ChangeViewType(ViewType type)
		{
			// The panel is hidden while the view switches and the menu is rebuilt, then shown
			// before input returns.
			_basePanel.alpha = 0f;
			_ChangeViewType(type);
			yield return StartCoroutine(_SetupMenuView());
			_basePanel.alpha = 1f;
			SetEnableInputAction(true);
		}
		#endregion

		#region 表示向けの制御
		private void _ChangeViewType(ViewType type)
		{
			// The back button is made transparent on every switch; ResultAnimations makes it
			// visible after the result effects.
			manager.ui.backButton.alpha = 0;
			manager.ui.backButton.SetPosition(type == ViewType.GACHA_TOP);
			manager.ui.SetBackButtonActive(type != ViewType.GACHA_TOP);

			manager.ui.SetFooterActive(type == ViewType.GACHA_TOP);
			manager.ui.SetTitleActive(type == ViewType.GACHA_TOP);
			manager.ui.SetHelpActive(type == ViewType.GACHA_TOP);
			_gachaTopBtn.gameObject.SetActive(type == ViewType.GACHA_TOP);
			_gachaListView.gameObject.SetActive(type == ViewType.GACHA_TOP);
			// The redraw button is always hidden here; _OnGachaDrawFinished re-activates it when a
			// next gacha exists.
			_gachaRedrawBtn.SetActive(false);

			_rewardListView.gameObject.SetActive(type == ViewType.LIST_VIEW);
			_rewardItemView.gameObject.SetActive(type == ViewType.SINGLE_VIEW);

			_bannerList.gameObject.SetActive(type == ViewType.GACHA_TOP);
			// The item-full message shows only on result views and only when the last draw
			// reported a full inventory.
			_itemFullMessage.gameObject.SetActive(_isItemFull && type != ViewType.GACHA_TOP);

			_viewType = type;
		}

		private void _SetItemListView(List<UserGachaResultOthersInfo> others)
		{
			_rewardListView.SetupItemList(others);
		}

		private void _SetItemSingleView(UserGachaResultOthersInfo rInfo)
		{
			_rewardItemView.SetRewardInfo(rInfo);
		}

		#endregion // 表示向けの制御

		private void ChangeGachaDisplay(ArenaContentView.AnimationType direction)
		{
			StartCoroutine(_ChangeGachaDisplay(direction));
		}

		/// <summary>
		/// The menu is rebuilt while the content is off screen, then slides in from the same side.
		/// Input returns right after the slide-in starts.
		/// </summary>
		private IEnumerator _ChangeGachaDisplay(ArenaContentView.AnimationType direction)
		{
			yield return StartCoroutine(_SetupMenuView());
			_contentView.OpenContent(direction);
			SetEnableInputAction(true);
		}

		private IEnumerator _LoadUserGachaInfo()
		{
			// A helper passed in the display parameter is reused and switched to ARENA, which
			// skips the network request.
			var param = Parameter.parameter as GachaDisplayParameter;
			if (param != null && param.GachaDataHelper != null) {
				_gachaDataHelper = param.GachaDataHelper;
				_gachaDataHelper.ChangeGachaType(GachaDataHelper.SelectedType.ARENA);
				yield break;
			}
			GachaListConnection connection = null;
			UserGachaListInfo gachaStatus = null;
			// The response callback rejects a null payload, and otherwise succeeds only if every
			// series id exists in master data.
			yield return connection = new GachaListConnection(delegate (Dalnomex.Api.GachaListResponseDto dto) {
				if (dto == null) {
					return false;
				}
				gachaStatus = new UserGachaListInfo(dto);
				List<string> keys = gachaStatus.GetAllGachaSeriesId();
				return DalnomexDataManager.GetMaster().CheckGachaSeriesKeys(keys);
			});
			// On failure _gachaDataHelper is left unchanged.
			if (!connection.IsSuccess) {
				yield break;
			}
			_gachaDataHelper = new GachaDataHelper(gachaStatus, GachaDataHelper.SelectedType.ARENA);
		}

		/// <summary>
		/// Updates the banner list, then the arrows, then the content. The left arrow shows when
		/// the index is above 0 and the right when it is below count-1. For example, with 3 gachas,
		/// index 0 shows only the right arrow and index 2 only the left; a single gacha shows
		/// neither.
		/// </summary>
		private IEnumerator _SetupMenuView()
		{
			// バナー等の更新
			_bannerList.SetTargetGacha(_gachaDataHelper.SelectedGachaSeriesId);

			// ボタンの表示制御
			_SetBannerArrowBtn();

			// ガチャ画面の描画
			yield return StartCoroutine(_contentView.SetGachaInfo(_gachaDataHelper));
		}

		// バナーボタンの表示を行う
		private void _SetBannerArrowBtn()
		{
			//  終端の場合クリックをさせない.
			_leftBannerBtn.gameObject.SetActive(_gachaDataHelper.SelectedGachaIndex > 0);

			//  終端の場合クリックをさせない.
			_rightBannerBtn.gameObject.SetActive(_gachaDataHelper.SelectedGachaIndex < (_gachaDataHelper.GachaCount - 1));
		}
	}
}
