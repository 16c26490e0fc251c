/*
 * Drives the card sort bar: its two buttons forward clicks to the callbacks a caller assigns, and
 * UpdateContent redraws the arrow and both labels from a CardSortParameter. A click never changes
 * the display by itself, so the caller must call UpdateContent after it changes the parameter.
 * Start must run before clicks reach this class, because it is where the button handlers are
 * wired.
 */
using UnityEngine;
using System;

namespace Home.Card
{
    /// カードの並び替えボタンクラス
    public class CardSortBtn : MonoBehaviour
    {
        [SerializeField] private UILabel typeLabel;      // カードの並び替え種類ラベル
        [SerializeField] private UILabel orderLabel;     // カードの並び替えの昇順降順
        [SerializeField] private UISprite arrow;         // 上下矢印
        [SerializeField] private DalnomexButtonBase orderButton;    // 昇順・降順ボタン
        [SerializeField] private DalnomexButtonBase sortButton;     // 並び替えの種類ボタン

        /// 上上向きのEulerAngle
        private Vector3 UP_EULER_ANGLE   = new Vector3(0, 0, -90);
        /// 下向きのEulerAngle
        private Vector3 DOWN_EULER_ANGLE = new Vector3(0, 0, 90);

        /// ボタン押下フラグ（イベント重複防止用）
        private bool _clicked = false;

        /// ソート用ボタンのコールバック
        public Action onClickSort;
        /// 切り替え用のコールバック
        public Action onClickOrder;

        // 初期化
        void Start()
        {
            orderButton.onClick = ClickOrderButton;
            sortButton.onClick = ClickSortButton;
        }

        /// ソートのコールバックを呼び出す
        private void ClickSortButton()
        {
            // The flag is raised before the callback and lowered after it, so a click raised while
            // the callback is still running is dropped. Both buttons share this one flag, so
            // neither handler can start while the other is running.
            if(_clicked) return;

            _clicked = true;
            
            if(onClickSort != null)
            {
                onClickSort();
            }

            _clicked = false;
        }

        /// 昇順 <-> 降順のコールバックを呼び出す
        private void ClickOrderButton()
        {
            if(_clicked) return;
            
            _clicked = true;
            
            if(onClickOrder != null)
            {
                onClickOrder();
            }

            _clicked = false;
        }

        // 更新
        public void UpdateContent(CardSortParameter param)
        {
            // DESC turns the arrow to 90 degrees on Z; any other order turns it to -90.
            arrow.transform.eulerAngles = param.sortOrder == CardSortParameter.SortOrder.DESC ? DOWN_EULER_ANGLE : UP_EULER_ANGLE;
            // The lowercased enum name is appended to the prefix, so each sort type needs a
            // localization key of exactly that form.
            string type = "home.card_sort." + param.cardSortType.ToString().ToLower();
            typeLabel.text = Localize.Get(type);
            // The key suffixes "desk" and "ask" are used as they stand and must match the
            // localization table.
            orderLabel.text = Localize.Get("home.card_sort." + (param.sortOrder == CardSortParameter.SortOrder.DESC ? "desk" : "ask"));
        }
    }
}
