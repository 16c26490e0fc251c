/*
 * Runs the end-content top screen, where doors sit in a horizontal row and the player swipes
 * between them, opens one to move to its map, or unlocks it. The enter coroutine asks for initial
 * progress when no user data exists, then builds the UI. It restores the door position and
 * first-reach reward from the transition parameter and waits for the doors to be set up. The
 * completion hook then subscribes flick input and shows any pending reward. The flick, door,
 * tutorial, unlock and reward flows share _isBusy: each sets it before its async work and clears
 * it in a completion callback, so other input is ignored while the flag is set.
 * EndContentTopParameter carries either a door position or a reward into this screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Home.Gacha;

namespace Home.EndContent
{
    /// <summary> エンドコンテンツトップ </summary>
    public class EndContentTopDisplay : HomeDisplayBase
    {
        // UI
        [SerializeField]
        private EndContentTopUI _ui;
        [SerializeField]
        private DalnomexButtonBase _progressButton; // みんなのトビラ一覧ボタン
        [SerializeField]
        private DalnomexButtonBase _howtoButton;
        // ウィンドウ
        [SerializeField]
        private CharacterSelectWindow _characterSelectWindow;
        [SerializeField]
        private NewItemGet _newItemGetWindow;
        [SerializeField]
        private DalnomexButtonBase _rightArrow;
        [SerializeField]
        private DalnomexButtonBase _leftArrow;
        [SerializeField]
        private ArrowAnimation _arrowAnim;

        /// <summary> 初期化済フラグ </summary>
        private bool _isInitialized = false;
        // 多重リクエスト防止
        private bool _isBusy = false;
        /// <summary> 初回到達報酬 </summary>
        private Dalnomex.Api.RewardDto _firstStoryRewards;

        /// <summary> 初期化処理 </summary>
        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.END_CONTENT_TOP);

            _howtoButton.onClick = OnClickHowToButton;
            _progressButton.onClick = OnClickProgressButton;

            // The arrows reuse Flick with the opposite direction, so the right arrow acts like a
            // leftward swipe, and the busy and vertical checks apply to arrow taps too.
            _rightArrow.onClick = () => Flick(InputManager.Direction.LEFT);
            _leftArrow.onClick = () => Flick(InputManager.Direction.RIGHT);

            // タップの動きの基準座標を決めてあげる
            _arrowAnim.SetStartPosition(
                new Vector3(-ScreenHalfSize.x + 34, -42, 0f),
                new Vector3(ScreenHalfSize.x - 34, -42, 0f)
            );

            // The display is hidden only after its handlers are wired, so it stays inactive until
            // it is entered.
            SetActive(false);
        }

        /// <summary> 初期セット </summary>
        private void Initialize(System.Action callback)
        {
            if (_isInitialized)
            {
                // 初期化済みなら何もしない
                callback.InvokeSafe();
            }
            _isInitialized = true;
            // Create reports completion through its callback, and the enter coroutine waits on
            // that callback before it positions any door.
            _ui.Create(() => callback.InvokeSafe());
        }

        #region ===遷移アニメーション===

        /// <summary> 画面遷移アニメーション </summary>
        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Locks flicks and door taps for the whole transition; OnHomeEnableComplete releases
            // the lock.
            _isBusy = true;
            // Shows the buttons, character list, arrows and back button again, since _OnClickDoor
            // hid them before leaving for the map.
            SetUIActive(true);

            // 強制解決コンテンツの進捗情報をリセットしておく
            DalnomexDataManager.GetEndContentData().challengingMission = null;

            // EndContentのデータが存在しない場合
            if (!DalnomexDataManager.GetEndContentData().hasUserData)
            {
                // エンドコンテンツの初回情報をリクエストする
                // レスポンスは不要なので、何もしない
                yield return new Network.EndContentProgressConnection((top, progress) => true);
            }
            // UI初期化
            var mapInitialize = false;
            // Initialize's callback flips a local flag, and WaitUntil polls it each frame, so the
            // coroutine resumes only after UI creation reports done.
            Initialize(() => mapInitialize = true);
            yield return new WaitUntil(() => mapInitialize);

            // 初期配置をチェックする
            var doorPosition = EndContentHelper.GetDoorPosition();

            // 復帰時は復帰処理を行う
            var param = Parameter.parameter as EndContentTopParameter;
            // A return parameter overrides the computed position. For example, coming back with
            // centerPosition 3 centres door 3. A parameter built with the reward constructor
            // leaves centerPosition at its default of 0.
            if (param != null)
            {
                doorPosition = param.centerPosition;
                // Kept until OnHomeEnableComplete, which shows it once the transition has
                // finished.
                _firstStoryRewards = param.firstTimeReward;
            }
            var doorInitialize = false;
            // Setup completes asynchronously; its flag is awaited only at the end, after the back
            // button is adjusted.
            _ui.Setup(doorPosition, () => doorInitialize = true);
            _ui.StartTask();

            // When the manager is in story view or the end-content map state, the back button is
            // redirected to the quest top with a black transition.
            if (manager.currentState == HomeSceneManager.DisplayState.STORY_VIEW ||
                manager.currentState == HomeSceneManager.DisplayState.END_CONTENT_MAP)
            {
                // スクロールデータバーの戻るボタンの上書き
                manager.ui.backButton.ClickOverrideAction = () =>
                {
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP, null, null);
                };
            }
            yield return new WaitUntil(() => doorInitialize);
        }

        /// <summary> 強制解決のゲームオーバー画面遷移時処理 </summary>
        private void OnForceStoryEnd(bool success)
        {
            // Re-enters this same display through a black transition.
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_TOP, null, null);
        }

        protected override void OnHomeEnableComplete()
        {
            // Input unlocks only here, after the enter coroutine has waited for door setup.
            _isBusy = false;
            InputManager.Instance.FlickCallback += Flick; // フリック入力を行う
            _arrowAnim.StartAnimation();  // スワイプ出来ることを伝えるアニメーションを流す

            // Runs last, so a pending reward window can take the busy lock straight back.
            ShowForceStoryReward();
        }

        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            // The lock stays set after leaving and is released by the next enable completion.
            _isBusy = true;
            _ui.EndTask();
            yield break;
        }

        protected override void OnHomeDisableComplete()
        {
        	// Runs once the display is hidden, so a door opened for the map transition shows
        	// closed on return.
        	_ui.CloseDoor();
            _ui.ResetContainer();
            _arrowAnim.KillAnimation();
        }

        #endregion

        #region ===初回到達報酬===

        /// <summary> 初回到達報酬の表示 </summary>
        private void ShowForceStoryReward()
        {
            // 到達報酬情報がない場合は何もしない
            if (_firstStoryRewards == null)
            {
                return;
            }

            // Held busy while the reward window is open; only its OK button clears the lock.
            _isBusy = true;

            var w = EndContentTopFirstAccessWindow.Create(gameObject, _firstStoryRewards);
            w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
            {
                _isBusy = false;
                // Cleared so that an entry without a new parameter does not show the same reward
                // again.
                _firstStoryRewards = null;
                w.Close();
            });
            w.Open();
        }

        #endregion

        #region ===フリック操作===

        /// <summary> フリック操作 </summary>
        public void Flick(InputManager.Direction direction)
        {
            // Flicks are also dropped while the tutorial popup is showing.
            if (_isBusy || popupTutorial.isShowing)
            {
                // ビジー中フリック操作はしない
                return;
            }

            // Direction is tested as bit flags, so a flick carrying any VERTICAL bit is ignored
            // and only horizontal swipes move the doors.
            if ((direction & InputManager.Direction.VERTICAL) != 0)
            {
                return;
            }

            _isBusy = true;
            // _ui.Flick runs as a coroutine and calls back when the move ends, which releases the
            // lock.
            StartCoroutine(
                _ui.Flick(direction, () => _isBusy = false)
            );
        }

        #endregion

        #region ===ボタン操作===

        /// <summary>
        /// 扉ボタンイベント
        /// </summary>
        public void OnClickDoor()
        {
            var centerPos = _ui.currentCenterPosition;
            // 無効な値の場合は何もしない
            var size = EndContentHelper.GetEnableChallengeECCount();
            // centerPos indexes the challengeable end contents. With 5 entries, only 0 to 4
            // proceed. _OnClickDoor reads the same index again.
            if (centerPos < 0 || centerPos >= size || _isBusy)
            {
                return;
            }

            StartCoroutine(_OnClickDoor());
        }

        /// <summary> 扉ボタンイベント </summary>
        private IEnumerator _OnClickDoor()
        {
            _isBusy = true;
            // Hides the buttons and arrows so they stay out of the door-opening animation.
            SetUIActive(false);

            // データ準備
            var challengeEc = EndContentHelper.GetEnableChallengeEC()[_ui.currentCenterPosition];

            // マップ画面に遷移する
            _ui.centerDoor.OpenDoor();
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.DOOR_OPEN01);

            _ui.CharacterPopupDisable(true);

            // The 0.2 s wait lets the door start opening before the zoom, and the 0.3 s wait lets
            // the zoom play before the black switch: 0.5 s in all.
            yield return new WaitForSeconds(0.2f);

            _ui.ZoomContainer();

            yield return new WaitForSeconds(0.3f);

            // マップ画面に遷移
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_MAP,
                                       new EndContentMapParameter(challengeEc.id),
                                       null);
        }

        /// <summary>
        /// 「あそびかた」ボタンクリック
        /// </summary>
        private void OnClickHowToButton()
        {
            // The tutorial's close callback releases the lock.
            _isBusy = true;
            manager.popupTutorialController.Show(PopupTutorialType.END_CONTENT,
                                                 () => _isBusy = false);
        }

        /// <summary>
		/// 「みんなのとびら一覧」ボタンクリック
		/// </summary>
        private void OnClickProgressButton()
        {
            // みんなのとびら一覧ウィンドウを開く
            _characterSelectWindow.OpenWindow(
                gameObject, (string id)=> {
                    // The selection is handled before the window closes; an empty id returns early
                    // in OnSelectCharacterPopup.
                    OnSelectCharacterPopup(id);
                    _characterSelectWindow.CloseWindow();
                }, _characterSelectWindow.CloseWindow, CharacterSelectCell.ViewType.EC_TOP);
        }

        /// <summary>
		/// 「みんなのとびら一覧」で選択されたキャラクター
		/// </summary>
        private void OnSelectCharacterPopup(string characterId)
        {
            if (string.IsNullOrEmpty(characterId))
            {
                return;
            }

            StartCoroutine(_OnSelectCharacterPopup(characterId));
        }

        /// <summary> 「みんなのとびら一覧」で選択されたキャラクター </summary>
        private IEnumerator _OnSelectCharacterPopup(string characterId)
        {
            // コンテンツ取得
            var ec = EndContentHelper.GetEndContentByCharacterId(characterId);
            // Ends without any change when no end content matches the character.
            if (ec == null)
            {
                yield break;
            }

            _isBusy = true;
            var doorPosition = EndContentHelper.GetDoorPosition(ec);
            // Recentres on the chosen door. _isBusy doubles as the wait flag and is cleared by
            // Setup's callback, so OnClickDoor and Unlock below pass their busy checks.
            _ui.Setup(doorPosition, () => { _isBusy = false; });
            yield return new WaitUntil(() => !_isBusy);

            // 遷移判定
            if (DalnomexDataManager.GetEndContentData().IsRelease(ec.id))
            {
                // 解放済みならそのまま遷移する
                OnClickDoor();
            }
            else
            {
                // 解放
                Unlock();
            }
        }

        #endregion

        /// <summary> マップに飛ぶ際用のトップ遷移情報を返す </summary>
        private EndContentTopParameter CreateReturnParam()
        {
            // Captures the current door index in a form the enter coroutine restores as
            // centerPosition.
            return new EndContentTopParameter(_ui.currentCenterPosition);
        }

        #region ===解禁処理===

        /// <summary> 解禁 </summary>
        public void Unlock()
        {
            if (_isBusy)
            {
                return;
            }

            var ecDetail = EndContentHelper.GetEnableChallengeEC()[_ui.currentCenterPosition];
            // An unlocked door needs no confirmation window.
            if (ecDetail.unlock)
            {
                // 解禁済みなら何もしない
                return;
            }

            // 解禁確認ウィンドウの表示
            var window = EndContentTopUnlockConfirmWindow.Create(gameObject);
            // OK is added first, so ButtonList[0] below refers to this button.
            window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
            {
                // 解禁処理
                _isBusy = true;
                StartCoroutine(_Unlock(ecDetail.ec)); // 解禁処理を呼び出す
                window.Close();
            });

            // When the consumption condition is not met, the OK button stays visible but is dimmed
            // to alpha 0.3 and has its collider off, so it cannot be tapped.
            if (!DalnomexConsumptionsUtility.CheckCondition(ecDetail.ec.consumptions))
            {
                // ハーブ交換条件が達成済みでない場合は、「調べる」ボタンをグレーアウト
                var button = window.ButtonList[0];
                button.enabledCollider = false;
                button.widget.alpha = 0.3f;
            }

            // Only the first normal card reward is linked to the card detail screen.
            if (Network.RewardHelper.HasCardReward(ecDetail.ec.rewards))
            {
                // カード報酬が存在する場合はその情報をセットアップ
                var rewardCard = DalnomexDataManager.GetMaster().GetCardInfo(ecDetail.ec.rewards.normal.card[0].card_id);
                window.SetContent(ecDetail.ec, () =>
                {
                    window.Close();
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL,
                                               new Card.ToCardDetailParameter(CardDetail.CardDetailModuleParameter.CreateAlbumCardParam(rewardCard)),
                                               null);
                });
            }
            // Cancel only closes the window; _isBusy was never set on this path.
            window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, window.Close);
            window.Open();
        }

        /// <summary> 解禁処理 </summary>
        private IEnumerator _Unlock(Network.EndContentInfo ecInfo)
        {
            // 解禁をリクエストする
            var conn = new Network.EndContentUnlockConnection(ecInfo.id, dto => true);
            // The response handler just returns true; the result is read from conn.unlockDto after
            // the yield.
            yield return conn;
            if (!conn.IsSuccess)
            {
                // On failure the lock is released and nothing on screen changes.
                _isBusy = false;
                yield break;
            }

            _ui.CharacterPopupDisable(false);

            // 炎が燃えるアニメーション生成
            yield return new WaitForSeconds(DalnomexCommonAnimation.SHORT_DURATION);
            // Builds the fade-in for both fires from alpha 0; Play is called only after the door
            // UI has been refreshed.
            var fireTween = _ui.centerDoor.CreateFireTween();

            // 解放により新規獲得したキャラクターとドレスを解析
            var newCharacterList = new List<string>();
            var newDressList = new List<Network.NewDressInfo>();

            // Null lists count as empty, so nothing is gained from them.
            if (conn.unlockDto.new_characters != null)
            {
                foreach (var data in conn.unlockDto.new_characters)
                {
                    newCharacterList.Add(data.character_id);
                }
            }

            if (conn.unlockDto.new_dresses != null)
            {
                foreach (var data in conn.unlockDto.new_dresses)
                {
                    newDressList.Add(new Network.NewDressInfo(data.dress_id, data.card_story_id));
                }
            }

            // The new-item window opens only when at least one character or dress was gained, and
            // the flow waits for it to close.
            if (newCharacterList.Count > 0 || newDressList.Count > 0)
            {
                // 解放により新たにキャラクターかドレスを獲得した場合
                var completeNewItem = false;
                _newItemGetWindow.OpenWindow(gameObject, newCharacterList, newDressList, () => completeNewItem = true);
                yield return new WaitUntil(() => completeNewItem);
            }

            bool _uiComplete = false;

            /// 解放後の各情報を反映させる
            _ui.Setup(_ui.currentCenterPosition, () => _uiComplete = true);
            // Setup runs again on the same index so the door reflects its unlocked state before
            // the fire plays.
            yield return new WaitUntil(() => _uiComplete);

            _ui.CharacterPopupEnable();

            // 炎のアニメーションを流す
            fireTween.Play();

            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.FIRE01);

            // The lock is released only after the whole unlock presentation.
            _isBusy = false;
        }

        #endregion

        #region ===その他subメソッド===

        /// <summary> Activeのセット </summary>
        private void SetUIActive(bool active)
        {
            _howtoButton.gameObject.SetActive(active);
            _progressButton.gameObject.SetActive(active);
            _ui.characterListController.gameObject.SetActive(active);
            _ui.arrows.SetActive(active);
            // Also toggles the manager's shared back button, not just this screen's widgets.
            manager.ui.backButton.gameObject.SetActive(active);
        }

        #endregion
    }

    /// <summary> 遷移情報 </summary>
    public class EndContentTopParameter : IDisplayChangeParameter
    {
        /// <summary> 遷移情報のセットアップ </summary>
        public EndContentTopParameter(int centerPosition)
        {
            this.centerPosition = centerPosition;
        }

        /// <summary> 遷移情報のセットアップ </summary>
        public EndContentTopParameter(Dalnomex.Api.RewardDto firstTimeReward)
        {
            this.firstTimeReward = firstTimeReward;
        }

        #region ===プロパティ===

        /// <summary> 扉の配置 </summary>
        public int centerPosition { get; private set; }

        /// <summary> 初回到達報酬 </summary>
        public Dalnomex.Api.RewardDto firstTimeReward { get; private set; }
        #endregion
    }
}
