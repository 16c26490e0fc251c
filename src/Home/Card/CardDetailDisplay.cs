/*
 * Drives the card detail screen of the home scene. On each enable it takes a ToCardDetailParameter
 * from the shared display parameter, or keeps the one from the previous enable, and refreshes user
 * card data. It then wires the enhance, limit break and back buttons, and creates the UI and image
 * modules the first time. The enable does not finish until the image module reports that its card
 * texture has loaded. The slide tween that the UI module builds is held until OnHomeEnableComplete
 * plays it. Callbacks from the image module route story taps, evolution swaps and full-view
 * toggles back into this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Dalnomex.Api;
using DG.Tweening;
using TalsaRa;
using Home.CardDetail;

namespace Home.Card
{
    public class CardDetailDisplay : HomeDisplayBase
    {
        [SerializeField] private DalnomexButtonBase enhanceButton;
        [SerializeField] private DalnomexButtonBase limitBreakButton;


        #region Module
        CardDetailImageModule imageModule;
        CardDetailUIModule uiModule;
        #endregion

        #region Parameter
        /// <summary>
        /// Survives between enables, so an enable that receives no usable parameter shows the card
        /// from last time.
        /// </summary>
        private ToCardDetailParameter targetParam;
        #endregion

        #region Tween
        Sequence slideTween;
        #endregion

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.CARD_DETAIL);

            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {

            #region Param Get
            // A parameter of another type, or one without a module parameter, is ignored here.
            // Only an enable with no earlier card reaches the warning below.
            var _targetParam = Parameter.parameter as ToCardDetailParameter;
            if (_targetParam != null && _targetParam.moduleParameter != null)
            {
                targetParam = _targetParam;
            }

            if (targetParam == null)
            {
                Debug.LogWarning("Card Detail Parameter Not Found");
                yield break;
            }

            // Records the state that was current at enable time as the back target, unless the
            // caller already set one.
            if (!targetParam.fromState.HasValue)
            {
                targetParam.fromState = manager.currentState;
            }

            // If the user no longer owns the card, FixUserParam turns the type into SUPPORTER, so
            // the USER-only buttons below stay hidden.
            if (targetParam.moduleParameter.type == CardDetailModuleType.USER)
            {
                targetParam.moduleParameter.FixUserParam();
            }
            #endregion

            //戻るボタン表示
            manager.ui.backButton.SetActive(true);

            #region Button Set
            if (targetParam.moduleParameter.type == CardDetailModuleType.USER) {

                // The user card is looked up by id when the button is clicked, so the enhance
                // screen gets current data. returnParam lets that screen come back to this card.
                enhanceButton.onClick = () => {
                    var param = new CardEnhanceParameter(DalnomexDataManager.GetUser().GetUserCard(targetParam.moduleParameter.userCardId), 0);
                    param.returnParam = targetParam;
                    param.fromState = HomeSceneManager.DisplayState.CARD_DETAIL;
                    manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ENHANCE, param);
                };

                if( !targetParam.moduleParameter.card.isEndContentCard )
                {
                    limitBreakButton.onClick = () => {
                        var param = new CardLimitBreakParameter(DalnomexDataManager.GetUser().GetUserCard(targetParam.moduleParameter.userCardId));
                        param.returnParam = targetParam;
                        param.fromState = HomeSceneManager.DisplayState.CARD_DETAIL;
                        manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_LIMITBREAK, param);
                    };
                }
            }

            enhanceButton.gameObject.SetActive(targetParam.moduleParameter.type == CardDetailModuleType.USER);
            limitBreakButton.gameObject.SetActive( (targetParam.moduleParameter.type == CardDetailModuleType.USER) && !targetParam.moduleParameter.card.isEndContentCard);
            #endregion

            //戻るボタンの動作オーバーライド
            if (targetParam.fromState.HasValue || targetParam.returnParam != null)
            {
                // fromState was filled in above, so this branch runs on every enable that gets
                // this far. The state and parameter are copied into locals so the back target
                // stays fixed even after UpdateEvolutionCard replaces targetParam.
                var state = targetParam.fromState.GetValueOrDefault(manager.currentState);
                var returnParam = targetParam.returnParam;

                manager.ui.backButton.ClickOverrideAction = () =>
                {
                    manager.SwitchDisplayBlack(state, returnParam);
                };
            }

            bool moduleSetupComplete = false;

            // The UI module must exist before the image module, because its zoom handler is
            // subscribed to the image module's view event. Both modules are created once and
            // reused, so their subscriptions are never added twice.
            if (uiModule == null)
            {
                uiModule = CardDetailUIModule.Create(gameObject);
            }

            if (imageModule == null)
            {
                imageModule = CardDetailImageModule.Create(gameObject);
                imageModule.OnUpdateEvolutionCardAction = this.UpdateEvolutionCard;
                imageModule.OnTapStoryButtonAction = this.OnTapStoryButton;
                imageModule.OnTapViewButtonAction += uiModule.OnImageZoomTransition;
                imageModule.OnTapViewButtonAction += this.OnTapViewButton;
            }

            slideTween = uiModule.Setup(targetParam.moduleParameter);
            // The image setup runs as its own coroutine, and its completion callback fires once
            // the card texture has loaded. WaitUntil holds this enable until that point.
            StartCoroutine(imageModule.Setup(targetParam.moduleParameter, () => { moduleSetupComplete = true; }));

            yield return new WaitUntil(() => { return moduleSetupComplete; });
        }

        /// <summary>
        /// enable is true when the image is switching into full view. The enhance, limit break and
        /// back buttons are hidden for the full view and shown again on return, and limit break
        /// stays hidden for end-content cards.
        /// </summary>
        void OnTapViewButton( bool enable )
        {
            var value = !enable;             
            if (targetParam.moduleParameter.type == CardDetailModuleType.USER) {
                limitBreakButton.gameObject.SetActive(value && !targetParam.moduleParameter.card.isEndContentCard);
                enhanceButton.gameObject.SetActive(value);
            }
            manager.ui.backButton.SetActive(value);
        }

        protected override void OnHomeEnableComplete()
        {
            if (slideTween != null)
            {
                slideTween.Play();
            }
        }

        /// <summary>
        /// Works only for user cards. It takes the story from targetParam's card rather than from
        /// the argument. When the script ends it reopens this screen with the same parameter.
        /// </summary>
        public void OnTapStoryButton(CardInfo card)
        {
            if (targetParam.moduleParameter.type != CardDetailModuleType.USER)
            {
                return;
            }

            var storyInfo = DalnomexDataManager.GetMaster().GetCardStoryInfo(targetParam.moduleParameter.card);
            if( storyInfo == null )
            {
                return;
            }

            ScriptDisplayParameter param = new ScriptDisplayParameter();
            param.OnScriptEnd = ( bool complete ) => 
            {
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, targetParam);
            };
            param.StoryDataId = storyInfo.storyId;
            param.CharacterId = targetParam.moduleParameter.card.characterId;
            param.Type = GameEnum.StoryType.CARD;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW,param);
        }

        /// <summary>
        /// Works only in album mode. It builds a fresh album parameter for the evolution card now
        /// shown, which also rebuilds that card's evolution chain. The new parameter carries no
        /// fromState or returnParam. The slide is played at once because the display is already
        /// enabled.
        /// </summary>
        public void UpdateEvolutionCard(CardInfo card)
        {
            if (targetParam.moduleParameter.type != CardDetailModuleType.ALBUM)
            {
                return;
            }

            targetParam = new ToCardDetailParameter(CardDetailModuleParameter.CreateAlbumCardParam(card));

            slideTween = uiModule.Setup(targetParam.moduleParameter);
            if (slideTween != null)
            {
                slideTween.Play();
            }
        }
    }

    public class ToCardDetailParameter : IDisplayChangeParameter
    {
        public CardDetailModuleParameter moduleParameter { get; private set; }
        public IDisplayChangeParameter returnParam;  
        public HomeSceneManager.DisplayState? fromState;    

        public ToCardDetailParameter(CardDetailModuleParameter moduleParameter)
        {
            this.moduleParameter = moduleParameter;
        }

        /// <summary>
        /// Copies the module parameter reference and fromState, but leaves returnParam null.
        /// </summary>
        public ToCardDetailParameter(ToCardDetailParameter origin)
        {
            this.moduleParameter = origin.moduleParameter;
            this.fromState = origin.fromState;
        }
    }
}
