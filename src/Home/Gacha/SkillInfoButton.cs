/*
 * Holds the skill, level and charge for one skill icon and passes long taps and clicks on to its
 * actions. The button can move itself under another parent and later go back to the one recorded
 * by StoreBaseParent.
 */
using System;
using UnityEngine;

namespace Home.Gacha
{
	public class SkillInfoButton : TalsaRa.MonoBehaviourExtend
	{

		public Network.SkillInfo skillInfo { get; set; }
		public int level { get; set; }
		public int charge { get; set; }
		public GameObject rootObj { get; private set; }

		public Action<SkillInfoButton> LongTapAction { get; set; }
		public Action<SkillInfoButton> ClickAction { get; set; }


		private void Start()
		{
			this.level = 0;
			this.charge = 0;
		}


		public void StoreBaseParent()
		{
			this.rootObj = this.transform.parent.gameObject;
		}


		/// <summary>
		/// The target parent is inactive during the move and is always active afterwards.
		/// SetParent(..., true) keeps the world position.
		/// </summary>
		public void ChangeParent(GameObject parent)
		{
			parent.SetActive(false);

			this.transform.SetParent(parent.transform, true);

			parent.SetActive(true);
		}


		public void RestoreParent()
		{
			// rootObj must already be set by StoreBaseParent, and it stays active after the move.
			this.rootObj.SetActive(false);

			this.transform.SetParent(this.rootObj.transform, true);

			this.rootObj.SetActive(true);
		}

		public void OnLongTap()
		{
			if (this.LongTapAction != null)
			{
				this.LongTapAction (this);
			}
		}


		public void OnClick()
		{
			if (this.ClickAction != null)
			{
				// The OK sound plays only when a ClickAction is set.
				TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				this.ClickAction (this);
			}
		}

	}
}
