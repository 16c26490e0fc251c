/*
 * Drives the ability sell screen: it adjusts list cells, keeps the player's manual selection in
 * _selectedList, and mirrors every change to the view's buttons and selection strip. Manual
 * selling runs from CellClickAction to SellButtonAction, which opens one of two confirmation
 * windows that reset the selection through their callback. Bulk selling runs from the bulk window
 * to OnBulkConfirm, which filters and sorts the unequipped abilities with the returned settings,
 * then through BulkConfirmCoroutine to the sell coroutine. Input is switched off when the bulk
 * window opens and turned back on by its cancel callback, by a declined confirmation or at the end
 * of selling.
 */
using TalsaRa;
using DG.Tweening;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
    public class AbilitySellDisplay : AbilityListDisplayBase
    {
        /// <summary>
        /// Cap on manual selection. The view has its own limit of the same value for its counter
        /// text, so the two need to change together.
        /// </summary>
        private const int MAX_SELECT_NUM = 10;

        [SerializeField]
        private AbilitySellView _abilitySellView;

        [SerializeField]
        private AbilitySellBulkWindow _bulkWindow;

        [SerializeField]
        private AbilitySellBulkConfirmWindow _bulkConfirmWindow;

        //選択されているスキルのリスト
        private List<UserAbilityInfo> _selectedList;

        protected override AbilityListViewBase ListView { get { return _abilitySellView; } }

        protected override HomeSceneManager.DisplayState DisplayState
        {
            get { return HomeSceneManager.DisplayState.ABILITY_ARCHIVE; }
        }

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.ABILITY_ARCHIVE);
            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
           //変更するセルのパラメータをクロージャーで作りたい
            _changeCellParameterAction = cell =>
                {
                    if (cell.IsSet)
                    {
                        cell.Disabled = true;
                        //バッジ以外の部分を暗くする
                        cell.DisabledOverrayType = AbilityListVirtualCell.OverrayType.SIMPLE;
                    }
                    if (_selectedList != null && _selectedList.Count > 0 && _selectedList.Find(one => one.abilityId == cell.abilityInfo.abilityId) != null)
                    {
                        cell.IsSelected = true;
                    }
                };

            InitSortParam();
            SetVirtualCell();

            //ボタンを画面に登録する
            _abilitySellView.SetOrderButton(OrderButtonAction);
            _abilitySellView.SetSortButton(SortButtonAction);
            // The click, sell and bulk handlers are wired only when there is at least one cell;
            // with an empty list this call sets none of them.
            if (_inputCells != null && _inputCells.Count > 0)
            {
                _abilitySellView.SetCellClickAction(CellClickAction);
                _abilitySellView.SetSellButton(SellButtonAction);
                _abilitySellView.SetBulkButton(BulkButtonAction);
                // Yields one frame before the view is initialized.
                yield return 0;
            }

            //DictionaryをListに入れてから初期化
            _abilitySellView.InitView(_inputCells, _sortParam);
            // Runs after InitView and starts each visit with an empty selection. The bulk button
            // is enabled only when cells exist.
            InitSelectedGroup();

            //戻るボタン
            manager.ui.backButton.ClickOverrideAction = () => {
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP, Parameter.parameter, null, false);
            };

            yield return 0;

            // Runs one frame after the view set-up above and positions the home UI's right button
            // from the bulk button's widget.
            manager.ui.SetRightBtnPosition(_abilitySellView.GetBulkButton());
        }

        protected override void OnHomeEnableComplete()
        {
            //パラメータがnullの場合はエラーダイアログを出す
            if (_param == null)
            {
                //エラー表示
                _abilitySellView.SetActive(false);
                StartCoroutine(ErrorCorutine(Localize.Get("ability.error.title"), Localize.Get("ability.error.parameter")));
            }
        }

        protected override void OnHomeDisableComplete()
        {
            // Empties the selection when the screen closes; the next visit builds a new list
            // through InitSelectedGroup.
            _selectedList.Clear();
            _abilitySellView.StopAnnounceFadeAnim();
        }

        /// <summary>
        /// 選択状態を全て外す
        /// </summary>
        private void InitSelectedGroup()
        {
            //今の表示の状態を初期化する
            _selectedList = new List<UserAbilityInfo>();
            _abilitySellView.UpdateSelectedGroup(null);
            _abilitySellView.SetSellButtonActive(false);

            _abilitySellView.SetSellBulkButtonActive(_inputCells != null && _inputCells.Count > 0);
        }

        /// <summary>
        /// スキルをタップした時のアクション
        /// </summary>
        private void CellClickAction(AbilityListVirtualCell cell)
        {
            // Selection is matched by abilityId rather than by reference, so a different info
            // object for the same ability still toggles the existing entry.
            int index = _selectedList.FindIndex(ability => cell.abilityInfo.abilityId == ability.abilityId);
            if (index < 0)
            {
                //10個以上のリストは登録できない
                if (_selectedList.Count == MAX_SELECT_NUM)
                {
                    // A tap beyond the cap is ignored without feedback: at a count of 9 the tap
                    // adds the tenth entry, and at 10 nothing changes.
                    return;
                }
                _selectedList.Add(cell.abilityInfo);
                cell.IsSelected = true;
            }
            else
            {
                _selectedList.RemoveAt(index);
                cell.IsSelected = false;
            }
            // Redraws only the tapped cell so its selected mark matches the new state.
            _abilitySellView.UpdateRealCell(cell.Index);

            //Listの中身をcloneして渡す
            var list = new List<UserAbilityInfo>(_selectedList);
            _abilitySellView.UpdateSelectedGroup(list);
            //売るボタンの表示、非表示を更新する
            if (_selectedList.Count == 0)
            {
                // The sell and bulk buttons are kept mutually exclusive, and bulk selling is
                // offered only while nothing is picked by hand.
                _abilitySellView.SetSellButtonActive(false);
                _abilitySellView.SetSellBulkButtonActive(true);
            }
            else
            {
                _abilitySellView.SetSellButtonActive(true);
                _abilitySellView.SetSellBulkButtonActive(false);
            }
        }

        /// <summary>
        /// 売却ウィンドウを開けるハンドラ
        /// </summary>
        private void SellButtonAction()
        {
            // Both windows receive the same list and InitSelectedGroup as their callback. The
            // branch depends only on whether AbilityHelper.IsContainRare finds HR in the
            // selection.
            if (AbilityHelper.IsContainRare(_selectedList, GameEnum.AbilityRarity.HR))
            {
                CreateContainRareWindow(_selectedList, InitSelectedGroup);
            }
            else
            {
                CreateNotContainRareWindow(_selectedList, InitSelectedGroup);
            }
        }

        /// <summary>
        /// 一括売却ウィンドウを表示するハンドラ
        /// </summary>
        private void BulkButtonAction()
        {
            // Input stays off while the bulk window is open. The cancel callback turns it back on,
            // and confirming hands over to OnBulkConfirm.
            SetEnableInputAction(false);

            _bulkWindow.OpenWindow(gameObject, OnBulkConfirm, ()=> SetEnableInputAction(true));
        }

        /// <summary>
        /// 一括売却ウィンドウ確定後
        /// </summary>
        /// <param name="param"></param>
        private void OnBulkConfirm(AbilitySortParameter param)
        {
            // With no cells, or when filtering leaves nothing, the player gets the error window
            // instead of a confirmation.
            if (_inputCells != null && _inputCells.Count > 0)
            {
                List<UserAbilityInfo> tmpList = new List<UserAbilityInfo>();

                foreach (ListVirtualCellBase one in _inputCells)
                {
                    // Cells that are not an AbilityListVirtualCell are skipped.
                    AbilityListVirtualCell cell = one as AbilityListVirtualCell;
                    if (cell != null)
                    {
                        //装備済みのリストは入らない
                        if (string.IsNullOrEmpty(cell.CharacterId)) 
                        {
                            tmpList.Add(cell.abilityInfo);
                        }
                    }
                }

                // The settings chosen in the bulk window decide which abilities remain and in what
                // order.
                List<UserAbilityInfo> result = AbilityHelper.FilterAndSortAbilities(tmpList, param);
                if (result.Count > 0)
                {
                    StartCoroutine(BulkConfirmCoroutine(result));
                    return;
                }
            }
            CreateErrorWindow(Localize.Get("ability.sell.confirm.title"), Localize.Get("ability.sell.confirm.error"));
        }
        /// <summary>
        /// 一括売却ウィンドウの確認ダイアログの流れを制御するコルーチン
        /// </summary>
        /// <param name="sortedList"></param>
        /// <returns></returns>
        private IEnumerator BulkConfirmCoroutine(List<UserAbilityInfo> sortedList)
        {
            // Only an OK button sets this. Closing the window any other way leaves it false, which
            // ends the flow below.
            bool isNext = false;
            if (AbilityHelper.IsContainRare(sortedList, GameEnum.AbilityRarity.HR))
            {
                _bulkConfirmWindow.OpenWindow(gameObject, sortedList, () =>
                {
                    isNext = true;
                    _bulkConfirmWindow.CloseWindow();
                });
                // Polls once per frame until the confirmation window reports that it has closed.
                while (!_bulkConfirmWindow.IsClosed)
                {
                    yield return 0;
                }
            }
            else
            {
                //売る確認ウィンドウ準備
                var window = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
                window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
                    .SetTitle(Localize.Get("ability.sell.confirm.title"))
                    .SetMessage(Localize.Get("ability.sell", sortedList.Count, AbilityHelper.GetSellingValue(sortedList)), UnityEngine.Color.white)
                    .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, window.Close)
                    .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                    {
                        isNext = true;
                        window.Close();
                    })
                    .Open();
                // Polls once per frame until the window reference compares equal to null.
                while (window != null)
                {
                    yield return 0;
                }
            }

            if (!isNext)
            {
                // Cancel path: input comes back, but the manual selection is kept.
                SetEnableInputAction(true);
                yield break;
            }
            //売るウィンドウ処理
            yield return StartCoroutine(SellWindowCroutine(sortedList, () => {
                SetEnableInputAction(true);
                InitSelectedGroup();
            }));
        }
    }
}
