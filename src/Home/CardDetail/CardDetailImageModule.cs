/*
 * Shows the large card image on the detail screen, together with full-view, story and evolution
 * buttons. Create instantiates the prefab under a parent and anchors it to a bottom margin. Setup
 * waits until no transition is running and loads the user album if it is missing. It then loads or
 * updates the card texture, hiding album cards the user does not own, and chooses which buttons to
 * show. SwitchType animates between the normal and full-screen layouts and tells subscribers when
 * a switch starts. The evolution button cycles through the evolution chain and back to the base
 * card, reporting each card it shows. All of these paths share the busy flag, so no two
 * transitions overlap.
 */
using DG.Tweening;
using Dalnomex.Api;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using InvokeExtension = TalsaRa.InvokeExtension;

namespace Home.CardDetail
{
    public class CardDetailImageModule : TalsaRa.MonoBehaviourExtend
    {
        private const string PREFAB_PATH = "Prefabs/Card/Detail/CardDetailImageModule";
        /// <summary>
        /// The card texture is 640 by 960. Scale factors are ratios against these sizes.
        /// </summary>
        private const int TEXTURE_BASE_HEIGHT = 960;
        private const int TEXTURE_BASE_WIDTH = 640;
        public const float TRANSITION_DURATION = 0.4f;

        [SerializeField] private UIWidget targetArea;
        [SerializeField] private DalnomexButtonBase evolutionButton;
        [SerializeField] private DalnomexButtonBase storyButton;
        [SerializeField] private DalnomexButtonBase viewButton;
        [SerializeField] private UIWidget backGround;
        [SerializeField] private UISprite newIcon;
        [SerializeField] private UIEventListener screen;
        public Action<CardInfo> OnUpdateEvolutionCardAction;
        public Action<CardInfo> OnTapStoryButtonAction;

        private CardTexture card;
        private int bottomMargin;
        private CardDetailModuleParameter param;
        private ViewType type = ViewType.NORMAL;
        private bool isNewcard;
        /// <summary>
        /// When 0, the next evolution tap shows the base card. When n is above 0, it shows
        /// evolutionCards[n - 1]. Setup sets it to 1, so the first tap shows the first evolution.
        /// </summary>
        private int evolutionCardIndex = 0;
        private Action<bool> tapViewButtonHandler;
        /// <summary>
        /// Subscribers are stored in tapViewButtonHandler, which SwitchType calls directly.
        /// </summary>
        public event Action<bool> OnTapViewButtonAction
        {
            add
            {
                tapViewButtonHandler += value;
            }
            remove
            {
                tapViewButtonHandler -= value;
            }
        }
        /// <summary>
        /// True while SwitchType animates or an evolution swap is running. Setup, SwitchType and
        /// the evolution button all check it.
        /// </summary>
        public bool busy { get; private set; }
        /// <summary>
        /// Only Setup honours this flag. SwitchType and the evolution swap still check the album.
        /// </summary>
        public bool isForceShow { get; set; }

        public enum ViewType
        {
            NORMAL,CARD_FULL
        }

        /// <summary>
        /// bottomMargin must be set before Initialize, because Initialize reads it to place the
        /// anchors.
        /// </summary>
        public static CardDetailImageModule Create(GameObject parent, int bottomMargin = 550)
        {
            var module = Instantiate(Resources.Load<CardDetailImageModule>(PREFAB_PATH));
            module.MoveParentWithLocalTransform(parent);
            module.bottomMargin = bottomMargin;
            module.Initialize();
            return module;
        }

        void Initialize()
        {
            // With the default margin of 550 and a button height h, the view button spans 550 to
            // 550 + h from the bottom.
            viewButton.widget.bottomAnchor.absolute = bottomMargin;
            viewButton.widget.topAnchor.absolute = bottomMargin + viewButton.widget.height;

            targetArea.bottomAnchor.absolute = bottomMargin;
            targetArea.ResetAndUpdateAnchors();

            viewButton.onClick = OnTapViewButton;
            storyButton.widget.ResetAndUpdateAnchors();
            storyButton.onClick = OnTapStoryButton;
            evolutionButton.widget.ResetAndUpdateAnchors();
            evolutionButton.onClick = OnTapEvolutionButton;

            backGround.gameObject.SetActive(false);
            newIcon.gameObject.SetActive(false);

            // A tap on the screen asks for the normal view. SwitchType ignores the request if that
            // view is already showing.
            screen.onClick += (GameObject o) =>
            {
                OnTapBackButton();
            };
        }

        public IEnumerator Setup(CardDetailModuleParameter param,Action onComplete = null)
        {
            // A call during a zoom or evolution transition waits for it to finish before loading.
            while (busy)
            {
                yield return null;
            }

            // For example, an area 720 high gives 720 / 960 = 0.75.
            float scale = targetArea.height / (float)TEXTURE_BASE_HEIGHT;
            Vector3 position = targetArea.transform.localPosition;

            type = ViewType.NORMAL;

            this.param = param;

            CardInfo cInfo = null;

            // The album is fetched before the ownership check below reads it.
            if(DalnomexDataManager.GetUser().GetUserAlbum() == null)
            {
                yield return new UserAlbumConnection(dto => (dto != null));
            }

            // cInfo stays null for an album card the user does not own, unless isForceShow is set.
            // The texture then receives null, and the view button stays hidden.
            if( isForceShow || param.type != CardDetailModuleType.ALBUM || DalnomexDataManager.GetUser().GetUserAlbum().Contains(param.card) )
            {
                cInfo = param.card;
            }

            // The texture is created only once and updated after that. Either way, onComplete
            // fires after the texture's load callback, which is what releases the display's wait.
            if( card == null )
            {
                card = CardTexture.Create(gameObject, cInfo, (bool isSuccess) => 
                {
                    InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                });
            }
            else
            {
                card.UpdateCard( cInfo, () => {
                    InvokeExtension.InvocationHelper.InvokeSafe(onComplete);
                });
            }

            // Centres the card horizontally at the area's height and size. SwitchType restores
            // these same values when it returns to normal.
            card.transform.localPosition = new Vector3(0,position.y,0);
            card.transform.localScale = new Vector3(scale, scale, 1);

            CardStoryInfo storyInfo = null;

            if( param.type == CardDetailModuleType.USER)
            {
                storyInfo = DalnomexDataManager.GetMaster().GetCardStoryInfo(cInfo);
            }
         
            if( storyInfo != null )
            {
                storyButton.gameObject.SetActive(true);
            }
            else
            {
                storyButton.gameObject.SetActive(false);
            }

            // Only album parameters whose card has an evolution entry carry a list, so only they
            // show the evolution button.
            if( param.evolutionCards != null )
            {
                evolutionCardIndex = 1;
                evolutionButton.gameObject.SetActive(true);
            }
            else
            {
                evolutionButton.gameObject.SetActive(false);
            }

            viewButton.gameObject.SetActive(cInfo != null);
            isNewcard = false;
            if (param.type == CardDetailModuleType.GACHA_RESULT)
            {
                isNewcard = param.isNew;
                // NEWマーク表示位置調整
                newIcon.bottomAnchor.Set(card.transform, 1f, -18f);
                newIcon.topAnchor.Set(card.transform, 1f, 18f);
                newIcon.leftAnchor.Set(card.transform, 0f, -20f);
                newIcon.rightAnchor.Set(card.transform, 0f, 60f);
                newIcon.gameObject.SetActive(isNewcard);
                newIcon.depth = targetArea.depth + 5;
            }
            
        }

        void OnTapViewButton()
        {
            StartCoroutine(SwitchType(ViewType.CARD_FULL));
        }

        void OnTapBackButton()
        {
            StartCoroutine(SwitchType(ViewType.NORMAL));
        }

        /// <summary>
        /// Requests for the current view, or during another transition, are dropped. Subscribers
        /// hear true for full view before the tween starts. All buttons are hidden while the card
        /// moves, scales and fades uiAlpha over 0.4 seconds.
        /// </summary>
        IEnumerator SwitchType( ViewType target )
        {
            if( target == type || busy )
            {
                yield break;
            }

            busy = true;

            if( tapViewButtonHandler != null)
            {
                tapViewButtonHandler(target == ViewType.CARD_FULL);
            }

            Sequence action = DOTween.Sequence();

            evolutionButton.gameObject.SetActive(false);
            viewButton.gameObject.SetActive(false);
            storyButton.gameObject.SetActive(false);
            backGround.gameObject.SetActive(target == ViewType.CARD_FULL);
            newIcon.gameObject.SetActive(isNewcard && target == ViewType.NORMAL);

            if( target == ViewType.NORMAL)
            {

                float scale = targetArea.height / (float)TEXTURE_BASE_HEIGHT;
                Vector3 position = targetArea.transform.localPosition;

                action.Append(card.transform.DOLocalMoveY(position.y, TRANSITION_DURATION).SetEase(Ease.OutQuad));
                action.Join(card.transform.DOScale(new Vector3(scale, scale, 1), TRANSITION_DURATION).SetEase(Ease.OutQuad));
                action.Join(DOTween.To(() => card.uiAlpha, a => card.uiAlpha = a, 1, TRANSITION_DURATION).SetEase(Ease.OutQuad));
                
            }
            else
            {
                // Only the scale rate is used. In full view the card moves to y = 0.
                var value = GetCenterTransform( 0,0);

                action.Append(card.transform.DOLocalMoveY(0, TRANSITION_DURATION).SetEase(Ease.OutQuad));
                action.Join(card.transform.DOScale(new Vector3(value.Item2, value.Item2, 1), TRANSITION_DURATION).SetEase(Ease.OutQuad));
                action.Join(DOTween.To(() => card.uiAlpha, a => card.uiAlpha = a, 0, TRANSITION_DURATION).SetEase(Ease.OutQuad));
            }

            yield return action.Play().WaitForCompletion();

            // type changes only after the tween finishes, and busy stays set until the end, so
            // taps during the animation are ignored.
            type = target;

            // The buttons are rebuilt from param.card, not from an evolution card that may be
            // showing at the time.
            CardInfo cInfo = null;
            if (param.type != CardDetailModuleType.ALBUM || DalnomexDataManager.GetUser().GetUserAlbum().Contains(param.card))
            {
                cInfo = param.card;
            }

            CardStoryInfo storyInfo = null;

            if (param.type == CardDetailModuleType.USER)
            {
                storyInfo = DalnomexDataManager.GetMaster().GetCardStoryInfo(cInfo);
            }

            if( target == ViewType.NORMAL)
            {
                backGround.gameObject.SetActive(false);
                viewButton.gameObject.SetActive(cInfo != null);
                storyButton.gameObject.SetActive(storyInfo != null);
                evolutionButton.gameObject.SetActive(param.evolutionCards != null);
            }

            busy = false;
        }

        /// <summary>
        /// With top and bottom both 0, topPos is half the screen height H/2 and bottomPos is -H/2.
        /// posSpace is then H, the rate is H / 960 and the position is 0. For a half size of (320,
        /// 568) with ScreenSize.x of 640, the rate is 1136 / 960 ≈ 1.183.
        /// </summary>
        Tuple<float,float> GetCenterTransform(int top, int bottom)
        {
            float topPos,bottomPos;
            float posSpace;
            float rate;
            float position;

            Vector2 screenHalfSize = ScreenManager.ScreenHalfSize;
            topPos = screenHalfSize.y;
            //最大表示領域
            bottomPos = bottom - topPos;
            topPos = topPos - top;
            posSpace = Mathf.Abs(bottomPos) + Mathf.Abs(topPos);

            rate = posSpace / TEXTURE_BASE_HEIGHT;

            // The rate is capped so the 640-wide texture fits across the screen. In the example,
            // 1.183 × 640 ≈ 757 exceeds 640, so the rate becomes 640 / 640 = 1.
            if( rate * TEXTURE_BASE_WIDTH > ScreenManager.ScreenSize.x)
            {
                rate = ScreenManager.ScreenSize.x / TEXTURE_BASE_WIDTH;
            }

            position = (topPos + bottomPos) / 2;
            return new Tuple<float, float>(position, rate);
        }


        void OnTapStoryButton()
        {
            if( OnTapStoryButtonAction != null)
            {
                OnTapStoryButtonAction(param.card);
            }
        }

        /// <summary>
        /// Fades the card to alpha 0 over 0.1 seconds, then loads the next card while it is hidden.
        /// </summary>
        void OnTapEvolutionButton()
        {
            // busy時はエボリューションの切り替えはスキップ
            if (busy)
            {
                return;
            }
            busy = true;

            Sequence action = DOTween.Sequence();

            float baseAlpha = card.uiAlpha;

            action.Append(DOTween.To(() => card.cardAlpha, a => card.cardAlpha = a, 0, 0.1f).SetEase(Ease.Linear))
                .AppendCallback(() =>
            {
                StartCoroutine(UpdateEvolutionCard(baseAlpha));
            });
            action.Play();

        }

        /// <summary>
        /// With two evolutions, taps show evolutionCards[0] at index 1, evolutionCards[1] at index
        /// 2, and then the base card once index 3 passes Count and wraps to 0. A card the user does
        /// not own is loaded as null, and its view button is hidden.
        /// </summary>
        IEnumerator UpdateEvolutionCard(float baseAlpha)
        {
            CardInfo nextCard = null;
            if (evolutionCardIndex > 0)
            {
                nextCard = param.evolutionCards[evolutionCardIndex - 1];
            }
            else
            {
                nextCard = param.card;
            }
            if (nextCard == null)
            {
                yield break;
            }

            bool imageLoadFinished = false;
            UserAlbumInfo userAlbum = DalnomexDataManager.GetUser().GetUserAlbum();

            if (userAlbum.Contains(nextCard))
            {
                card.UpdateCard(nextCard, () =>
                {
                    imageLoadFinished = true;
                });
                viewButton.gameObject.SetActive(true);
            }
            else
            {
                card.UpdateCard(null, () =>
                {
                    imageLoadFinished = true;
                });
                viewButton.gameObject.SetActive(false);
            }

            evolutionButton.gameObject.SetActive(true);

            evolutionCardIndex++;
            if (evolutionCardIndex > param.evolutionCards.Count)
            {
                evolutionCardIndex = 0;
            }

            // Listeners are told about nextCard only after its texture has loaded. The fade back
            // in then clears busy when it completes.
            yield return new WaitUntil(() => { return imageLoadFinished; });

            if(OnUpdateEvolutionCardAction != null)
            {
                OnUpdateEvolutionCardAction(nextCard);
            }

            DOTween.To(() => card.cardAlpha, a => card.cardAlpha = a, 1, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                busy = false;
            });
        }
    }
}
