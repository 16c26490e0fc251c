/*
 * Shows a quest party of four member slots and the leader's skill, in either the deck-edit or the
 * confirm layout. Setup first returns the support slot (slot 3) to its home parent. It then fills
 * every slot from the given card tuples, taking slot 0's card as the leader. Finally it fills the
 * leader-skill panel with that leader's skill, or with a "none" placeholder. Start must run before
 * Setup in the CONFIRM layout, because Setup then reads the selected supporter from the parent
 * QuestSelectDisplay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;
using Network;

namespace Home.Quest
{
	public class QuestDeckModule : MonoBehaviourExtend
	{
		public enum ContentType
		{
			DECK,
			CONFIRM,
		}

		/// <summary>
		/// Only the CONFIRM value changes behaviour: it lets slot 3 be flagged as the supporter.
		/// </summary>
		[SerializeField] ContentType contentType;

		[SerializeField] QuestDeckMemberModule memberPrefab;
		[SerializeField] UIWidget container;
		[SerializeField] List<QuestDeckMemberModule> members;
		[SerializeField] UIWidget member4Parent;

		[SerializeField] GameObject leaderSkillParent;
		[SerializeField] UILabel leaderSkillName;
		[SerializeField] UILabel leaderSkillDescription;
		[SerializeField] UISprite leaderSkillHeadline;
		/// <summary>
		/// Headline colour used while no leader skill is shown, in place of an attribute colour.
		/// </summary>
		readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32 (135, 154, 161, 255);
		/// <summary>
		/// Created on the first real leader skill, then only hidden or shown again, never rebuilt.
		/// </summary>
		DalnomexThumbnailController leaderSkillIcon;

		QuestSelectDisplay questSelectDisplay;

		public UIWidget widget {
			get { return container; }
		}

		void Start ()
		{
			// Stretches the container to the full screen size.
			container.height = (int)ScreenManager.ScreenSize.y;
			container.width = (int)ScreenManager.ScreenSize.x;

			// Looked up once here and needed by Setup for the CONFIRM supporter check.
			questSelectDisplay = this.FindInParents<QuestSelectDisplay>();
		}

		/// <summary>
		/// Every tuple holds a card, its parameters and its skill-up parameters, in that order; the
		/// list is read by slot index.
		/// </summary>
		public void Setup (List<Tuple<UserCardInfo, ParameterInfo, ParameterInfo>> cards)
		{
			// Undoes any earlier move of the support slot before the slots are refilled.
			ResetSuppoterPosition();

			UserCardInfo leaderCard = null;
			// Always four slots, and members needs at least four entries; a missing tuple or a
			// null card passes nulls to the member. For example, with two tuples, slots 2 and 3
			// get null card, parameter and skill-up.
			for (int i = 0; i < 4; i++) {
				UserCardInfo card = null;
				ParameterInfo parameter = null;
				ParameterInfo skillup = null;

				if (cards.Count > i) {
					if (cards[i].Item1 != null) {
						card         = cards[i].Item1;
						parameter    = cards[i].Item2;
						skillup      = cards[i].Item3;
					}
				}

				if (i == 0) {
					leaderCard = card;
				}

				var member = members[i];
				if (member != null) {
					member.Setup (card, parameter, skillup);
					// True only for slot 3 in CONFIRM while a supporter is selected; in DECK it is
					// always false.
					member.isSupporter = (i == 3 && contentType == ContentType.CONFIRM && questSelectDisplay.selectedData.suppoter != null);
				}
			}

			// A null leader or an empty leader-skill id shows the placeholder; a lookup that
			// returns null falls back to it inside SetupSkill.
			if (leaderCard != null && !string.IsNullOrEmpty (leaderCard.masterCard.skills.leader)) {
				SetupSkill (DalnomexDataManager.GetMaster ().GetSkillInfo (leaderCard.masterCard.skills.leader), leaderCard.masterCard);
			} else {
				SetupSkill ();
			}
		}

		public void StartParameterAnimation ()
		{
			members.ForEach ((QuestDeckMemberModule member) => {
				if(member != null) {
					member.ShowParameterAnimation ();
				}
			});
		}

		public void StopParameterAnimation ()
		{
			members.ForEach ((QuestDeckMemberModule member) => {
				if(member != null) {
					member.StopParameterAnimation ();
				}
			});
		}

		/// <summary>
		/// Placeholder state: hides any icon and shows the localized "none" name, dashes and the
		/// neutral colour.
		/// </summary>
		void SetupSkill ()
		{
			if (leaderSkillIcon != null) {
				leaderSkillIcon.gameObject.SetActive (false);
			}

			leaderSkillName.text = Localize.Get ("home.quest_deck.leader_skill_none");
			leaderSkillDescription.text = "- - -";
			leaderSkillHeadline.color = UNDEFINED_ATTRIBUTE_COLOR;
		}

		void SetupSkill (SkillInfo skill, CardInfo card)
		{
			if (skill == null) {
				SetupSkill ();
				return;
			}

			if (leaderSkillIcon != null) {
				leaderSkillIcon.gameObject.SetActive (true);
			} else {
				// Made once at size 48, with its button disabled and drawn at depth 5.
				leaderSkillIcon = DalnomexThumbnailController.Create (leaderSkillParent, 48);
				leaderSkillIcon.button.enabled = false;
				leaderSkillIcon.SetDepth (5);
			}

			leaderSkillName.text = Localize.Get ("home.card_deck.leader_skill", skill.name);
			leaderSkillDescription.text = skill.description;
			// The headline takes the colour of the leader card's attribute, which is used as an
			// index into the colour table.
			leaderSkillHeadline.color = GameDefine.ATTRIBUTE_COLOR[card.attribute];
			leaderSkillIcon.UpdateSkill (skill, 0);
		}

		/// <summary>
		/// Slot 3 is the support slot.
		/// </summary>
		public QuestDeckMemberModule GetSupportContainer ()
		{
			return members [3];
		}

		/// <summary>
		/// Puts the support member back under member4Parent at the local origin with full alpha,
		/// then calls its TransformDeck.
		/// </summary>
		public void ResetSuppoterPosition ()
		{
			GetSupportContainer ().MoveParentWithLocalTransform (member4Parent.gameObject);
			GetSupportContainer ().transform.localPosition = Vector3.zero;
			GetSupportContainer ().widget.alpha = 1.0f;
			GetSupportContainer ().TransformDeck ();
		}
	}
}
