/*
 * Shows one card thumbnail in a recycled list. UpdateCellView receives a CardThumbVirtualCell and
 * either hides the cell when it holds no card, or fills the thumbnail and overlay. The thumbnail
 * controller is created on first use and reused. Taps and long presses on the thumbnail, and long
 * presses on the cell, are reported with the current virtual cell to the callbacks passed to
 * SetUp. Which card source is read, and which mask applies, depends on the display state given to
 * SetUp, so SetUp must be called before the list pushes data.
 */
using System;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Card
{
    public class CardThumbRealCell : ListRealCellBase, ICardListCellBase
    {
        [SerializeField] private UIWidget        container;          // サムネイル
        [SerializeField] private BoxCollider     containerCollider;  // 当たり判定Collider
        [SerializeField] private CardThumbOverray _overray;          // オーバーレイ

        private DalnomexThumbnailController _thumb;
        private Action<CardThumbVirtualCell> _clickCallback;
        private Action<CardThumbVirtualCell> _longPressCallback;

        private HomeSceneManager.DisplayState _disp;
        private CardThumbVirtualCell _virtual;

        /// カードが作成時と変わったかどうか 1曲達成が解除後に発動しなくなる問題対応
        private string _currentCardId;

        public UIWidget cardContainer { get { return container; } }

        public CardThumbRealCell SetUp(HomeSceneManager.DisplayState disp, Action<CardThumbVirtualCell> clickCallback, Action<CardThumbVirtualCell> longPressCallback)
        {
            _disp = disp;
            _clickCallback = clickCallback;
            _longPressCallback = longPressCallback;
            // A long press on the cell itself leads to the same callback as a long press on the
            // thumbnail.
            LongPressAction = _LongPressCellAction;
            
            return this;
        }

        private void _ClickAction()
        {
            if(_clickCallback != null) _clickCallback.Invoke(GetVirtualCell() as CardThumbVirtualCell);
        }

        /// カード詳細呼び出し
        private void _LongPressCellAction(ListRealCellBase cell)
        {
            if(_longPressCallback != null) _longPressCallback.Invoke(GetVirtualCell() as CardThumbVirtualCell);
        }

        /// カード詳細呼び出し
        private void _LongPressThumbAction()
        {
            if(_longPressCallback != null) _longPressCallback.Invoke(GetVirtualCell() as CardThumbVirtualCell);
        }

        protected override void UpdateCellView(ListVirtualCellBase newCellData)
        {
            // Assumes the list only passes CardThumbVirtualCell data; any other type would be null
            // here and throw on the next line.
            _virtual = newCellData as CardThumbVirtualCell;

            // カードが存在しない場合
            if (_virtual.userCard == null && _virtual.card == null)
            {
                // The previous card's thumbnail, overlay and collider are hidden.
                container.gameObject.SetActive(false);
                _overray.gameObject.SetActive(false);
                containerCollider.enabled = false;
                return;
            }

            // Re-shows what an earlier empty entry may have hidden. The container collider is set
            // at the end of SetupThumb.
            container.gameObject.SetActive(true);
            _overray.gameObject.SetActive(true);

            // サムネの設定
            SetupThumb();
        }

        /// 表示位置と透過度を元に戻す
        public void ResetPositionAndAlpha()
        {
            container.transform.localPosition = Vector3.zero;
            container.alpha = 1f;
        }

        /// サムネを設定する
        protected void SetupThumb()
        {
            // Thumbnail
            if (_thumb == null) {
                _thumb = DalnomexThumbnailController.Create(container.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
                _thumb.SetDepth(0);
                // カードラベルタップ後
                _thumb.button.onClick  = _ClickAction;
                _thumb.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
                _thumb.button.onLongPress = _LongPressThumbAction;
                _thumb.button.playSEType = DalnomexButtonBase.ButtonSEType.NONE;
            }

            // 1曲達成が解除後には、カードが変わるので、リストをクリアしてから選択する
            if(_disp == HomeSceneManager.DisplayState.CARD_ARCHIVE)
            {
                // In the archive the master card is always redrawn, with no id check.
                _thumb.UpdateCard(_virtual.card, true);
            }
            else if(_currentCardId != _virtual.userCard.id)
            {
                // カード情報を更新する
                _thumb.UpdateCard(_virtual.userCard);
                _currentCardId = _virtual.userCard.id;
            }

            // Overray
            _overray.EnableMask(false); // COMBINEされてるカードはmaskしない
            _overray.SetOverray(_virtual.overray);

            // COMBINEかどうか
            if(_virtual.isOverrayMask != null) {
                _overray.EnableMask((bool)_virtual.isOverrayMask);
            // COMBINE出来ないカードのハテナマスク設定
            }else if(_disp == HomeSceneManager.DisplayState.CARD_ARCHIVE) {
                _overray.EnableHatenaMask(!_virtual.hasCard);
            }

            // Exactly one of the two colliders is on: the thumbnail button takes input when
            // isColliderActive is true, and the container collider takes it otherwise.
            _thumb.button.enabledCollider = _virtual.isColliderActive;
            containerCollider.enabled = !_virtual.isColliderActive;
        }
    }
}
