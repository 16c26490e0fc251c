/*
 * Runs the dressing screen for one character. On enable, behind the loading overlay, it reads the
 * selected character id from the screen parameter and sets up the camera, the model and the UI. It
 * then builds the dress and accessory icon lists, caches their preview voices and clears the
 * new-dress mark. Icon drops go through the model controller, and the shared _changeDress flag
 * mirrors the controller's changed-outfit check, which drives the decide button and the back
 * confirmation. A toggle switches between the normal view and a full-view observer mode by
 * retargeting the back button. Saving sends the current dresses and returns to the character
 * screen once the connection succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Loading;
using Dalnomex.Api;
using Network;
using UnityEngine;
using System;

namespace Home.Dressing
{
    /// <summary>
    /// きせかえディスプレイ.
    /// </summary>
    public class DressingDisplay : HomeDisplayBase
    {
        /// <summary>
        /// Screen x threshold for a dress drop: it equips only when the pointer x is at or above
        /// -150. For example, x = -100 passes, while x = -200 makes DropDressIcon return NONE.
        /// </summary>
        private const float EQUIP_POSITION = -150f;

        private const int _cellCount = 10;


        [SerializeField]
        private DressingUIController _uiController;

        [SerializeField]
        private DressingModelController _modelController;

        // 全体図ボタン
        [SerializeField]
        private UIWidget _observerWidget;

        [SerializeField]
        private GameObject _displayContainer;

        /// <summary>
        /// Only _GetInitialDisplayParams writes this, so it keeps its previous value when no usable
        /// parameter arrives. characterInfo, the dress lists, the save request and navigation all
        /// key off it.
        /// </summary>
        private string _characterId;

        private string _body;

        private string _head;

        private string _face;

        /// <summary>
        /// True while the model controller reports a changed outfit; BackDisplay asks for
        /// confirmation only when it is set.
        /// </summary>
        private bool _changeDress;

        /// <summary>
        /// Chooses which branch _ToggleObserver runs. It is flipped together with the observer
        /// component's own toggle, so the two stay paired.
        /// </summary>
        private bool _observerActive;

        private ObserverMode _observerMode;

        private HomeModelTouchManager _touchManager;

        private HomeModelReactionManager _reactionManager;

        /// <summary>
        /// Fetched from user data on every access rather than cached; it is null when no character
        /// id is set.
        /// </summary>
        public UserCharacterInfo characterInfo
        {
            get
            {
                if (string.IsNullOrEmpty(_characterId))
                {
                    return null;
                }
                return DalnomexDataManager.GetUser().GetUserCharacter(_characterId);
            }
        }
        /// <summary>
        /// Filled by _SetupTab and then passed to the voice cache step; acceList holds face, head,
        /// hand and hair items together.
        /// </summary>
        public List<DressInfo> dressList { get; private set; }

        public List<DressInfo> acceList { get; private set; }


        /// <summary>
        /// Touches on the model are forwarded to the reaction manager, which reacts only while
        /// observer mode is not in operation. The display registers under CHARACTER_DETAIL and
        /// starts hidden.
        /// </summary>
        public override void OnStart()
        {
            this._observerMode = base.GetComponent<ObserverMode>();

            this._reactionManager = this.WeakAddComponent<HomeModelReactionManager>();
            this._reactionManager.ReactionCondition += () => !this._observerMode.IsInOperation;

            this._touchManager = this.WeakAddComponent<HomeModelTouchManager>();

            this._touchManager.CharacterTouchAction += this._reactionManager.CharacterTouchAction;

            base.RegisterScene(HomeSceneManager.DisplayState.CHARACTER_DETAIL);

            this.SetActive(false);
        }

        /// <summary>
        /// The model controller setup is awaited first because later steps read its state: observer
        /// mode uses its modelIndex and the tabs mark its current characterDresses.
        /// </summary>
        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            SceneLoadingManager.Show();

            GameCameraController.Instance.ResetFOV();
            GameCameraController.Instance.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
            GameCameraController.Instance.baseRotationEulerAngles = new Vector3(5.5f, -180, 0.0f);
            GameCameraController.Instance.basePosition = new Vector3(0.2f, 1.45f, 6.4f);

            this._GetInitialDisplayParams();

            // On a missing character it hides the overlay and stops before any model or UI setup.
            if (this.characterInfo == null || this.characterInfo.characterId == null)
            {
                Debug.LogError("キャラクター情報取得失敗.");
                // This hides the loading overlay and exits without setting up the model.
                SceneLoadingManager.Hide();
                yield break;
            }

            // Cleared on every enable so that unsaved changes or full view from an earlier visit
            // do not carry over.
            this._changeDress = false;
            this._observerActive = false;

            // フィッティングエリアセットアップ
            yield return base.StartCoroutine(this._modelController.SetUp(base.manager, this._characterId));
            this._uiController.SetUp(base.manager);

            this._SetupObserverMode();

            // Each call stores its list in dressList or acceList, and the voice cache calls below
            // depend on both being set.
            this._SetupTab(TabType.DRESS);
            this._SetupTab(TabType.ACCE);

            // 着せ替え用プレビューボイスキャッシュ作成
            yield return base.StartCoroutine(this._modelController.CreateVoiceCaches(this.dressList));
            yield return base.StartCoroutine(this._modelController.CreateVoiceCaches(this.acceList));
           
            TalsaRa.MonoBehaviourExtendSingleton<Game3DManager>.Instance.GetLightController().eulerAngles = new Vector3(0, 180, 0);

            // NEWマーク消去処理
            yield return base.StartCoroutine(this._SetCharacterDressMark());

            SceneLoadingManager.Hide();
        }

        /// <summary>
        /// The back button is routed to BackDisplay so that unsaved changes can be confirmed before
        /// leaving.
        /// </summary>
        protected override void OnHomeEnableComplete()
        {
            // 戻るボタン押下オーバーライド
            base.manager.ui.backButton.ClickOverrideAction = this.BackDisplay;
            base.manager.ui.menu.SetActive(false);
        }

        /// <summary>
        /// Undoes the setup from enabling, so the next enable starts from a reset observer,
        /// reaction manager, model and UI.
        /// </summary>
        protected override void OnHomeDisableComplete()
        {
            this._observerMode.Reset();
            this._reactionManager.Reset();
            this._modelController.Reset(manager);
            this._uiController.Reset();
        }

        /// <summary>
        /// 画面生成パラメータの読み込み.
        /// </summary>
        private void _GetInitialDisplayParams()
        {
            // A null parameter or one of any other type leaves _characterId unchanged; so does an
            // empty selectedCharacterId.
            if (Parameter.parameter == null || !(Parameter.parameter is DressingDisplayParameter))
            {
                return;
            }

            DressingDisplayParameter dressingDisplayParameter = Parameter.parameter as DressingDisplayParameter;

            if (!string.IsNullOrEmpty(dressingDisplayParameter.selectedCharacterId))
            {
                _characterId = dressingDisplayParameter.selectedCharacterId;
            }
        }

        /// <summary>
        /// 全体図モードのセットアップ.
        /// </summary>
        private void _SetupObserverMode()
        {
            // One model info object gives the observer, touch manager and reaction manager the
            // same model index and character id.
            ObserverMode.ObserverModelInfo modelInfo = new ObserverMode.ObserverModelInfo(this._modelController.modelIndex, this.GetCharacterId());

            this._observerMode.SetObserverModel(modelInfo);
            this._observerMode.PlayMotion();

            // 全体図モードのボタン生成
            this._observerMode.CreateObserverOnButton(this._observerWidget, this._ToggleObserver);

            // 全体図モード常駐パーツ生成
            this._observerMode.ShowNormalModeUI();

            //リアクションマネージャーに引数を渡して初期化
            this._touchManager.Initialize(modelInfo.modelIndex);

            // Started without being awaited, so the enable coroutine continues while the reactions
            // load.
            StartCoroutine(this._reactionManager.Initialize(modelInfo.characterId, modelInfo.modelIndex));
        }

        /// <summary>
        /// Normal: Observer切り替え.
        /// </summary>
        private void _ToggleObserver()
        {
            // 全体図切り替え
            this._observerMode.ToggleObserverState();

            // Entering full view: the dressing UI is hidden, touches are enabled, and the back
            // button now leaves full view instead of the screen.
            if (!this._observerActive)
            {   // 全体図表示
                this._displayContainer.SetActive(false);

                // 画面タイトル、ヘルプボタンは非表示のまま
                base.manager.ui.SetTitleActive(false);
                base.manager.ui.SetHelpActive(false);

                this._observerActive = true;

                this._touchManager.Enabled(true);

                base.manager.ui.backButton.ClickOverrideAction = this._ToggleObserver;
            }
            else
            {   // Normal表示
                // Leaving full view restores the UI, turns touches off and resets the camera to
                // the same base values used on enable.
                this._displayContainer.SetActive(true);

                // 画面タイトル、ヘルプ、戻るボタンを切り替え
                base.manager.ui.SetTitleActive(true);
                base.manager.ui.SetHelpActive(true);
                base.manager.ui.SetBackButtonActive(true);

                this._observerActive = false;

                this._touchManager.Enabled(false);

                this._observerMode.ResetCamera();

                // ブラックアウトして戻る
                base.manager.ui.backButton.ClickOverrideAction = this.BackDisplay;

                GameCameraController.Instance.ResetFOV();
                GameCameraController.Instance.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
                GameCameraController.Instance.baseRotationEulerAngles = new Vector3(5.5f, -180, 0.0f);
                GameCameraController.Instance.basePosition = new Vector3(0.2f, 1.45f, 6.4f);
            }
        }

        /// <summary>
        /// With unsaved changes, OK leaves without saving and Cancel only closes the popup;
        /// otherwise it navigates straight to the character screen.
        /// </summary>
        public void BackDisplay()
        {
            // 着せ替え完了してない場合に戻るを押下できたときに確認メッセージ表示
            if (this._changeDress)
            {
                var alertPopup = DalnomexCommonWindowBase.CreateCommonWindow(this.transform.parent.gameObject);
                alertPopup.SetTitle(Localize.Get("dressing.back_warning_title"))
                    .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
                    .SetMessage(Localize.Get("dressing.back_warning_message"))
                    .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                    {
                        this._ChangeToCharacterDisplay();
                        alertPopup.Close();
                    })
                    .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                    {
                        alertPopup.Close();
                    })
                    .Open();
            }
            else
            {            
                // キャラクター詳細遷移
                this._ChangeToCharacterDisplay();
            }
        }

        /// <summary>
        /// Called from the decide button. One DTO is built per entry of the model controller's
        /// characterDresses, with the enum name as dress_type; a BODY entry, for example, gives
        /// "BODY". The response callback also passes its second result to the mission helper before
        /// judging success.
        /// </summary>
        public IEnumerator SaveCharacterDressData()
        {
            _uiController.SetColliderActive(true);

            List<CharacterSetDressDressesDto> dtoList = new List<CharacterSetDressDressesDto>();

            foreach (KeyValuePair<GameEnum.DressType, string> dress in this._modelController.characterDresses)
            {
                CharacterSetDressDressesDto dto = new CharacterSetDressDressesDto();
                dto.dress_id = dress.Value;
                dto.dress_type = dress.Key.ToString();

                dtoList.Add(dto);
            }

            CharacterSetDressConnection connection = new CharacterSetDressConnection(this.GetCharacterId(), dtoList, (dto, dto2) =>
            {
                missionHelper.UpdateCheckedMission(dto2);

                return dto != null && dto.success;
            });

            yield return connection;

            // 通信失敗の場合は何も行わない.
            if (!connection.IsSuccess)
            {
                // On failure the coroutine ends here without navigating, and the UI collider stays
                // as set above.
                yield break;
            }

            // 保存が成功した場合、キャラ詳細に遷移.
            this._ChangeToCharacterDisplay();
        }

        /// <summary>
        /// ドロップ時の処理.
        /// </summary>
        /// <param name="dressInfo">ドロップされた着せ替えアイテムの情報</param>
        /// <returns>
        /// GameEnum.DressingType
        /// 着用：DRESS 　外した：REMOVE 着せ替えが行われなかった：NONE
        /// </returns>
        public GameEnum.DressingType DropDressIcon(DressInfo dressInfo)
        {
            // 着せ替え操作可能な場合
            if (this._modelController.IsEnableChange())
            {
                // ドロップ位置定義値がドロップされたポジションより小さいかを判定する
                if (InputManager.position.x >= EQUIP_POSITION)
                {
                    // The bool chooses the return value: true is reported as DRESS and false as
                    // REMOVE.
                    bool changeCheck = this._modelController.ChangeDress(dressInfo);

                    // 着せ替えが変更された場合
                    if (this._modelController.IsChangedDress())
                    {
                        // Follows the whole-outfit check rather than changeCheck, so the decide
                        // button and the back confirmation depend on whether the outfit counts as
                        // changed, not on this single drop.
                        this._uiController.SetDecideButtonActive(true);
                        this._changeDress = true;
                    }
                    else
                    {
                        this._uiController.SetDecideButtonActive(false);
                        this._changeDress = false;
                    }

                    // 着せ替えの着用が成功している場合
                    if (changeCheck == true)
                    {
                        return GameEnum.DressingType.DRESS;
                    }
                    else
                    {
                        return GameEnum.DressingType.REMOVE;
                    }
                }
            }

            // Reached when the controller refuses changes or when the drop lands left of
            // EQUIP_POSITION.
            return GameEnum.DressingType.NONE;
        }

        /// <summary>
        /// ドロップ時の外すアイコン用処理.
        /// </summary>
        /// <returns>
        /// GameEnum.DressingType
        /// 着せ替えが行われた場合：REMOVE 着せ替えが行われなかった：NONE
        /// </returns>
        public GameEnum.DressingType DropRemoveIcon()
        {
            // 着せ替え操作可能な場合
            if (this._modelController.IsEnableChange())
            {
                // Afterwards the decide button and _changeDress are recomputed from the
                // controller, as in DropDressIcon.
                this._modelController.RemoveAcce();

                this._uiController.SetDecideButtonActive(this._modelController.IsChangedDress());
                this._changeDress = this._modelController.IsChangedDress();

                return GameEnum.DressingType.REMOVE;
            }

            return GameEnum.DressingType.NONE;
        }

        //----------------------------------------
        // セットアップ
        //----------------------------------------

        private void _SetupTab(TabType tabType)
        {
            // The icons are created with the model's current dresses, so the model controller must
            // already be set up.
            List<DressInfo> infoList = this._GetDressInfoList(tabType);

            // 有効なアイコンオブジェクトの再利用とウィジットの再配置.
            this._uiController.CreateDressIcons(infoList, tabType, this._modelController.characterDresses);

            if (tabType == TabType.DRESS)
            {
                this.dressList = infoList;
            }
            else
            {
                this.acceList = infoList;
            }
         }

        /// <summary>
        /// 着せ替えリストを取得する.
        /// </summary>
        /// <param name="tabType">生成するタブの種類</param>
        /// <returns>着せ替えアイテムのリスト</returns>
        private List<DressInfo> _GetDressInfoList(TabType tabType)
        {
            UserDressesInfo userDressesInfo = DalnomexDataManager.GetUser().GetUserDressesInfo();
            List<DressInfo> infoList = new List<DressInfo>();

            if (tabType == TabType.DRESS)
            {   // 着替え用のリストを取得
                infoList = userDressesInfo.GetDressList(this.GetCharacterId(), GameEnum.DressType.BODY);
            }
            else
            {   // アクセサリー用のリストを取得
                // The accessory tab lists face items, then head, hand and hair items, appended
                // with AddRange into the list returned for ACCE_FACE.
                infoList = userDressesInfo.GetDressList(this.GetCharacterId(), GameEnum.DressType.ACCE_FACE);

                infoList.AddRange(userDressesInfo.GetDressList(this.GetCharacterId(), GameEnum.DressType.ACCE_HEAD));
                infoList.AddRange(userDressesInfo.GetDressList(this.GetCharacterId(), GameEnum.DressType.ACCE_HAND));
                infoList.AddRange(userDressesInfo.GetDressList(this.GetCharacterId(), GameEnum.DressType.HAIR));
            }

            return infoList;
        }

        /// <summary>
        /// 着せ替え情報を取得する.
        /// </summary>
        /// <param name="dressId">取得する着せ替えID</param>
        /// <returns>
        /// 着せ替えIDと一致するマスターデータのDressInfo.
        /// </returns>
        private DressInfo _GetDressInfo(string dressId)
        {
            // マスターデータから着せ替え情報を取得
            DressInfo dressInfo = DalnomexDataManager.GetMaster().GetDressInfo(dressId);

            return dressInfo;
        }

        // 画面遷移
        private void _ChangeToCharacterDisplay()
        {
            // The character screen is opened for the same character id, so it shows the character
            // that was just dressed.
            Character.CharacterDisplayParameter parameter = new Character.CharacterDisplayParameter();
            parameter.SelectedCharacterId = this.GetCharacterId();

            base.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER, parameter);
        }

        public String GetCharacterId()
        {
            return this._characterId;
        }

        private IEnumerator _SetCharacterDressMark()
        {
            // NEW採用がない場合は処理実行しない
            if (!(this.characterInfo.hasNewDress))
            {
                yield break;
            }

            // This runs only when the character has new dresses; the coroutine waits for the
            // connection but does nothing with its outcome.
            DressMarkConnection connection = new DressMarkConnection(this._characterId, (dto) =>
            {
                return dto != null && dto.success;
            });

            yield return connection;
        }

        public void SetUIColliderActive(bool act)
        {
            // Lets other components toggle the UI controller's colliders; SaveCharacterDressData
            // switches them on by itself.
            _uiController.SetColliderActive(act);
        }
    }
}
