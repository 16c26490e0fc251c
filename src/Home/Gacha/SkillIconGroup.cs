using System;
using System.Collections.Generic;
using Network;
using UnityEngine;

namespace Home.Gacha
{
	/// <summary>
	/// Creates one thumbnail icon with a SkillInfoButton for each serialized position, but only on
	/// the first SetupSkillIcons. Long press and click from those buttons are passed on through
	/// this group's own actions. SetupSkillIcons fills the first four slots from the card's skill
	/// list and hides slots with no skill. The created icons are destroyed along with this group.
	/// </summary>
	public class SkillIconGroup : TalsaRa.MonoBehaviourExtend
	{
		private const int SKILL_COUNT_MAX = 4;

		private bool isInit = false;
		[SerializeField] private List<UIWidget> _skillPositions = new List<UIWidget>(SKILL_COUNT_MAX);
		private List<DalnomexThumbnailController> _skillIcons = new List<DalnomexThumbnailController>();
		private Dictionary<DalnomexThumbnailController, SkillInfoButton> _skillButtons = new Dictionary<DalnomexThumbnailController, SkillInfoButton>();

		
		public Action<SkillInfoButton> OnSkillLongpress { get; set; }
		public Action<SkillInfoButton> OnSkillClick { get; set; }


		private void Initialize()
		{
			this._skillIcons.Clear();
			this._skillButtons.Clear();

			// Builds one icon and one button per position. _skillIcons and _skillButtons share
			// this order, which the index lookups below rely on.
			foreach (UIWidget pos in this._skillPositions)
			{
				// アイコン作成
				DalnomexThumbnailController icon = DalnomexThumbnailController.Create(pos.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_S);
				icon.SetSize(pos.width);
				this._skillIcons.Add(icon);


				// アイコンDelegate設定
				SkillInfoButton button = WeakAddComponent<SkillInfoButton>(icon.gameObject);
				button.LongTapAction = this._OnSkillLongpress;
				button.ClickAction = this._OnSkillClick;
				// Records the icon's current parent so SkillInfoButton.RestoreParent can return it
				// after SkillDetailPopup moves it.
				button.StoreBaseParent();


				icon.button.onLongPress = button.OnLongTap;
				icon.button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;
				icon.button.onClick = button.OnClick;
				// The button widget takes the depth of its position widget.
				icon.button.widget.depth = pos.depth;


				this._skillButtons.Add(icon, button);
			}


			this.isInit = true;
		}


		private void OnDestroy()
		{
			foreach (DalnomexThumbnailController item in this._skillIcons)
			{
				Destroy(item.gameObject);
			}

			this._skillIcons.Clear ();
			this._skillButtons.Clear();
		}


		private void _OnSkillLongpress(SkillInfoButton button)
		{
			if (OnSkillLongpress != null)
				OnSkillLongpress (button);
		}


		private void _OnSkillClick(SkillInfoButton button)
		{
			if (OnSkillClick != null)
				OnSkillClick (button);
		}
		public void SetupSkillIcons(string cardId)
		{
			CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(cardId);
			this.SetupSkillIcons(cardInfo);
		}


		public void SetupSkillIcons(CardInfo cardInfo)
		{
			List<SkillInfo> skillIds = cardInfo.skills.GetSkillList();

			if (!this.isInit)
				this.Initialize ();

			// Reads indexes 0 to 3 of both the skill list and the icon list, so each must hold at
			// least four entries.
			for (int index = 0; index < SKILL_COUNT_MAX; index++) {
				if (skillIds [index] == null) {
					this._skillIcons [index].gameObject.SetActive(false);
					this._skillIcons [index].button.Disable();
					continue;
				}

				this._skillIcons [index].gameObject.SetActive(true);
				this._skillIcons [index].UpdateSkill(skillIds [index], 0);
				// One above the position widget, so the icon draws over its slot.
				this._skillIcons [index].SetDepth(this._skillPositions [index].depth + 1);
				this._skillIcons [index].button.Enabled();


				// Level and charge stay 0 here, so SkillInfoBox leaves out both texts for these
				// icons.
				this._SetSkillInfo(index, skillIds[index]);
			}
		}


		private void _SetSkillInfo(int index, SkillInfo sInfo, int level = 0, int charge = 0)
		{
			SkillInfoButton button;
			if (this._skillButtons.TryGetValue(this._skillIcons[index], out button))
			{
				button.skillInfo = sInfo;
				button.level = level;
				button.charge = charge;
			}
		}


		public Vector3 GetIconPosFromIndex(int index)
		{
			return this._skillPositions [index].transform.position;
		}
	}
}
