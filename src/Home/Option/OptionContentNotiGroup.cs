/*
 * Notification option group for full stamina and full BP, built on OptionContentGroup. OnCreate
 * adds two on/off toggles from the stored local settings, and OnInitialize resets them to those
 * stored values. OnInitializeSetting turns both on as the default, and OnSave writes the toggle
 * states back into the local setting object.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;

namespace Home.Option
{
	/// <summary>
	/// 通知(スタミナ全回復・BP全回復)のオン・オフ. index 0がオン、1がオフ.
	/// </summary>
	public class OptionContentNotiGroup : OptionContentGroup
	{
		private OptionContentToggle _fullStamina;
		private OptionContentToggle _fullBP;

		protected override string titleText {
			get { return "option.noti_option.title"; }
		}

		public override void OnCreate()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			_fullStamina = AddContentOnOffToggle("option.noti_option.full_stamina", setting.enableFullStaminaNoti);
			_fullBP = AddContentOnOffToggle("option.noti_option.full_bp", setting.enableFullBPNoti);
		}

		public override void OnInitialize()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			UpdateToggle(_fullStamina, setting.enableFullStaminaNoti, true);
			UpdateToggle(_fullBP, setting.enableFullBPNoti, true);
		}

		public override void OnInitializeSetting()
		{
			UpdateToggle(_fullStamina, true, true);
			UpdateToggle(_fullBP, true, true);
		}

		public override IEnumerator OnSave()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			setting.enableFullStaminaNoti = IsToggleOn(_fullStamina);
			setting.enableFullBPNoti = IsToggleOn(_fullBP);

			// Nothing is awaited; the coroutine ends right after the assignments.
			yield break;
		}
	}
}
