/*
 * Fills a story quest stage list cell. It shows the episode subtitle, the stage name, a background
 * texture loaded by asset name, new and clear icons, the lock overlay and the first-clear reward
 * thumbnail. Awake creates the thumbnail that Setup refills, so Awake must run first.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Quest
{
    public class QuestStageCellStoryController : MonoBehaviourExtend
    {
  		[SerializeField] private UIWidget rootSprite;

        public UIWidget widget
        {
            get { return rootSprite; }
        }

        [SerializeField] TextureAssetLoader bgTex;
        [SerializeField] UILabel	episodeLabel;
        [SerializeField] UILabel	stageName;
        [SerializeField] UISprite	newSprite;
        [SerializeField] UISprite	clearIcon;
        [SerializeField] GameObject thumbBase;
        [SerializeField] ListCellLockedScreen lockedScreen;
        DalnomexThumbnailController rewardThumb;

        private void Awake()
        {
			// One reward thumbnail per cell is created here and reused by each Setup.
			rewardThumb = DalnomexThumbnailController.Create(thumbBase, 78);
			rewardThumb.SetDepthWithRoot(5);
			rewardThumb.ActiveDetailWindow(true);
        }
        public void Setup(StageInfo stage, UserStageInfo userStage)
        {
            episodeLabel.text = stage.subTitle;
            // The background texture is requested on every Setup from the stage's background asset
            // name.
            SetBackground (stage);
            stageName.text = stage.name;
            // The new marker needs a stage that is not yet challenged and can be challenged.
            SetActiveNewIcon(userStage.status == GameEnum.UserStageStatusType.NOT_CALLENGE && userStage.isChallengeable);
            clearIcon.enabled = userStage.status == GameEnum.UserStageStatusType.CLEAR;

	        // Locked stages show the overlay with their locked description.
	        if (userStage.isChallengeable)
	            lockedScreen.Disable();
	        else
	            lockedScreen.Enable(QuestHelper.GetLockedDescription(stage));

			// The thumbnail appears only when first-time rewards with a normal entry exist.
			if (stage.firstTimeRewards != null && stage.firstTimeRewards.normal != null) {
				rewardThumb.UpdateReward(stage.firstTimeRewards);
				rewardThumb.UpdateRewardExpand(stage.firstTimeRewards);
				thumbBase.SetActive(true);
			} else {
				thumbBase.SetActive(false);
			}
					
			clearIcon.enabled = userStage.status == GameEnum.UserStageStatusType.CLEAR;

		}

		private void SetActiveNewIcon(bool active)
        {
            newSprite.enabled = active;
        }

        private void SetBackground( StageInfo stage)
        {
            // The texture is loaded through TextureAssetLoader by name.
            bgTex.LoadAsset(stage.background);
        }
    }
}
