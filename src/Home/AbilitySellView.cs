/*
 * Presents the sell screen on top of the shared ability list view. It wires the sell and bulk
 * buttons, dims them to half alpha when disabled, and draws the strip of selected abilities with
 * their count and total selling value. UpdateSelectedGroup reuses a growing pool of thumbnails,
 * laying out one per selected ability and hiding the rest. When nothing is selected a blinking
 * announcement is shown; PlayAnnounceFadeAnim drives it with a single tween Sequence, and
 * StopAnnounceFadeAnim kills that Sequence.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Network;

namespace Home
{
    public class AbilitySellView : AbilityListViewBase
    {
        //選択状態のサムネイルのサイズ
        private const int SELECTED_TUHMB_SIZE = 60;
        //最大個数
        private const int MAX_SELECT_NUM = 10;
        //選択中アイコンの描画深度
        private const int SELECTED_ICON_DEPTH = 15;	

        ///<summary>
        ///選択中のアイコンの表示領域オブジェクト
        ///</summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _selectedGroup;
        /// <summary>
        /// 売るボタン
        /// </summary>
        [UnityEngine.SerializeField]
        private DalnomexButtonBase _sellButton;
        /// <summary>
        /// 加算されるルナ
        /// </summary>
        [UnityEngine.SerializeField]
        private UILabel _lunaLabel;
        /// <summary>
        /// 所持スキル数
        /// </summary>
        [UnityEngine.SerializeField]
        private UILabel _countLabel;
        /// <summary>
        /// 選択説明
        /// </summary>
        [UnityEngine.SerializeField]
        private UIWidget _selectAnnounce;
        /// <summary>
        /// 一括売却ボタン
        /// </summary>
        [UnityEngine.SerializeField]
        private DalnomexButtonBase _bulkButton;

        //点滅アニメーション
        private Sequence _seq;

        //選択中のスキルににスキル情報が入っていない場合の文字です
        private readonly string NON_TEXT = "- - -";

        //画面に表示しているサムネイルのリスト
        private List<DalnomexThumbnailController> _selectedThumbnailList = new List<DalnomexThumbnailController>();

        /// <summary>
        /// 売るボタンの制御
        /// </summary>
        /// <param name="action"></param>
        public void SetSellButton(Action action)
        {
            // Assigns rather than adds, so each call replaces the previous handler.
            _sellButton.onClick = action;
        }
        /// <summary>
        /// 一括売却ボタンの制御
        /// </summary>
        /// <param name="action"></param>
        public void SetBulkButton(Action action)
        {
            _bulkButton.onClick = action;
        }
        /// <summary>
        /// 一括売却ボタンのウィジェットを返す
        /// </summary>
        /// <returns></returns>
        public UIWidget GetBulkButton()
        {
            // The display uses this widget to position the home UI's right button.
            return _bulkButton.widget;
        }
        /// <summary>
        /// 売るボタンの表示切り替え
        /// </summary>
        /// <param name="active"></param>
        public void SetSellButtonActive(bool active)
        {
            // A disabled button stays visible at half alpha instead of being hidden.
            if (active)
            {
                _sellButton.Enabled();
                _sellButton.widget.alpha = 1f;
            }
            else
            {
                _sellButton.Disable();
                _sellButton.widget.alpha = 0.5f;
            }
        }
        /// <summary>
        /// 一括売却ボタンの表示切り替え
        /// </summary>
        /// <param name="active"></param>
        public void SetSellBulkButtonActive(bool active)
        {
            if (active)
            {
                _bulkButton.Enabled();
                _bulkButton.widget.alpha = 1f;
            }
            else
            {
                _bulkButton.Disable();
                _bulkButton.widget.alpha = 0.5f;
            }
        }

        /// <summary>
        /// 選択欄の表示を刷新する
        /// </summary>
        /// <param name="list"></param>
        public void UpdateSelectedGroup(List<UserAbilityInfo> list)
        {
            // A null list resets the strip to its empty state: every thumbnail hidden, a count of
            // 0, the placeholder text and the blinking announcement.
            if (list == null)
            {
                //全てのアイコンを消す
                foreach(DalnomexThumbnailController one in _selectedThumbnailList)
                {
                    one.gameObject.SetActive(false);
                }
                _countLabel.text = Localize.Get("ability.stock", 0, MAX_SELECT_NUM);
                _lunaLabel.text = NON_TEXT;
                _selectAnnounce.gameObject.SetActive(true);
                PlayAnnounceFadeAnim();
            }
            else
            {
                // An empty list ends in the same state as null, because the final loop hides every
                // thumbnail.
                bool isNon = (list.Count == 0);
                _countLabel.text = Localize.Get("ability.stock", list.Count, MAX_SELECT_NUM);
                // The total comes from AbilityHelper.GetSellingValue over the selected list.
                _lunaLabel.text = isNon ? NON_TEXT : Utility.ConvertLunaText(AbilityHelper.GetSellingValue(list));
                _selectAnnounce.gameObject.SetActive(isNon);
                if (isNon)
                {
                    PlayAnnounceFadeAnim();
                }

                //リソースの数を増やす
                if(_selectedThumbnailList.Count < list.Count)
                {
                    // The pool only grows: thumbnails are created once for the largest selection
                    // seen and reused after that.
                    for(int i = _selectedThumbnailList.Count; i < list.Count; i++)
                    {
                        //足りない分を作る
                        DalnomexThumbnailController newSheet = DalnomexThumbnailController.Create(_selectedGroup, DalnomexThumbnailController.ThumbSize.SIZE_S);
                        newSheet.SetDepth(SELECTED_ICON_DEPTH);
                        _selectedThumbnailList.Add(newSheet);
                    }
                }

                //アイコンを並べる処理
                float posAdd = list.Count != MAX_SELECT_NUM ? SELECTED_TUHMB_SIZE : 55.5f;
                // Icons are spaced 60 apart, or 55.5 apart at exactly ten so a full row stays
                // narrower. Ten icons end at x = 30 + 55.5 * 9 = 529.5 instead of 570, while nine
                // end at 30 + 60 * 8 = 510.
                for (int i = 0; i < list.Count; i++)
                {
                    _selectedThumbnailList[i].UpdateAbility(list[i]);
                    _selectedThumbnailList[i].transform.localPosition = new UnityEngine.Vector3(30f + (posAdd * i), 0f, 0f);
                    _selectedThumbnailList[i].SetSize(SELECTED_TUHMB_SIZE);
                    _selectedThumbnailList[i].gameObject.SetActive(true);
                }
                //余った分を消す
                for(int i = list.Count; i < _selectedThumbnailList.Count; i++)
                {
                    // Surplus thumbnails are hidden rather than destroyed, so later selections can
                    // reuse them.
                    _selectedThumbnailList[i].gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// UpdateRealCellのラッパー
        /// </summary>
        /// <param name="index"></param>
        public void UpdateRealCell(int index)
        {
            AbilityListDragArea.UpdateRealCell(index);
        }

        /// <summary>
        /// 点滅アニメーションを再生
        /// </summary>
        public void PlayAnnounceFadeAnim()
        {
            if (_seq != null)
            {
                // Killing the previous sequence before creating a new one keeps a single fade loop
                // running. Passing false stops it without jumping to its end state.
                _seq.Kill(false);
            }

            _seq = DalnomexCommonAnimation.LoopFadeAnim(_selectAnnounce);
            _seq.Play();
        }

        /// <summary>
        /// アニメーションを止める
        /// </summary>
        public void StopAnnounceFadeAnim()
        {
            if (_seq != null)
            {
                // Kill with no argument also stops the sequence without completing it, like the
                // call in PlayAnnounceFadeAnim.
                _seq.Kill();
            }
        }
    }
}
