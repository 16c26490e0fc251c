/*
 * Lets the player edit the ordered list of favorite characters. _initCharacterInfoList holds the
 * saved list and _editCharacterInfoList the working copy, both padded with nulls to
 * FAVORITE_MENBER_MAX slots. Slot buttons open a selection window, clear empties every slot after
 * a confirmation, and confirm checks that no character follows an empty slot before sending the
 * non-null ids to the server. After a successful save, both lists are rebuilt from the stored
 * favorites. While edits are pending, SetEditedAction installs a cancel hook that asks before the
 * player leaves.
 */
using TalsaRa;
using Dalnomex.Api;
using Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Home
{
    public class FavoriteDisplay : HomeDisplayBase {
        [SerializeField] private FavoriteView _favoriteView;
        [SerializeField] private CharacterSelectWindow _selectWindow;
        
        /// <summary>
        /// Both lists must keep exactly FAVORITE_MENBER_MAX entries, because IsOrderError,
        /// IsEditedList and SetEditedAction index them slot by slot.
        /// </summary>
        private List<Network.CharacterInfo> _initCharacterInfoList;
        private List<Network.CharacterInfo> _editCharacterInfoList;
        /// <summary>
        /// Holds the window made by CreateConfirmWindow; SwitchCroutine waits while it is non-null.
        /// </summary>
        private DalnomexCommonWindowBase _window;



        public override void OnStart() {
			RegisterScene(HomeSceneManager.DisplayState.FAVORITE);
            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine() {
            _favoriteView.SetConfirmButton(ConfirmButtonAction);
            _favoriteView.SetClearButton(ClearButtonAction);
            _favoriteView.SetCharaButton(CharacterButtonAction);

            InitFavoriteList();

            // One frame passes between building the lists and filling the view.
            yield return 0;

            _favoriteView.SetView(_initCharacterInfoList);
			_favoriteView.PlayStartAnim();
		}

        protected override void OnHomeEnableComplete() {
			manager.popupTutorialController.Show(PopupTutorialType.FAVORITE);
            DalnomexAndroidBackKey.CreateKeyBindObjectHome(this.gameObject, this.manager, 90);
		}

        private void ConfirmButtonAction() {
            if(IsOrderError()) {
                CreateErrorWindow(Localize.Get("favorite.window.ordererror.title"), Localize.Get("favorite.window.ordererror.message"));
            }
            else {
                StartCoroutine(FavoriteSetCroutine());
            }
        }

        private void ClearButtonAction() {
            CreateConfirmWindow(Localize.Get("favorite.window.clear.title"), Localize.Get("favorite.window.clear.message"), () => {
                // The list is refilled with nulls rather than left empty, so indexing by slot
                // keeps working.
                _editCharacterInfoList.Clear();
                // MEMO: 空のデータは０埋めしておく
                for(int i=0; i < GameDefine.FAVORITE_MENBER_MAX; i++) {
                    _editCharacterInfoList.Add(null);
                }
                _favoriteView.SetAllCharaEmpty();
                _favoriteView.SetActiveConfirmButton(false);
                // Clearing drops the cancel hook, so leaving the display no longer asks for
                // confirmation.
                manager.SwitchCancelAction = null;
			});
        }

        /// <summary>
        /// Exchanges two slots; used when the chosen character is already placed in another slot.
        /// </summary>
        private void SwapCharacter(int index, int targetIndex) {
            var target = _editCharacterInfoList[targetIndex];
            _editCharacterInfoList[targetIndex] = _editCharacterInfoList[index];
            _editCharacterInfoList[index] = target;
        }

        private void CharacterButtonAction(int index) {
            //MEMO: 現在のお気に入りに入っているキャラidを取得
            List<string> editedCharIDs = new List<string>();
            foreach(Network.CharacterInfo one in _editCharacterInfoList) {
                editedCharIDs.Add(one == null ? null : one.characterId);
            }

            _selectWindow.OpenWindow(this.gameObject,
				(characterId) => {
					// Stays -1 when the chosen character is not in the list yet.
					int targetIndex = _editCharacterInfoList.FindIndex((info) => {
						return (info != null && info.characterId.Equals(characterId));
                    });
					var targetCharInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId);

					var originalCharInfo = _editCharacterInfoList[index];
					// Choosing the character already in this slot only closes the window and marks
					// no edit.
					if (originalCharInfo != null && characterId.Equals(originalCharInfo.characterId)) {
						_selectWindow.CloseWindow();
						return;
					}

					// Example: slot 0 holds A and slot 2 holds B. Choosing B for slot 0 swaps the
					// two slots, while choosing a new character C puts C in slot 0 and A leaves
					// the list.
					if (targetIndex >= 0) {
						SwapCharacter(index, targetIndex);
					} else {
						_editCharacterInfoList[index] = targetCharInfo;
					}
                    SetEditedAction();
					_favoriteView.SetView(_editCharacterInfoList);
                    _selectWindow.CloseWindow();
				},
				() => {
					_selectWindow.CloseWindow();
				},
				CharacterSelectCell.ViewType.INTIMACY,
                editedCharIDs
			);
        }

        //お気に入りの並ぶ順序が間違ってないかチェック
        private bool IsOrderError() {
            // Filled slots must come first: [A, B, null] passes, while [A, null, B] fails because
            // B follows an empty slot.
            bool emptyFound = false;
            for(int i=0; i < GameDefine.FAVORITE_MENBER_MAX; ++i) {
                if(_editCharacterInfoList[i] != null) {
                    if(emptyFound) {
                        return true;
                    }
                }
                else {
                    emptyFound = true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares slot by slot using character ids; a null against a character, or two different
        /// ids, counts as a change.
        /// </summary>
        private bool IsEditedList() {
            for(int i=0; i < GameDefine.FAVORITE_MENBER_MAX; i++) {
                if( (_editCharacterInfoList[i] == null && _initCharacterInfoList[i] != null ) ||
                    (_editCharacterInfoList[i] != null && _initCharacterInfoList[i] == null ) ||
                    (_editCharacterInfoList[i] != null && _initCharacterInfoList[i] != null && !_editCharacterInfoList[i].characterId.Equals(_initCharacterInfoList[i].characterId) )
                    ) {
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When no favorites are stored, or the stored list is empty, the list holds only nulls;
        /// the confirm button starts disabled.
        /// </summary>
        private void InitFavoriteList() {
            FavoriteListInfo favoriteList = DalnomexDataManager.GetFavoriteList();
            _initCharacterInfoList = new List<Network.CharacterInfo>();

            if(favoriteList != null && !favoriteList.isActuallyEmpty) {
                foreach(FavoriteInfo one in favoriteList.list) {
                    var charInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(one.characterId);
                    _initCharacterInfoList.Add(charInfo);
                }
            }

            //MEMO: サーバから来たものが最大人数分じゃない場合には０埋めしておく
            if(_initCharacterInfoList.Count < GameDefine.FAVORITE_MENBER_MAX) {
                for(int i = _initCharacterInfoList.Count; i < GameDefine.FAVORITE_MENBER_MAX; i++) {
                    _initCharacterInfoList.Add(null);
                }
            }
            // The edit list is a separate list holding the same CharacterInfo objects, so swapping
            // slots never reorders the saved list.
            _editCharacterInfoList = new List<Network.CharacterInfo>(_initCharacterInfoList);
            _favoriteView.SetActiveConfirmButton(false);
        }

        //MEMO: お気に入りキャラ編集内容反映
        private IEnumerator FavoriteSetCroutine() {
            // Filled by the connection callback from its second result.
            MissionCheckResponseDto missionDto = null;

            //キャラ配置に変更があるかどうかをチェック
            if(IsEditedList()) {
                var charIdList = new List<string>();
                foreach(Network.CharacterInfo one in _editCharacterInfoList) {
                    if(one != null) {
                        charIdList.Add(one.characterId);
                    }
                }

                FavoriteSetConnection connection = new FavoriteSetConnection(charIdList, 
                (resultDto, secondDto) => {
                    // A null result makes the callback report failure.
                    if(resultDto == null) return false;
                    missionDto = secondDto;
                    return true;
                });

                yield return connection;

                //キャラ設定の反映に失敗したら何もしない
                if(!connection.IsSuccess) yield break;
                
                // Reads the stored favorites again and pads them the same way InitFavoriteList
                // does, so the new order becomes the baseline for later edits.
                FavoriteListInfo favoriteList = DalnomexDataManager.GetFavoriteList();
                _initCharacterInfoList = new List<Network.CharacterInfo>();

                if(favoriteList != null && !favoriteList.isActuallyEmpty) {
                    foreach(FavoriteInfo one in favoriteList.list) {
                        var charInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(one.characterId);
                        _initCharacterInfoList.Add(charInfo);
                    }
                }

                //MEMO: サーバから来たものが最大人数分じゃない場合には０埋めしておく
                if(_initCharacterInfoList.Count < GameDefine.FAVORITE_MENBER_MAX) {
                    for(int i = _initCharacterInfoList.Count; i < GameDefine.FAVORITE_MENBER_MAX; i++) {
                        _initCharacterInfoList.Add(null);
                    }
                }
                _editCharacterInfoList = new List<Network.CharacterInfo>(_initCharacterInfoList);
                // The saved list now matches the edits, so leaving the display no longer asks for
                // confirmation.
                this.manager.SwitchCancelAction = null;

                //お気に入りが更新されたので、モデルをすべて破棄
                manager.DestroyCharacterModels();
            }

			DalnomexCommonWindowBase w = CreateSuccessWindow(Localize.Get("favorite.window.success.title"), Localize.Get("favorite.window.success.message"));
            if (missionDto != null) {
				// The mission update waits until the player closes the success window.
				w.OnCloseAction = () => {
	                manager.missionHelper.UpdateCheckedMission(missionDto, true);
				};
            }

            _favoriteView.SetActiveConfirmButton(false);
            yield return 0;
        }

        private void SetEditedAction() {
            bool edited = false;
            for(int i=0; i < _editCharacterInfoList.Count; i++) {
                // Marks a slot as edited when its entry is non-null and not Equal to the saved
                // one, or when the two entries are different references.
                if( (_editCharacterInfoList[i] != null && !_editCharacterInfoList[i].Equals(_initCharacterInfoList[i])) || _editCharacterInfoList[i] != _initCharacterInfoList[i]) {
                    edited = true;
                    break;
                }
            }

            _favoriteView.SetActiveConfirmButton(edited);

            // Runs when the manager is asked to switch away. It asks for confirmation only when
            // the target is another display, and after OK it switches through SwitchCroutine.
            manager.SwitchCancelAction = (param, action) => {
                if(manager.targetState != HomeSceneManager.DisplayState.FAVORITE) {
                    CreateConfirmWindow(Localize.Get("favorite.window.move.title"), Localize.Get("favorite.window.move.message"), 
                        () => {
                            StartCoroutine(SwitchCroutine(param, action));            
                        }
                    );
                }
            };
        }

        private IEnumerator SwitchCroutine(IDisplayChangeParameter param, Action callback) {
            while (_window != null) {
                yield return 0;
            }
            // The hook is cleared before switching so the switch itself does not ask again.
            this.manager.SwitchCancelAction = null;
            this.manager.SwitchDisplayBlack(manager.targetState, param, callback);
        }

        private void CreateErrorWindow(string title, string message) {
            var commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
            commonWindow.SetTitle(title).SetMessage(message).Open();
        }

        /// <summary>
        /// Returns the window so FavoriteSetCroutine can attach a close action to it.
        /// </summary>
        private DalnomexCommonWindowBase CreateSuccessWindow(string title, string message) {
            var commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
            commonWindow.SetTitle(title).SetMessage(message)
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK,
                    () => {
                        commonWindow.Close();
                    }).Open();
            return commonWindow;
        }

        private void CreateConfirmWindow(string title, string message, Action onConfirm) {
            // Kept in _window, unlike the error and success windows, so SwitchCroutine can check
            // it.
            _window = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
            _window.SetTitle(title)
                .SetMessage(message)
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL,
                    () => {
                        _window.Close();
                    }
                )
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK,
                    () => {
                        // The confirm action runs before the window closes.
                        onConfirm();
                        _window.Close();
                    }
                )
                .Open();
        }
    }
}
