/*
 * Shows the home login bonus screen. On enable it hides the menu and title. With no pending bonus
 * it moves straight to the information screen; otherwise it initializes the normal container
 * (beginner and normal types) and the campaign container (event type). When enabling completes,
 * each campaign entry plays in turn, advanced by a tap. The screen then fades through black to the
 * common background, and the normal bonus animation plays. ChangeDisplay moves on once the manager
 * allows a switch, and disabling resets and destroys both containers.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;

using Network;
using Home.Information;

namespace Home.Loginbonus
{
    public class LoginbonusDisplay : HomeDisplayBase
	{
        #region 

        [SerializeField] private LoginbonusContainer _container;
        [SerializeField] private CampaignLoginBonusContainer _campaignContainer;
        [SerializeField] private DalnomexButtonBase _skipButton;

        #endregion

        private List<LoginbonusTypeInfo> campaignInfos;

        /// <summary>
        /// Registers the display for the LOGINBONUS state and starts hidden, with the skip button
        /// off until RegisterSkipAction is called.
        /// </summary>
        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.LOGINBONUS);
            _skipButton.gameObject.SetActive(false);
            SetActive(false);
        }

        //===============================================
        //	Display Base
        //===============================================

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            SetActive(true);
            _Initialize();

            // With no info or no pending bonus, the display hands off to the information screen at
            // once, and neither container is initialized.
            LoginbonusInfo info = DalnomexDataManager.GetLoginbonusInfo();
            if (info == null || !info.HasLoginbonus)
            {
                StartChangeNextDisplay();
                yield break;
            }

            //  遷移の前にログインボーナスの状態だけ作っておく
            List<LoginbonusTypeInfo> normalLoginBonus = info.GetLoginBonusInfo(new GameEnum.LoginBonusType[] { GameEnum.LoginBonusType.BEGINNER, GameEnum.LoginBonusType.NORMAL });
            if(normalLoginBonus != null)
            {
                // The container receives OnChangeLoginbonusType and StartChangeNextDisplay as its
                // two callbacks.
                _container.Initialize(OnChangeLoginbonusType, StartChangeNextDisplay);
            }

            // Kept in a field so the campaign playback can walk the event entries later. A null
            // value skips campaign playback entirely.
            campaignInfos = info.GetLoginBonusInfo(new GameEnum.LoginBonusType[] { GameEnum.LoginBonusType.EVENT });
            if(campaignInfos != null)
            {
                _campaignContainer.Initialize();
            }
        }

        protected override void OnHomeEnableComplete()
        {
            StartCoroutine(_AnimationStart());
        }

        protected override void OnHomeDisableComplete()
        {
            // Each container is reset only if it was initialized, since either may have been
            // skipped on enable. Both objects are destroyed either way.
            if(_container.IsInitialized)
            {
                _container.Reset();
            }
            if(_campaignContainer.IsInitialized)
            {
                _campaignContainer.Reset();
            }
            _skipButton.onClick = null;

            Destroy(_container.gameObject);
            Destroy(_campaignContainer.gameObject);
        }

        //===============================================
        //	Period
        //===============================================

        private void _Initialize()
        {
            manager.ui.menu.SetActive(false);
            manager.ui.title.alpha = 0f;
            _container.gameObject.SetActive(false);
            _campaignContainer.gameObject.SetActive(false);
        }

        //===============================================
        //	Private Method
        //===============================================


        private void OnChangeLoginbonusType()
        {
            StartCoroutine(_TryStartAnimation());
        }

        private void StartChangeNextDisplay()
        {
            var display = new ToInformationParameter( true );
            StartCoroutine(ChangeDisplay(HomeSceneManager.DisplayState.INFORMATION, display));
        }

        //	お知らせ情報から次の画面に遷移する
		private IEnumerator ChangeDisplay (HomeSceneManager.DisplayState state, IDisplayChangeParameter param)
		{
            // A true result ends the coroutine at once. Otherwise it waits until CheckSwitchable
            // returns true and calls again, ignoring the second result.
            if(manager.SwitchDisplayBlack(state,param))
            {
                yield break;
            }

			yield return new WaitUntil (() => {
				bool status = true;
				return (manager.CheckSwitchable () == status);
			});

            manager.SwitchDisplayBlack (state, param);
        }

        /// <summary>
        ///     ログインボーナスのアニメーションを開始する
        /// </summary>
        private IEnumerator _TryStartAnimation()
        {
            // Waits for any running container animation to finish, then pauses 0.5 seconds before
            // starting the next one.
            while (_container.IsAnimating)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(0.5f);
            _container.StartAnimation();
        }

        private IEnumerator _AnimationStart()
        {
            // キャンペーンアニメーションからスタート
            yield return _CheckAndStartAnimationCanpaign();

            // Without an initialized normal container there is nothing more to play, so the
            // display moves on right after the campaign entries.
            if (!_container.IsInitialized)
            {
                this.StartChangeNextDisplay();
                yield break;
            }

            // 完了したらフェードアウトさせる
            yield return _FadeOutBlack(() =>
            {
                _campaignContainer.gameObject.SetActive(false);
                manager.backgroundController.ChangeBackGround(HomeSceneManager.BackgroundType.COMMON, false);
            });

            // ログインボーナスのアニメーションを開始する
            yield return _CheckAndStartAnimation();
        }

        /// <summary>
        ///     キャンペーンアニメーションはアニメーションが終了するかタップされたら次に進む
        /// </summary>
        private IEnumerator _CheckAndStartAnimationCanpaign()
        {
            if(campaignInfos == null) yield break;

            bool firstCampaign = true;
            foreach(LoginbonusTypeInfo info in campaignInfos)
            {
                // The first entry appears without a fade, once its background has loaded. Later
                // entries switch behind a black fade in ChangeLoginScreen.
                if(firstCampaign)
                {
                    manager.backgroundController.Change2DTexture(info.eventOption.backgroundResourceId);
                    yield return new WaitUntil(() => { return manager.ui.background.isBackgroundLoaded; });
                    _campaignContainer.ChangeData(info);
                    _campaignContainer.StartAnimation();
                    firstCampaign = false;
                }
                else
                {
                    yield return ChangeLoginScreen(info);
                }
                yield return new WaitWhile(() => { return _campaignContainer.IsAnimating; });
                // After each animation ends, the loop waits for a mouse press or the container's
                // tap skip. Every campaign screen therefore needs one input before the next entry.
                yield return new WaitUntil(() => { return Input.GetMouseButtonDown(0) || _campaignContainer.isTapSkip(); });
            }
        }

        /// <summary>
        ///     キャンペーンログインボーナスの切り替え
        /// </summary>
        private IEnumerator ChangeLoginScreen(LoginbonusTypeInfo info)
        {
            bool fadeEnd = false;
            CommonFadePanel fade = CommonFadePanel.Create(ScreenManager.GetUIRootObject(), 3500, 0.3f, 0.3f, 0f, null, null);
            // Fade中スキップ出来ないようにする
            fade.fadeWait = true;
            fade.panelColor = Color.black;
            bool pause = false;
            // At full black the fade pauses, the background and data change, and the animation
            // starts. The coroutine then waits for the new background to load, resumes the
            // fade-in, and ends when the fade completes.
            fade.divideAction = ()=>
            {
                fade.Pause();
                manager.backgroundController.Change2DTexture(info.eventOption.backgroundResourceId);
                _campaignContainer.ChangeData(info);
                _campaignContainer.StartAnimation();
                pause = true;
            };
            fade.endAction = () =>
            {
                fadeEnd = true;
            };
            fade.Play();
            yield return new WaitUntil(() => { bool status = true; return pause == status; });
            yield return new WaitUntil(() => { return manager.ui.background.isBackgroundLoaded; });
            fade.Play();
            yield return new WaitUntil(() => { return fadeEnd; });
        }

        private IEnumerator _FadeOutBlack(Action divideAction = null)
        {
            bool fadeEnd = false;
            CommonFadePanel fade = CommonFadePanel.Create(ScreenManager.GetUIRootObject(), 3500, 0.3f, 0.3f, 0f, null, null);
            // Fade中スキップ出来ないようにする
            fade.fadeWait = true;
            fade.panelColor = Color.black;
            fade.divideAction = divideAction;
            fade.endAction = () =>
            {
                fadeEnd = true;
            };
            fade.Play();
            yield return new WaitUntil(() => { return fadeEnd; });
        }

        /// <summary>
        ///     ログインボーナスのアニメーションスタート
        /// </summary>
        private IEnumerator _CheckAndStartAnimation()
        {
            if(!_container.IsInitialized)
            {
                yield break;
            }
            // ページ遷移が完了するまで待つ
            float delayTime = Time.time;
            // Waits for the background to load, but for at most 2 seconds measured by Time.time.
            yield return new WaitWhile(() => { return !manager.ui.background.isBackgroundLoaded && Time.time - delayTime < 2f; });

            // このフレームのロードを見ていないから更新するために少し待機
            yield return 0;

            // The animation starts only if the container reports it can play. Either way, the
            // coroutine then waits until no animation is running.
            if(_container.CanPlayLoginbonus)
            {
                _container.StartAnimation();
            }

            yield return new WaitWhile(() => { return _container.IsAnimating; });
        }

        //===============================================
        //	この画面でしか使われない仕様
        //===============================================

        /// <summary>
        /// スキップ処理が呼ばれるときの処理
        /// </summary>
        public void RegisterSkipAction(Action action)
        {
            // Replacing onClick means only the most recently registered action runs on a tap.
            // Disabling the display clears it.
            _skipButton.gameObject.SetActive(true);
            _skipButton.onClick = action;
        }
    }
}
