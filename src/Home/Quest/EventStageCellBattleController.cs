/*
 * Fills an event battle stage list cell from the stage data and the user's progress on it. It
 * shows the title, stamina cost, animated attribute icon, lock overlay, clear grade, first-clear
 * reward thumbnail, new marker and no-support marker. Awake builds the reward thumbnail and wires
 * the detail button, so Setup depends on Awake having run. A click hands the stage from the latest
 * Setup to OnClickDetailBtn.
 */
using TalsaRa;
using DG.Tweening;
using Game;
using Network;
using System;
using UnityEngine;

namespace Home.Quest
{
    public class EventStageCellBattleController : MonoBehaviourExtend
    {
  		[SerializeField] private UIWidget animationBase;


        /// <summary>
        /// カードアニメーションを制御するUIWidgetを取得
        /// </summary>
        /// <value>カードアニメーションを制御するUIWidgetを取得</value>
        public UIWidget animationBaseWidget
        {
            get { return animationBase; }
        }

        [SerializeField] DalnomexButtonBase _detailBtn;
        [SerializeField] ListCellLockedScreen _lockedScreen;
        [SerializeField] UISprite _newIcon;
        [SerializeField] UISprite _attrIcon;
        [SerializeField] UILabel _title;
        [SerializeField] UILabel _cost;
        [SerializeField] UISprite _clearIcon;
        [SerializeField] GameObject _thumbBase;
        DalnomexThumbnailController _rewardThumb;
        [SerializeField] UISprite _noSupporter;
        DG.Tweening.Sequence attrSeq;
        Network.StageInfo _stageInfo;

        public Action<StageInfo> OnClickDetailBtn { get; set; }

        private void Awake()
        {
            // The thumbnail is created once per cell and reused by every Setup call.
            _rewardThumb = DalnomexThumbnailController.Create(_thumbBase, 60);
            _rewardThumb.SetDepthWithRoot(6);
            _rewardThumb.ActiveDetailWindow(true);
            _detailBtn.onClick = _OnClickDetailBtn;
        }

        public void Setup(StageInfo stage, GameEnum.Difficulty difficulty, UserStageInfo userStage)
        {
            _stageInfo = stage;
            _title.text = stage.name;
            // The detail button is hidden on every Setup.
            _detailBtn.gameObject.SetActive(false);
            // Each call kills and replaces the stored sequence; the latest one is killed in OnDestroy.
            if (attrSeq != null)
                attrSeq.Kill();
            attrSeq = QuestHelper.CreateAttrIconAnimation(_attrIcon, stage.attributes);
            _cost.text = Localize.Get("home.card_stage.consumption_stamina", stage.consumptionStamina);
            // A stage that cannot be challenged gets the lock overlay with its locked description.
            if (userStage.isChallengeable)
                _lockedScreen.Disable();
            else
                _lockedScreen.Enable(QuestHelper.GetLockedDescription(stage));
            if (userStage.status == GameEnum.UserStageStatusType.CLEAR)
            {
                _clearIcon.gameObject.SetActive(true);
                // The grade sprite is set only for cleared stages, so stale sprites stay hidden on
                // other stages.
                _clearIcon.spriteName = userStage.grade.GetSpriteName();
            }
            else
            {
                _clearIcon.gameObject.SetActive(false);
            }
            // The reward thumbnail appears only when first-time rewards and their normal entry
            // both exist.
            if (stage.firstTimeRewards != null && stage.firstTimeRewards.normal != null)
            {
                _thumbBase.SetActive(true);
                _rewardThumb.UpdateReward(stage.firstTimeRewards);
                _rewardThumb.UpdateRewardExpand(stage.firstTimeRewards);
            }
            else
            {
                _thumbBase.SetActive(false);
            }
            // The new marker shows only for a stage that has never been challenged and can be
            // challenged, so locked stages never show it.
            SetActiveNewIcon(userStage.status == GameEnum.UserStageStatusType.NOT_CALLENGE && userStage.isChallengeable);
            _noSupporter.gameObject.SetActive(stage.mode.isNoSupport);
        }

        private void OnDestroy()
        {
            if (attrSeq != null)
                attrSeq.Kill();
        }

        private void SetActiveNewIcon(bool active)
        {
            _newIcon.enabled = active;
        }
        
        private void _OnClickDetailBtn()
        {
            // With no handler set, the click does nothing. Before the first Setup, the stage
            // passed is null.
            if (OnClickDetailBtn != null)
                OnClickDetailBtn(_stageInfo);
        }
    }
}
