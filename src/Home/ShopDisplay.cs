/*
 * Runs the shop screen of the home scene: a menu of four buttons that each open a purchase or
 * recovery window, plus a balloon that cycles through the current quartz charge bonuses. On enable
 * it first waits for the shop setup request, then disables the buttons, builds the appear sequence
 * and fills the balloon; the sequence plays once enabling completes and re-enables the buttons at
 * its end. Opening a sub-window disables the menu, and its close callback enables it again unless
 * the result is a scene change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using GameEnum;
using TalsaRa;
using Network;
using Home.SerialCode;

namespace Home
{
    public class ShopDisplay : HomeDisplayBase
    {
        public enum ShopViewType
        {
            SHOP_MENU = 0,
            SHOP_BUY_QUARTZ = 1,
            SHOP_CURE_NORMAL = 2,
            SHOP_CURE_ARENA = 3,
            SHOP_ADD_SLOT = 4,
        }

        /// <summary>
        /// Every button here is animated and toggled together by _SetShowMenuAnimation and
        /// _SetButtonsActive.
        /// </summary>
        [SerializeField] private List<ShopMenuButton> _buttons;

        [SerializeField] private UISprite _quartzBonusImg;

        [SerializeField] private UILabel _quartzBonusLabel;

        private ShopAddSlot _shopAddSlot;
        private ShopRecoverEnergy _shopRecover;
        private ShopBuyQuartz _shopBuyQuartz;

        private Sequence _appearSeq;
        /// <summary>
        /// Sequence for the bonus balloon; it is killed and replaced each time the label is
        /// rebuilt, and killed when the display is disabled.
        /// </summary>
        private Sequence _balloonSeq;

        public override void OnStart()
        {
            // Starts hidden; the three sub-window components are added here and their close
            // callbacks wired back to this display.
            SetActive(false);
            RegisterScene(HomeSceneManager.DisplayState.SHOP);
            _shopAddSlot = WeakAddComponent<ShopAddSlot>(gameObject);
            _shopAddSlot.OnCloseWindow = _OnAddSlotClose;
            _shopRecover = WeakAddComponent<ShopRecoverEnergy>(gameObject);
            _shopRecover.OnCloseWindow = _OnRecoverClose;
            _shopBuyQuartz = WeakAddComponent<ShopBuyQuartz>(gameObject);
            _shopBuyQuartz.OnCloseWindow = _OnBuyQuartzClose;
        }

        protected override System.Collections.IEnumerator OnHomeEnableStartCoroutine()
        {
            bool isSuccess = false;
            yield return StartCoroutine(
                PlatformConnectionManager.Instance.
                SetupShop((bool success) => isSuccess = success)
            );

            // If the setup request fails, no appear sequence or balloon is built for this enable.
            if (isSuccess == false)
            {
                yield break;
            }

            // Buttons stay disabled until the appear sequence's final callback enables them.
            _SetButtonsActive(false);
            _SetShowMenuAnimation();
            
            // クォーツボーナス情報
            _SetupQuartzBonusLabel();
        }

        protected override void OnHomeEnableComplete()
        {
            _appearSeq.Play();

            string voiceName = DalnomexDataManager.GetMaster().GetSituationVoice(GameEnum.VoiceSituationType.SHOP, null);
            SoundManager.PlayAssetVoice(voiceName);

            DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager, 90);
        }

        protected override System.Collections.IEnumerator OnHomeDisableStartCoroutine()
        {
            if (_balloonSeq != null)
            {
                _balloonSeq.Kill(false);
                _balloonSeq = null;
            }
            _SetButtonsActive(false);

            yield return _appearSeq.Play().WaitForCompletion();
        }
        
        public void SwitchShop(ShopViewType viewType)
        {
            _SetButtonsActive(false);

            // SHOP_MENU matches no case, so for it only the buttons are disabled.
            switch (viewType)
            {
                case ShopViewType.SHOP_BUY_QUARTZ:
                {
                    _shopBuyQuartz.OpenWindow(gameObject);
                }
                break;

                case ShopViewType.SHOP_CURE_NORMAL:
                {
                    _shopRecover.OpenWindow(gameObject, ShopType.RECOVER_STAMINA);
                }
                break;

                case ShopViewType.SHOP_CURE_ARENA:
                {
                    _shopRecover.OpenWindow(gameObject, ShopType.RECOVER_ARENA);
                }
                break;

                case ShopViewType.SHOP_ADD_SLOT:
                {
                    _shopAddSlot.OpenWindow(gameObject);
                }
                break;
            }
        }
        
        public void _SetupQuartzBonusLabel()
        {
            // 掲載終了アニメーションを止める
            if(_balloonSeq != null)
            {
                _balloonSeq.Kill(false);
                _balloonSeq = null;
            }

            // One label message per current charge bonus; with none the balloon is hidden and no
            // sequence is built.
            List<ChargeBonusInfo> quartzBonusInfoes = DalnomexDataManager.GetMaster().GetCurrentChargeBonusesInfo();
            List<string> messages = new List<string>();

            for (int i = 0; i < quartzBonusInfoes.Count; i++)
            {
                string message = ChargeBonusUtility.GetChargeBonusText(quartzBonusInfoes[i], quartzBonusInfoes[i].labelMessage);
                
                messages.Add(message);
            }

            if (messages == null || messages.Count == 0)
            {
                _quartzBonusImg.gameObject.SetActive(false);
                return;
            }
           
            // The first message is shown immediately; with a single bonus the balloon fades in
            // once and stays.
            _quartzBonusLabel.text = messages[0];
            _quartzBonusImg.gameObject.SetActive(true);

            _balloonSeq = DOTween.Sequence();
            _balloonSeq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(_quartzBonusImg));

            if (messages.Count > 1)
            {
                // Captured by the callback below, so it persists across loops: with three messages
                // the label goes 0, then 1, 2, 0, 1 and so on, changing after each two-second wait
                // and fade.
                int balloonIndex = 1;
                _balloonSeq.AppendInterval(2.0f);
                _balloonSeq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(_quartzBonusImg));
                _balloonSeq.Join(DalnomexCommonAnimation.CommonTransition.FadeIn(_quartzBonusImg));
                _balloonSeq.AppendCallback(() =>
                    {
                        _quartzBonusLabel.text = messages[balloonIndex];
                        balloonIndex++;

                        if (balloonIndex >= messages.Count)
                        {
                            balloonIndex = 0;
                        }
                    }
                );

                // A loop count of -1 repeats until the sequence is killed.
                _balloonSeq.SetLoops(-1);
            }

            _balloonSeq.Play();
        }
        
        void _OnAddSlotClose(ShopAddSlot.ResultState state)
        {
            // On a scene change the buttons are left disabled.
            if (state == ShopAddSlot.ResultState.CHANGE_SCENE)
            {
                return;
            }

            _SetButtonsActive(true);
        }

        void _OnRecoverClose(ShopRecoverEnergy.ResultState state)
        {
            if (state == ShopRecoverEnergy.ResultState.CHANGE_SCENE)
            {
                return;
            }

            _SetButtonsActive(true);
        }

        void _OnBuyQuartzClose(ShopBuyQuartz.ResultState state)
        {
            if (state == ShopBuyQuartz.ResultState.CHANGE_SCENE)
            {
                return;
            }

            // Only the quartz window refreshes the balloon on close, rereading the current charge
            // bonuses.
            _SetupQuartzBonusLabel();
            _SetButtonsActive(true);
        }
        
        private void _SetButtonsActive(bool isActive)
        {
            if (_buttons.Count > 0)
            {
                foreach (ShopMenuButton button in _buttons)
                {
                    if (isActive)
                    {
                        button.Enabled();
                    }
                    else
                    {
                        button.Disable();
                    }
                }
            }
        }

        private void _SetShowMenuAnimation()
        {
            if (_appearSeq != null)
            {
                _appearSeq.Kill(false);
            }

            _appearSeq = DOTween.Sequence();

            if (_buttons.Count > 0)
            {
                foreach (ShopMenuButton button in _buttons)
                {
                    _appearSeq.Join(button.GetShowAnimation());
                }
            }

            // Joined animations run in parallel, so the buttons become active only after the
            // longest show animation ends.
            _appearSeq.AppendCallback(() =>
            {
                _SetButtonsActive(true);
            });
        }
    }
}
