/*
 * Provides shared behavior for profile displays in the home scene. It fetches a profile into
 * _profileInfo, loads and shows the favorite character model for observer mode, sets a fixed
 * camera, and switches to card detail. Subclasses supply the user ID through _TryGetRequiredParam
 * and the screen setup through _InitializeDisplaySetting. Disabling calls Reset, which resets
 * observer mode, destroys the model created under modelIndex and turns the footer back on.
 * ToProfileParameter carries the target user and return route; ProfileParams carries the ID used
 * for the request.
 */
using System;
using System.Collections;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Profile
{
    public abstract class ProfileDisplayBase : HomeDisplayBase
    {
        #region SerializeField
        [SerializeField]
        protected ObserverMode _observerMode;

        [SerializeField]
        private UIWidget _observerOnWidget;
        #endregion

        protected ObserverMode.ObserverState ProfileViewState {
            get { return _observerMode.CurrentObserverState; }
        }

        protected ProfileInfo _profileInfo;

        /// <summary>
        /// Index of the model created by InitializeObserverMode; -1 when none was created. Reset
        /// destroys the model by this index.
        /// </summary>
        private int modelIndex = -1;
        protected CharacterModelController _characterModel;


        public override void OnStart()
        {
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            yield break;
        }

        protected override void OnHomeEnableComplete()
        {
        }

        protected override void OnHomeDisableComplete()
        {
            Reset();
        }

        /// <summary>
        /// The connection's handler stores the result through _ValidationAndUpdateInfo. A failed
        /// connection sends the game back to the title scene.
        /// </summary>
        protected IEnumerator _FetchUserProfileApi(ProfileParams profileParams)
        {
            ProfileGetConnection connection = new ProfileGetConnection(profileParams.userId, (dto) => {
                return _ValidationAndUpdateInfo(dto, profileParams);
            });

            yield return connection;

            if (!connection.IsSuccess)
            {
                DalnomexErrorUtility.ReturnToTitleScene();
            }
        }

        /// <summary>
        /// Returns true and stores a new ProfileInfo for a non-null response. For a null response
        /// it sets _profileInfo to null and returns false.
        /// </summary>
        protected bool _ValidationAndUpdateInfo(Dalnomex.Api.ProfileGetResponseDto dto, ProfileParams profileParams)
        {
            if (dto != null)
            {
                _UpdateProfileInfo(new ProfileInfo(dto, profileParams));
                return true;
            }

            _UpdateProfileInfo(null);
            return false;
        }

        protected void _UpdateProfileInfo(ProfileInfo profileInfo)
        {
            this._profileInfo = profileInfo;
        }

        protected abstract void _InitializeDisplaySetting();

        protected abstract ProfileParams _TryGetRequiredParam();

        /// <summary>
        /// Creates the favorite model and waits for its load callback. It then activates the model
        /// at the origin, hands it to observer mode with opaque rendering, adds the observer-on
        /// button, shows the normal UI and plays a motion. Each failure logs and ends the coroutine
        /// early.
        /// </summary>
        protected IEnumerator InitializeObserverMode(bool isMyProfile, string favoriteCharacterId, Action onObserver, Action offObserver)
        {
            if (string.IsNullOrEmpty(favoriteCharacterId))
            {
                Debug.LogErrorFormat("not found FavoriteCharacterId : {0}", favoriteCharacterId);
                yield break;
            }

            bool modelLoaded = false;
            int modelIndexLoaded = -1;
            // Cleared before loading, so an early exit leaves no stale index for Reset.
            modelIndex = -1;

            if (isMyProfile)
            {
                modelIndex = manager.CreateCharacterModel(favoriteCharacterId, (index) => {
                    modelIndexLoaded = index;
                    modelLoaded = true;
                });
            }
            //ユーザー衣装をロード
            else if (_profileInfo != null && _profileInfo.favorite != null && _profileInfo.favorite.dresses != null && _profileInfo.favorite.dresses.Count > 0)
            {
                // For another user, the model is built only when the favorite has at least one
                // dress entry.
                modelIndex = manager.CreateCharacterModel(favoriteCharacterId, _profileInfo.favorite.dresses, null, (index) => {
                    modelIndexLoaded = index;
                    modelLoaded = true;
                });
            }

            // With neither branch taken, for example another user with no dresses, modelIndex
            // stays -1 and no model is shown.
            if (modelIndex < 0)
            {
                Debug.LogFormat("failed CreateCharacterModel.favoriteCharacterId : {0}", favoriteCharacterId);
                yield break;
            }

            yield return new WaitUntil(() =>
            {
                bool result = true;
                return modelLoaded == result;
            });

            // The callback's index must match the index returned by CreateCharacterModel, or the
            // model is not used.
            if (modelIndex != modelIndexLoaded)
            {
                Debug.Log("CreateCharacterModel : modelIndex != modelIndexLoaded");
                yield break;
            }

            _characterModel = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(modelIndex);
            if (_characterModel == null)
            {
                Debug.LogFormat("failed GetCharacterModel.modelIndex : {0}", modelIndex);
                yield break;
            }

            _characterModel.SetModelActive(true);
            MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterPosition(modelIndex, Vector3.zero);

            ObserverMode.ObserverModelInfo observerInfo = new ObserverMode.ObserverModelInfo(modelIndex, favoriteCharacterId, GameCameraController.RenderingType.OPAQUE);
            _observerMode.SetObserverModel(observerInfo);
            _observerMode.CreateObserverOnButton(_observerOnWidget, onObserver);
            _observerMode.ShowNormalModeUI();
            yield return _observerMode.PlayMotionCoroutine();
        }

        /// <summary>
        /// Applies fixed framing: field of view 30, camera at (0, 0.8, 4.2) turned 180 degrees
        /// about the y axis to face the origin, where the model is placed.
        /// </summary>
        protected void InitializeCamera()
        {
            GameCameraController.Instance.StopAnimationClip();
            GameCameraController.Instance.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
            GameCameraController.Instance.SetFOV(30);
            GameCameraController.Instance.basePosition = new Vector3(0, 0.8f, 4.2f);
            GameCameraController.Instance.baseRotation = Quaternion.Euler(new Vector3(0, -180, 0));
        }

        protected void UpdateFooter(bool useFooter)
        {
            enableFooter = useFooter;
        }

        /// <summary>
        /// In OTHER_PROFILE the card opens as a friend card; in any other state it opens as the
        /// user's own card. The current profile parameter is attached as returnParam so card detail
        /// can return here.
        /// </summary>
        protected void OnChageToCardDetail(UserCardInfo userCardInfo)
        {
            Card.ToCardDetailParameter cardParam = null;
            if (manager.currentState == HomeSceneManager.DisplayState.OTHER_PROFILE)
            {
                cardParam = new Card.ToCardDetailParameter(CardDetail.CardDetailModuleParameter.CreateFriendCardParam(userCardInfo));
            }
            else {
                cardParam = new Card.ToCardDetailParameter(CardDetail.CardDetailModuleParameter.CreateUserCardParam(userCardInfo));
            }
            ToProfileParameter profileParam = Parameter.parameter as ToProfileParameter;
            cardParam.returnParam = profileParam;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, cardParam);
        }

        protected void Reset()
        {
            _observerMode.Reset();
            manager.DestroyCharacterModelByIndex(modelIndex);
            UpdateFooter(true);
        }
    }

    /// <summary>
    /// Display-change parameter for opening a profile. fromState and returnParam decide where the
    /// back button leads.
    /// </summary>
    public class ToProfileParameter : IDisplayChangeParameter
    {
        public string userID { get; private set; }

        public IDisplayChangeParameter returnParam;

        /// <summary>
        /// Nullable, so an unset origin can be told apart and replaced with MY_PAGE by the back
        /// handler.
        /// </summary>
        public HomeSceneManager.DisplayState? fromState;

        public ToProfileParameter(string userId)
        {
            userID = userId;
        }
    }

    public class ProfileParams
    {
        public string userId { get; private set; }

        public ProfileParams(string userId) {
            this.userId = userId;
        }
    }
}
