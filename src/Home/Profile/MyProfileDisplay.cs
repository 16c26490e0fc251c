/*
 * Shows the player's own profile. On enable it fetches the profile, sets up observer mode for the
 * favourite character, and then fills the container and sets up the camera. That order matters,
 * because the container reads the fetched _profileInfo. Observer mode hides the screen chrome and
 * the profile windows, and pressing back or OffObserverMode brings them back. Both paths call
 * ToggleObserverState, so on and off have to alternate.
 */
using System.Collections;
using GameEnum;

namespace Home.Profile
{
    public class MyProfileDisplay : ProfileDisplayBase
    {
        [UnityEngine.SerializeField] private MyProfileContainer _profileContainer = null;

        #region ClassLifeCycle

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.MY_PROFILE);
            SetActive(false);
        }

        #endregion

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            yield return base.OnHomeEnableStartCoroutine();
            SetActive(true);
            yield return StartCoroutine(_Initialize());
            // The character's shadow stays off while this display is shown and is turned back on
            // when the display is disabled.
            _characterModel.SetShadowActive(false);
        }

        protected override void OnHomeEnableComplete()
        {
            base.OnHomeEnableComplete();
            DalnomexAndroidBackKey.CreateKeyBindObjectHome(this.gameObject, this.manager, 90);
        }

        /// <summary>
        /// Hides the model, restores its shadow and drops the reference. It shows the container
        /// again so that a later visit does not start with windows left hidden by observer mode.
        /// </summary>
        protected override void OnHomeDisableComplete()
        {
            base.OnHomeDisableComplete();
            this._characterModel.SetModelActive(false);
            this._characterModel.SetShadowActive(true);
            this._characterModel = null;
            this._profileContainer.ShowWindow();
        }

        protected override ProfileParams _TryGetRequiredParam()
        {
            // The own profile is requested with a null argument.
            return new ProfileParams(null);
        }

        protected override void _InitializeDisplaySetting()
        {
            UpdateFooter(true);
        }

        IEnumerator _Initialize()
        {
            ProfileParams profileParams = _TryGetRequiredParam();

            yield return StartCoroutine(_FetchUserProfileApi(profileParams));
            yield return InitializeObserverMode(true,_profileInfo.favorite.characterId,OnObserverMode,OffObserverMode);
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

            // The back button is overridden once. Pressing it leaves observer mode and then
            // removes the override.
            manager.ui.backButton.ClickOverrideAction = () =>
            {
                OffObserverMode();
                manager.ui.backButton.ClickOverrideAction = null;
            };

            _observerMode.ToggleObserverState();

            UpdateFooter(false);
            _profileContainer.HideWindow();

        }
        
        private void OffObserverMode()
        {
            manager.ui.SetHeaderActive(true);
            manager.ui.SetFooterActive(true);
            manager.ui.SetMenuActive(true);
            manager.ui.SetTitleActive(true);
            // The back button is also hidden when observer mode is left.
            manager.ui.SetBackButtonActive(false);

            _observerMode.ToggleObserverState();

            UpdateFooter(true);
            _profileContainer.ShowWindow();
            // The observer camera is reset before the display's own camera setup runs.
            _observerMode.InitializeCamera();
            InitializeCamera();
        }
    }
}
