/*
 * Shows a skill's name, description and cooldown in a box placed next to the icon, and hides the
 * box on the first frame the input is no longer held. Show sets the labels first and sizes the
 * background from them. It then clamps the box horizontally to the screen before activating the
 * object.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Quest
{
    public class QuestSkillDetailPopup : MonoBehaviourExtend
    {
        [SerializeField]
		private UIEventListener screen;
        [SerializeField]
        UIWidget icon;
        [SerializeField]
        UIWidget skillInfoBox;
        [SerializeField]
        UILabel nameLabel;
        [SerializeField]
        UILabel descriptionLabel;
        [SerializeField]
        private UILabel chargeLabel;
        [SerializeField]
        private UISprite baseSprite;

		/// <summary>
		/// Update runs only while the object is active, so the popup stays up only as long as the
		/// press lasts.
		/// </summary>
		private void Update()
		{
			if (!InputManager.isDown)
			{
				Hide();
			}
		}

        /// <summary>
        /// Both short overloads use level 1. This one passes no thumbnail, so the icon stays where
        /// it was.
        /// </summary>
        public void Show(SkillInfo skill)
        {
            Show(skill, 1, null);
        }

        public void Show(SkillInfo skill, DalnomexThumbnailController thumb)
        {
            Show(skill, 1, thumb);
        }

        public void Show(SkillInfo skill, int level, DalnomexThumbnailController thumb)
        {
            if (null != thumb)
            {
                // Takes the thumbnail's world x and y but forces z to -1, and copies its local
                // scale.
                icon.transform.position = new Vector3(thumb.transform.position.x,
                    thumb.transform.position.y, -1f);
                icon.transform.localScale = thumb.transform.localScale;
            }

            nameLabel.text = skill.name;
            var skillLevelEffect = skill.GetEffectByLevel(level);
            // A level with no effect entry counts as zero cooldown, which hides the charge line.
            int cooldown = 0;
            if (null != skillLevelEffect)
            {
                cooldown = skillLevelEffect.cooldown;
            }
            if (cooldown > 0)
            {
                chargeLabel.text = Localize.Get("home.quest.popup.skill.charge", cooldown);
                chargeLabel.enabled = true;
                chargeLabel.ResetAndUpdateAnchors();
            }
            else
            {
                chargeLabel.enabled = false;
            }

            descriptionLabel.text = skill.description;
            descriptionLabel.MakePixelPerfect();
            // The description top sits 102 above its bottom anchor when the charge line shows, and
            // 66 above it otherwise. The same value feeds the background height below.
            descriptionLabel.topAnchor.absolute = descriptionLabel.bottomAnchor.absolute +
                (chargeLabel.enabled ? 102 : 66);
            descriptionLabel.ResetAndUpdateAnchors();
            // For example, with the charge line shown and the name printed 30 high, the height is
            // 102 + 30 + 50 = 182.
            baseSprite.height = (chargeLabel.enabled ? 102 : 66) +
                (int)nameLabel.printedSize.y + 50;

            // For example, a half screen width of 360 and a background width of 400 give a limit
            // of 160, so an icon at x 250 puts the box at x 160. The box's y is half the
            // background height above the icon.
            float halfScreenWidth = ScreenManager.ScreenHalfSize.x - baseSprite.width / 2;
            Vector3 pos = icon.transform.localPosition;
            Vector3 pos2 = new Vector3(Mathf.Clamp(pos.x, -halfScreenWidth, halfScreenWidth),
                icon.transform.localPosition.y + baseSprite.height / 2, 0);
            skillInfoBox.transform.localPosition = pos2;

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
