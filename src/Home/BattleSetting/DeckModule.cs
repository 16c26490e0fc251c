/*
 * Shows a whole deck as four DeckMemberModule slots plus a leader-skill panel. Start stretches the
 * container to the screen and finds the parent BattleSettingDisplayBase, and Setup reads that
 * display when it flags the supporter slot. Setup first moves slot 3 back under member4Parent,
 * then fills all four slots from tuples of card, total parameters and bonus parameters. The leader
 * skill panel is taken from the card in slot 0. The parameter animation calls are forwarded to
 * every non-null slot.
 */
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home.BattleSetting
{
	/// <summary>
	/// デッキについての表示を行います
	/// </summary>
	public class DeckModule : MonoBehaviourExtend
	{
		/// <summary>
		/// In CONFIRM, slot 3 is marked as a supporter when the display has a selected supporter.
		/// </summary>
		public enum ContentType
		{
			DECK,
			CONFIRM,
		}

		/// <summary>表示符号 </summary>
		[SerializeField] private ContentType contentType = ContentType.DECK;

		/// <summary>最外郭</summary>
		[SerializeField] private UIWidget container = null;

		/// <summary>カードオブジェクト</summary>
		[SerializeField] private List<DeckMemberModule> members = null;

		/// <summary>Supporter入力部分にはんめい→もとにもどす</summary>
		[SerializeField] private UIWidget member4Parent = null;

		/// <summary>
		/// Parent under which the leader skill icon is created on first use.
		/// </summary>
		[SerializeField] private GameObject leaderSkillParent = null;

		[SerializeField] private UILabel leaderSkillName = null;

		[SerializeField] private UILabel leaderSkillDescription = null;

		[SerializeField] private UISprite leaderSkillHeadline = null;

        /// <summary>スキルサムネ</summary>
        private DalnomexThumbnailController leaderSkillIcon = null;

        /// <summary>
        /// Set in Start; Setup reads it only for slot 3 in CONFIRM mode.
        /// </summary>
        BattleSettingDisplayBase rootDisplay = null;

        /// <summary>属性毎の色変数</summary>
        private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

        /// <summary>絶対位置に表示するオブジェクト</summary>
		public UIWidget widget
		{
			get { return container; }
		}

		/// <summary>準備完了時に呼ばれる</summary>
		private void Start()
		{
			// Sizes the outer container to the screen size, truncated to whole pixels.
			container.height = (int)ScreenManager.ScreenSize.y;
			container.width = (int)ScreenManager.ScreenSize.x;

            rootDisplay = FindInParents<BattleSettingDisplayBase>();
        }
		/// <summary>
		/// デッキ情報を送って適用
		/// </summary>
		/// <param name="cards">デッキ情報</param>
		public void Setup(List<Tuple<UserCardInfo, ParameterInfo, ParameterInfo>> cards)
        {
            // Slot 3 is restored to its deck position and its button is hidden before it is
            // refilled.
            ResetSuppoterPosition();
            UserCardInfo mainCard = null;
			// Always fills exactly four slots, so members needs at least four entries. Missing
			// tuples or tuples with a null card give an empty slot; for example, two tuples leave
			// slots 2 and 3 empty.
			for (int i = 0; i < 4; i++)
			{
                // リーダーカードを取得
                UserCardInfo card = null;
                ParameterInfo totalParameter = null;
                ParameterInfo bonusParameter = null;
                if (cards.Count > i)
                {
                    if (cards[i].Item1 != null)
                    {
                        card = cards[i].Item1;
                        totalParameter = cards[i].Item2;
                        bonusParameter = cards[i].Item3;
                    }
                }
                // Slot 0 is the leader whose card supplies the leader skill.
                if (i == 0)
                {
                    mainCard = card;
                }
                var member = members[i];
                if (member != null)
                {
                    member.Setup(card, totalParameter, bonusParameter);
					// This is recomputed on every Setup, so the flag is cleared again when the
					// conditions no longer hold.
					member.isSupporter = i == 3 && contentType == ContentType.CONFIRM && rootDisplay.selectedSupporter != null;
				}
			}

			// スキルの情報を反映させる
			if (mainCard != null && !string.IsNullOrEmpty(mainCard.masterCard.skills.leader))
			{
				// Used only when the leader card has a non-empty leader skill id; if the master
				// lookup returns null, the overload below falls back to the empty panel.
				SetupSkill(DalnomexDataManager.GetMaster().GetSkillInfo(mainCard.masterCard.skills.leader), mainCard.masterCard);
			}
			else
			{
				SetupSkill();
			}
		}

		/// <summary>
		/// パラメータアニメーションを開始
		/// </summary>
		public void StartParameterAnimation()
        {
            // Starts the bonus loop on every slot; slots without both parameter sets only stop
            // their previous loop.
            members.ForEach(member =>
            {
                if(member != null)
                {
                    member.ShowParameterAnimation();
                }
            });
        }
		/// <summary>
		/// パラメータアニメーションを停止
		/// </summary>
		public void StopParameterAnimation()
        {
            members.ForEach(member =>
            {
                if (member != null)
                {
                    member.StopParameterAnimation();
                }
            });
        }

		/// <summary>未設定時のスキル</summary>
		private void SetupSkill()
		{
			// Empty panel: hides the icon if it exists, shows the "no leader skill" text and
			// placeholder, and colours the headline gray.
			if (leaderSkillIcon != null)
			{
				leaderSkillIcon.gameObject.SetActive(false);
			}

			leaderSkillName.text = Localize.Get("home.quest_deck.leader_skill_none");
			leaderSkillDescription.text = "- - -";
            leaderSkillHeadline.color = UNDEFINED_ATTRIBUTE_COLOR;
        }

		/// <summary>
		/// The icon is created once, with size 48 and depth 4 and its button disabled, and is only
		/// shown or hidden after that. The headline takes the leader card's attribute colour.
		/// </summary>
		private void SetupSkill(SkillInfo skill, CardInfo card)
		{
			if (skill == null)
			{
				// 未設定時の情報を反映させる
				SetupSkill();
				return;
			}

			if (leaderSkillIcon != null)
			{
				leaderSkillIcon.gameObject.SetActive(true);
			}
			else
			{
				leaderSkillIcon = DalnomexThumbnailController.Create(leaderSkillParent, 48);
                leaderSkillIcon.button.enabled = false;
				leaderSkillIcon.SetDepth(4);
			}
			leaderSkillName.text = Localize.Get("home.card_deck.leader_skill", skill.name);
			leaderSkillDescription.text = skill.description;
			leaderSkillHeadline.color = GameDefine.ATTRIBUTE_COLOR[card.attribute];
			leaderSkillIcon.UpdateSkill(skill,0);

        }

		/// <summary>
		/// Slot index 3 is the supporter slot.
		/// </summary>
		public DeckMemberModule GetSupportContainer()
        {
			return members[3];
        }
        public void ResetSuppoterPosition()
        {
			// The slot is inactive while it is reparented under member4Parent. It is then placed
			// at the local origin, made fully opaque and switched to deck mode before being shown
			// again.
			var support = GetSupportContainer();
			support.gameObject.SetActive(false);
			support.MoveParentWithLocalTransform(member4Parent.gameObject);
			support.transform.localPosition = Vector3.zero;
			support.widget.alpha = 1.0f;
			support.TransformDeck();
			support.gameObject.SetActive(true);
		}
	}
}
