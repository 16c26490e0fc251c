/*
 * Runs the home-scene screen that shows another user's profile, building on ProfileDisplayBase. On
 * enable it activates itself, picks the target user ID, fetches the profile, loads the favorite
 * character for observer mode, fills the container, sets the camera and wires the back button, in
 * that order. The user ID comes from the display-change parameter, or from cachedUserID when the
 * manager is in CARD_DETAIL. Entering observer mode hides the header, footer, menu, title and
 * window. Leaving it restores them and re-applies the back target. Disabling destroys the
 * character model and shows the window again.
 */
using System.Collections;
using TalsaRa;
using DG.Tweening;
using Network;
using UnityEngine;

namespace Home.Profile
{
    public class OtherProfileDisplay : ProfileDisplayBase
    {
        #region SerializeField
        [SerializeField]
        private OtherProfileContainer _profileContainer;

        [SerializeField]
        private UISprite _otherProfileSubButtonImg;
        #endregion

        /// <summary>
        /// Last user ID read from a ToProfileParameter. _TryGetRequiredParam reuses it while the
        /// manager's current state is CARD_DETAIL instead of reading Parameter.parameter.
        /// </summary>
        private string cachedUserID = null;


        public override void OnStart()
        {
            base.OnStart();
            // Registers under OTHER_PROFILE and stays hidden until the enable coroutine calls
            // SetActive(true).
            RegisterScene(HomeSceneManager.DisplayState.OTHER_PROFILE);
            SetActive(false);
        }

        #region UIDisplayBase Implementation
        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            yield return base.OnHomeEnableStartCoroutine();
            // Activation must come before StartCoroutine, because Unity cannot start a coroutine
            // on an inactive GameObject.
            SetActive(true);
            yield return StartCoroutine(_Initialize());

            // Moves the sub-button image to the same height as the header's right button while
            // keeping its own x and z.
            var pos = manager.ui.GetRightBtnPosition();
            var buttonPos = _otherProfileSubButtonImg.transform.position;

            buttonPos.x = _otherProfileSubButtonImg.transform.position.x;
            buttonPos.y = pos.y;
            buttonPos.z = _otherProfileSubButtonImg.transform.position.z;

            _otherProfileSubButtonImg.transform.position = buttonPos;
        }

        protected override void OnHomeEnableComplete()
        {
            base.OnHomeEnableComplete();
        }

        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            yield break;
        }

        protected override void OnHomeDisableComplete()
        {
            base.OnHomeDisableComplete();
            // Releases the model through CharacterManager by the model's own index, then drops the
            // reference.
            if (_characterModel != null)
            {
                MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter(_characterModel.modelIndex);
            }
            _characterModel = null;

            // Observer mode hides the window, so disabling shows it again for the next enable.
            _profileContainer.ShowWindow();
        }
        #endregion

        protected override ProfileParams _TryGetRequiredParam()
        {
            // A cached ID is used only when the manager reports CARD_DETAIL, so the same user's
            // profile is reloaded.
            if (cachedUserID != null && manager.currentState == HomeSceneManager.DisplayState.CARD_DETAIL) {
                return new ProfileParams(cachedUserID);
            }

            var otherParam = Parameter.parameter as ToProfileParameter;
            // With no parameter or an empty user ID, it logs, resets the display and returns to
            // the title scene.
            if (otherParam == null || string.IsNullOrEmpty(otherParam.userID))
            {
                Debug.LogErrorFormat("not found OtherProfile.UserID");
                Reset();
                DalnomexErrorUtility.ReturnToTitleScene();
            }
            cachedUserID = otherParam.userID;
            return new ProfileParams(otherParam.userID);
        }

        protected override void _InitializeDisplaySetting()
        {
            manager.ui.backButton.SetActive(true);
            SetBackTarget(Parameter.parameter as ToProfileParameter);
            UpdateFooter(true);
        }

        private IEnumerator _Initialize()
        {
            ProfileParams profileParams = _TryGetRequiredParam();

            // The fetch stores its result in _profileInfo through the base class; a null result
            // stops setup here.
            yield return StartCoroutine(_FetchUserProfileApi(profileParams));

            if (_profileInfo == null)
            {
                Debug.LogError("ProfileInfo update fail!!");
                yield break;
            }

            // Passing false takes the other-user path in the base class, which builds the model
            // from the favorite's dresses.
            yield return InitializeObserverMode(false, _profileInfo.favorite.characterId, OnObserverMode, OffObserverMode);
            InitializeContainer();
            InitializeCamera();
            _InitializeDisplaySetting();
        }

        private void InitializeContainer()
        {
            _profileContainer.RegisterOnChageToCardDetail(OnChageToCardDetail);
            _profileContainer.Initialize(_profileInfo);
        }

        private void OnObserverMode()
        {
            manager.ui.SetHeaderActive(false);
            manager.ui.SetFooterActive(false);
            manager.ui.SetMenuActive(false);
            manager.ui.SetTitleActive(false);
            // While observing, the back button leaves observer mode; OffObserverMode later puts
            // the normal back target back.
            manager.ui.backButton.ClickOverrideAction = () => OffObserverMode();
            _observerMode.ToggleObserverState();
            UpdateFooter(false);
            _profileContainer.HideWindow();
        }

        private void OffObserverMode()
        {
            manager.ui.backButton.ResetPosition();
            manager.ui.SetHeaderActive(true);
            manager.ui.SetFooterActive(true);
            manager.ui.SetMenuActive(true);
            manager.ui.SetTitleActive(true);
            _observerMode.ToggleObserverState();
            UpdateFooter(true);
            _profileContainer.ShowWindow();
            // Resets the observer camera first, then re-applies this screen's fixed camera framing
            // on top of it.
            _observerMode.InitializeCamera();
            InitializeCamera();
            SetBackTarget(Parameter.parameter as ToProfileParameter);
        }

        private void SetBackTarget(ToProfileParameter param)
        {
            // Without a parameter, or with both fromState and returnParam null, the override is
            // cleared and the back button keeps its default behavior.
            if (param == null || (param.fromState == null && param.returnParam == null))
            {
                manager.ui.backButton.ClickOverrideAction = null;
                return;
            }
            manager.ui.backButton.ClickOverrideAction = () =>
            {
                // A missing fromState falls back to MY_PAGE. For example, a parameter with only
                // returnParam set goes to MY_PAGE with that returnParam.
                manager.SwitchDisplayBlack(param.fromState ?? HomeSceneManager.DisplayState.MY_PAGE,
                    param.returnParam);
            };
        }
    }
}
