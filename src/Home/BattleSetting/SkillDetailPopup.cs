/*
 * Shows a skill's name, description and charge cooldown in a box above the tapped thumbnail, but
 * only while the press is held. The Show overloads all end in the Transform version, which moves
 * the mask icon onto the thumbnail, sizes the box to its text and clamps it to the screen. Update
 * hides the popup once the input is released, and Hide reports this through OnHideAction.
 */
using UnityEngine;
using Network;
using System;

namespace Home.BattleSetting
{
	public class SkillDetailPopup : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private UIEventListener screen;
		[SerializeField]
		private UIWidget maskIcon;
		[SerializeField]
		private UIWidget skillInfoBox;
		[SerializeField]
		private UILabel nameLabel;
		[SerializeField]
		private UILabel descriptionLabel;
		[SerializeField]
		private UILabel chargeLabel;
		[SerializeField]
		private UISprite baseSprite;

		public Action OnHideAction;

		private void Update()
		{
			// Once the press ends, the popup hides itself and stops updating because its object is
			// then inactive.
			if (!TalsaRa.InputManager.isDown)
			{
				Hide();
			}
		}

		public void Show(SkillInfo skill)
		{
			// The cast picks the thumbnail overload, but that overload reads thumb.transform, so
			// it gets a null thumbnail here.
			Show(skill, 1, (DalnomexThumbnailController)null);
		}
		public void Show(SkillInfo skill, DalnomexThumbnailController thumb)
		{
			Show(skill, 1, thumb.transform);
		}
		public void Show(SkillInfo skill, int level, DalnomexThumbnailController thumb)
		{
			Show(skill, level, thumb.transform);
		}
		public void Show(SkillInfo skill, int level, Transform thumbTrans = null)
		{
			// Without a transform the mask icon keeps its previous position.
			if (thumbTrans != null)
			{
				maskIcon.transform.position = new Vector3(thumbTrans.position.x, thumbTrans.position.y, -1);
				maskIcon.transform.localScale = thumbTrans.localScale;
			}

			nameLabel.text = skill.name;

			// The charge value is the cooldown of the effect at the given level; with no effect it
			// stays 0 and the charge label is hidden.
			var effect = skill.GetEffectByLevel(level);
			var charge = 0;
			if (effect != null)
			{
				charge = effect.cooldown;
			}
			
			if (charge> 0)
			{
				chargeLabel.text = Localize.Get("home.quest.popup.skill.charge", charge);
				chargeLabel.enabled = true;
				chargeLabel.ResetAndUpdateAnchors();
			}
			else
			{
				chargeLabel.enabled = false;
			}

			descriptionLabel.text = skill.description;
			descriptionLabel.MakePixelPerfect();
			// The description is raised 66 units above its bottom anchor without a charge line and
			// 102 with one.
			descriptionLabel.topAnchor.absolute = descriptionLabel.bottomAnchor.absolute + (!chargeLabel.enabled ? 66 : 102);
			descriptionLabel.ResetAndUpdateAnchors();
			// For example, with no charge and a name 30 tall, the base is 66 + 30 + 50 = 146 high.
			baseSprite.height = (!chargeLabel.enabled ? 66 : 102) + (int)nameLabel.printedSize.y + 50;

			// Keeps the box inside the screen: a half-width of 320 and a base 400 wide give xMax
			// 120, so x is clamped to between -120 and 120.
			float xMax = TalsaRa.ScreenManager.ScreenHalfSize.x - (baseSprite.width / 2);
			Vector3 basePosition = new Vector3(
				Mathf.Clamp(maskIcon.transform.localPosition.x, -xMax, xMax),
				maskIcon.transform.localPosition.y + (baseSprite.height / 2),
				0f
			);
			skillInfoBox.transform.localPosition = basePosition;

			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			if (OnHideAction != null)
			{
				OnHideAction();
			}
		}
	}
}
