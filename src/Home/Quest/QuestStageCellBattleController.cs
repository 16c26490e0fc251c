/*
 * Fills a battle quest stage list cell from the stage data, the difficulty and the user's
 * progress. It shows title, subtitle, difficulty base sprite, animated attribute icon, stamina
 * cost, lock overlay, first-clear reward thumbnail, clear and new icons, and the no-support
 * marker. Awake must create the reward thumbnail before Setup uses it. The attribute tween is
 * killed on each new Setup and on destroy.
 */
using TalsaRa;
using Game;
using Network;
using DG.Tweening;
using UnityEngine;

namespace Home.Quest
{
    public class QuestStageCellBattleController : MonoBehaviourExtend
    {
		const int LEFT_BASE = 110;

  		[SerializeField] private UIWidget rootSprite;

        /// <summary>
        /// カードアニメーションを制御するUIWidgetを取得
        /// </summary>
        /// <value>カードアニメーションを制御するUIWidgetを取得</value>
        public UIWidget widget
        {
            get { return rootSprite; }
        }

        [SerializeField] UISprite newSprite;
        [SerializeField] UISprite clearIcon;
		[SerializeField] GameObject thumbBase;
		DalnomexThumbnailController rewardThumb;
		[SerializeField] UISprite attrIcon;
		[SerializeField] UISprite weaponIcon;
		[SerializeField] UILabel subTitle;
		[SerializeField] UILabel staminaLabel;
		[SerializeField] UILabel title;
        [SerializeField] UISprite difficultyBase;
        [SerializeField] ListCellLockedScreen lockedScreen;
        [SerializeField] UISprite _noSupporter;
        DG.Tweening.Sequence attrSeq;

        private void Awake()
        {
			// A single thumbnail per cell is created here and refilled on every Setup.
			rewardThumb = DalnomexThumbnailController.Create(thumbBase, 78);
			rewardThumb.SetDepthWithRoot(5);
            rewardThumb.ActiveDetailWindow(true);
        }
        
        public void Setup(StageInfo stage, GameEnum.Difficulty difficulty, UserStageInfo userStage)
        {
            title.text = stage.name;
            subTitle.text = stage.subTitle;
            // Only the base sprite changes with difficulty. Its name comes from the difficulty
            // value.
            SetupDifficulty(difficulty);
            // Each call kills and replaces the stored sequence; the latest one is killed in OnDestroy.
            if (attrSeq != null)
                attrSeq.Kill();
            attrSeq = QuestHelper.CreateAttrIconAnimation(attrIcon, stage.attributes);
            staminaLabel.text = Localize.Get("home.card_stage.consumption_stamina",stage.consumptionStamina);

            // Non-challengeable stages get the lock overlay with the stage's locked description.
            if (userStage.isChallengeable)
                lockedScreen.Disable();
            else
                lockedScreen.Enable(QuestHelper.GetLockedDescription(stage));

			// Both thumbnail update calls need first-time rewards with a normal entry. Without
			// one, the thumbnail area is hidden.
			if (stage.firstTimeRewards != null && stage.firstTimeRewards.normal != null) {
				rewardThumb.UpdateReward(stage.firstTimeRewards);
				rewardThumb.UpdateRewardExpand(stage.firstTimeRewards);
				thumbBase.SetActive(true);
			} else {
				thumbBase.SetActive(false);
			}
			
            // The clear icon is toggled through the sprite's enabled flag rather than its
            // GameObject.
            clearIcon.enabled = userStage.status == GameEnum.UserStageStatusType.CLEAR;
			// The new icon shows only for an untried stage that can be challenged.
			SetActiveNewIcon(userStage.status == GameEnum.UserStageStatusType.NOT_CALLENGE && userStage.isChallengeable);
            _noSupporter.gameObject.SetActive(stage.mode.isNoSupport);
        }

        private void SetupDifficulty(GameEnum.Difficulty difficulty)
        {
            difficultyBase.spriteName = difficulty.GetBaseSprite();
        }

        private void OnDestroy()
        {
            if (attrSeq != null)
                attrSeq.Kill();
        }
        
        private void SetActiveNewIcon(bool active)
        {
            newSprite.enabled = active;
        }

    }
}
