/*
 * Fills the name and description labels for a skill. Level and charge text are added only when the
 * value is positive. Alpha and Height use the widget obtained in Start, so neither may be used
 * earlier.
 */
using TalsaRa;
using Dalnomex;
using UnityEngine;

namespace Home.Gacha
{
	public class SkillInfoBox : MonoBehaviourExtend
	{
		[SerializeField] private UILabel _name;
		[SerializeField] private UILabel _info;


		private UIWidget _widget;


		public float Alpha
		{
			set
			{
				this._widget.alpha = value;
			}
		}


		public int Height
		{
			get
			{
				return this._widget.height;
			}
		}


		private void Start()
		{
			this._widget = WeakAddComponent<UIWidget>(this.gameObject);
		}


		public void SetSkillInfo(string skill_id, int level, int charge)
		{
			Network.SkillInfo magic_effect_info = DalnomexDataManager.GetMaster().GetSkillInfo(skill_id);
			// Level 0 or less gives an empty string. Level 3 puts the localized level text into
			// the name.
			string levelText = ((level <= 0) ? string.Empty : Localize.Get("home.card_detail.skill_level", level));
			this._name.text = Localize.Get("home.card_detail.skill_name", magic_effect_info.name, levelText);
			// A charge text is placed on a new line after the description, and only when charge is
			// positive.
			string chargeText = ((charge <= 0) ? string.Empty : "\n" + Localize.Get("home.card_detail.skill_charge", charge));
			this._info.text = magic_effect_info.description + chargeText;

			this._widget.ResetAndUpdateAnchors();
		}
	}
}
