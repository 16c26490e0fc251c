/*
 * Presents the cheer panel: the item list, the held-point label, a button that opens the
 * support-point window, and a fading hint for misuse. Awake chains four effect coroutines into
 * EffectSteps, and UserCheerEffect walks them one by one for a character and cheer id, stopping
 * once clickBack is set. Show and UIHide slide the list between a fixed on-screen position and an
 * off-screen one. Errors raised by the icons reach ShowDescription through the handler that
 * ItemListInitialize attaches to the list.
 */
namespace Home.Training
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using TalsaRa;
    using TalsaRa.InvokeExtension;
    using DG.Tweening;
    using Spine.Unity;
    using UnityEngine;

    /// <summary>
    /// Cheer panel view. Shows the item list and points, explains misuse, and runs the post-cheer
    /// effect steps in order.
    /// </summary>
    public class TrainingCheerUI : TrainingTopViewBase
    {
        [SerializeField]
        private TrainingCheerItemList _itemList;

        [SerializeField]
        private UILabel _holdingPoint;

        [SerializeField]
        private GameObject _point;

        [SerializeField]
        private DalnomexButtonBase _pointGet;

        [SerializeField]
        private SkeletonAnimation _cheerAnimationPref;

        [SerializeField]
        private UIWidget _description;

        /// <summary>
        /// The controller sets this from its back-button handler and in the tutorial, and clears it
        /// only after a successful request. UserCheerEffect reads it before each step.
        /// </summary>
        public bool clickBack { get; set; }

        /// <summary>
        /// Only x differs between shown and hidden. Shown is (0,-158,0) and UIHide moves the list
        /// to (800,-158,0).
        /// </summary>
        private readonly Vector3 _showPosition = new Vector3(0, -158, 0);

        public Action<string, string> OnMotionReturn;
        Action OnCheerFinished;

        /// <summary>
        /// Multicast order defines the effect sequence: animation, thanks motion, voice, then
        /// training motion.
        /// </summary>
        void Awake()
        {
            // The first step uses plain assignment to start the chain, and each += appends, so
            // GetInvocationList later returns the steps in exactly this order.
            EffectSteps = ShowAnimationStep;
            EffectSteps += PlayCheerMotionStep;
            EffectSteps += PlayVoiceStep;
            EffectSteps += PlayTrainingMotionStep;

            // The support-point button opens a window with a single close button.
            _pointGet.onClick = OnGetSupportPointButtonAction;
        }

        private void Start()
        {
            _description.gameObject.SetActive(false);
        }

        public void ItemListInitialize(Action<string,string> cheerAction, Action startAction, Action endAction)
        {
            // This guard keeps repeated calls from building duplicate buttons, and the error
            // handler is attached only on the call that builds the list.
            if(!_itemList.IsInitialized )
            {
                _itemList.Initialize(cheerAction, startAction, endAction);
                _itemList.ErrorActionHandler = ShowDescription;
            }
        }

        public void SetActiveScroll(bool active)
        {
            _itemList.SetActiveScroll(active);
        }

        public IEnumerator Show()
        {
            _point.SetActive(true);
            _pointGet.gameObject.SetActive(true);
            _itemList.transform.localPosition = _showPosition;
            // The position is set before the slide-in tween, which also turns the button colliders
            // off until the tween completes.
            _itemList.ButtonTween();
            // This finishes at once, but it is a coroutine so callers can yield it in their own
            // sequences.
            yield break;
        }

        public void UIHide()
        {
            _itemList.transform.localPosition = new Vector3(800, _showPosition.y, 0);
            _point.SetActive(false);
            _pointGet.gameObject.SetActive(false);
            _description.gameObject.SetActive(false);
            // Returns the scroll view to its start, so the next Show begins at the first item.
            _itemList.Reset();
        }

        private void AnimationShow(string cheerId)
        {
            PlayTrainingAnimation(_cheerAnimationPref, TrainingHelper.GetCheerAnimationName(cheerId), 5.0f);
        }

        /// <summary>
        /// Each step is started and awaited in turn by UserCheerEffect.
        /// </summary>
        private Func<string, string, IEnumerator> EffectSteps;

        public IEnumerator UserCheerEffect(Network.TrainingUserInfo info, string cheerId)
        {
            // Checks clickBack before each step. Pressing back skips all later steps, including
            // the training motion, which the controller then plays itself.
            foreach (Func<string, string, IEnumerator> step in EffectSteps.GetInvocationList())
            {
                if (clickBack)
                {
                    break;
                }
                // Each step is invoked on its own so its own enumerator is awaited. Invoking the
                // multicast delegate directly would return only the last step's enumerator.
                yield return step.InvokeSafe(info.characterId, cheerId);
            }
        }

        private IEnumerator ShowAnimationStep(string characterId, string cheerId)
        {
            // The animation is started without waiting, so the thanks motion in the next step
            // overlaps it.
            AnimationShow(cheerId);
            yield break;
        }

        #region Cheer
        private IEnumerator PlayCheerMotionStep(string characterId, string cheerId)
        {
            string motion = DalnomexResourceDefine.Motion.GetTrainingThanks(characterId);
            TrainingCharacterManager.Instance.PlayInstantMotion(characterId, motion, null, 0.3f);
            // Gives the thanks motion one second before the voice starts.
            yield return new WaitForSeconds(1f);
        }
        #endregion

        #region Voice
        private IEnumerator PlayVoiceStep(string characterId, string cheerId)
        {
            // Waits until the voice coroutine has finished before the training motion step runs.
            yield return PlayCheerVoice(characterId);
        }
        #endregion

        #region Trainign
        public IEnumerator PlayTrainingMotionStep(string characterId, string cheerId)
        {
            // This is public so the controller can run it later, after a back press has cut the
            // sequence short. It forwards to OnMotionReturn, which the controller sets to
            // MotionReturn.
            OnMotionReturn.InvokeSafe(characterId, cheerId);
            yield break;
        }
        #endregion

        void OnGetSupportPointButtonAction()
        {
            // The window is created under this object and gets its close button before it opens.
            TrainingGetSupportPointWindow window = TrainingGetSupportPointWindow.Create(gameObject);
            window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close);
            window.Open();
        }

        private IEnumerator PlayCheerVoice(string characterId)
        {
            yield return StartCoroutine(PlayVoice(characterId, GameEnum.VoiceSituationType.TRAINING_CHEER, true));
        }

        public void SetHoldingPoint(int point)
        {
            _holdingPoint.text = point.ToString();
        }

        public bool ItemListUpdateOnApiCall()
        {
            return _itemList.UpdateOnApiCall();
        }

        /// <summary>
        /// Shows a hint that fades from alpha 1 to 0 over one second, after a 3 second hold.
        /// </summary>
        public void ShowDescription(TrainingDefine.CHEER_ERROR_TYPE error)
        {
            _description.gameObject.SetActive(true);
            _description.alpha = 1;
            string message = string.Empty;
            switch (error)
            {
                case TrainingDefine.CHEER_ERROR_TYPE.NO_DRAG:
                    message = Localize.Get("training.cheer_description_tap");
                    break;
                case TrainingDefine.CHEER_ERROR_TYPE.FINISHED:
                    message = Localize.Get("training.cheer_description_complete");
                    break;
            }
            // The text already passed through Localize.Get above, and is looked up again here.
            _description.GetComponentInChildren<UILabel>().text = Localize.Get(message);
            // A repeated error restarts the fade, so an older tween can't hide the new message
            // early.
            if (_tw != null)
            {
                _tw.Kill(false);
            }
            // The fade runs from the current alpha, which was just set to 1. The object stays
            // active at alpha 0 afterwards, and only Start or UIHide deactivates it.
            _tw = DOTween.To(
                        () => _description.alpha
                        , alpha => _description.alpha = alpha
                        , 0, 1
                        ).SetDelay(3f).Play();
        }

        /// <summary>
        /// Holds the running fade so the next ShowDescription can kill it. It is null until the
        /// first hint is shown.
        /// </summary>
        DG.Tweening.Tween _tw;

        public Transform GetFirstItemTransform()
        {
            // The tutorial uses this transform as the drag start point for its motion assist.
            return _itemList.GetFirstButtonTransform();
        }
    }
}
