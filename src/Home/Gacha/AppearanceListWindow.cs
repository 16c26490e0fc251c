/*
 * Shows the appearance-rate popup for one gacha series. OpenWindow checks the series id and starts
 * a coroutine that fetches the rates from the server. The coroutine then looks the series up in
 * the master data to choose a title, builds a common window holding an AppearanceListContent, and
 * opens it. OnCloseWindow is raised once per opening, either on an early failure or when the popup
 * is closed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Home.Gacha
{
    /// <summary>
    /// 登場割合詳細表示
    /// </summary>
    public class AppearanceListWindow : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        private AppearanceListContent _contentPrefab;

        private AppearanceListContent _content;

        /// <summary>
        /// The popup built by _OpenWindow; CloseWindow closes it.
        /// </summary>
        private DalnomexCommonWindowBase _selectPopup;

        public Action OnCloseWindow { get; set; }

        public void OpenWindow(GameObject parent, string gachaSeriesId, bool isFixedReward = false)
        {
            // A null or empty id stops before any request and still raises OnCloseWindow, so the
            // caller learns the window is done.
            if (string.IsNullOrEmpty(gachaSeriesId))
            {
                Debug.LogError("gachaSeries ID is null.");
                if (OnCloseWindow != null) OnCloseWindow();
                return;
            }

            StartCoroutine(_OpenWindow(parent, gachaSeriesId, isFixedReward));
        }

        private IEnumerator _OpenWindow(GameObject parent, string gachaSeriesId, bool isFixedReward)
        {
            Network.GachaAppearanceRateConnection connection = null;
            Network.GachaAppearanceRateInfo rateInfo = null;
            connection = new Network.GachaAppearanceRateConnection(
            gachaSeriesId, isFixedReward, (dto) =>
            {
                // A null body returns false and leaves rateInfo null.
                if (dto == null)
                {
                    return false;
                }
                rateInfo = new Network.GachaAppearanceRateInfo(dto);
                return true;
            }
            );
            yield return connection;
            // On failure no popup is created, so OnCloseWindow is raised here for this opening.
            if (!connection.IsSuccess)
            {
                Debug.LogError("GachaAppearanceRateConnection failed.");
                if (OnCloseWindow != null) OnCloseWindow();
                yield break;
            }

            Network.GachaSeriesInfo gachaInfo = DalnomexDataManager.GetMaster().GetGachaSeriesInfo(gachaSeriesId);
            if (gachaInfo == null)
            {
                Debug.LogError("GachaMaster not found." + gachaSeriesId);
                if (OnCloseWindow != null) OnCloseWindow();
                yield break;
            }

            GameEnum.GachaType type = gachaInfo.gachaType;
            string popupLabel;
            // ARENA series use the arena label with the reward name. Other series use the
            // fixed-rate title when isFixedReward is true, or else the rate title with the reward
            // name.
            switch (type)
            {
                case GameEnum.GachaType.ARENA:
                    popupLabel = Localize.Get("gacha_arena.detail_btn.label", gachaInfo.rewardName);
                    break;
                default:
                    if (isFixedReward == true)
                    {
                        popupLabel = Localize.Get("gacha_fixedrate.popup.title");
                    }
                    else
                    {
                        popupLabel = Localize.Get("gacha_rate.popup.title", gachaInfo.rewardName);
                    }
                    break;
            }

            // ウィンドウ生成
            _selectPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            // The single close button goes through CloseWindow, so OnCloseWindow fires.
            _selectPopup
                 .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_L)
                .SetTitle(popupLabel)
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
                {
                    CloseWindow();
                });

            // The content is instantiated and attached to the popup before SetupGachaRewardList,
            // so its boxes are built inside the window.
            _content = Instantiate(_contentPrefab);
            _selectPopup.AddContents(_content.gameObject);

            // リスト描画
            _content.SetupGachaRewardList(rateInfo);

            yield return new WaitForSeconds(0.1f);// 不正な最大スクロール量になることがあるので猶予を入れる
            // The scroll is reset after the delay, and the popup opens last.
            _content.ResetPosition();
            _selectPopup.Open();
        }

        /// <summary>
        /// Public, so it can be called from outside as well as by the close button.
        /// </summary>
        public void CloseWindow()
        {
            // Close時イベントをおくる(閉じる演出の前)
            if (OnCloseWindow != null)
            {
                OnCloseWindow();
            }

            // ウィンドウを閉じる
            _selectPopup.Close();
        }
    }
}
