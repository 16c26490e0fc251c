/*
 * Builds three volume sliders from the stored local setting. Moving any of them applies all three
 * volumes at once for preview, and OnSave writes them back into the setting. OnInitialize resets
 * the sliders to the stored values and OnInitializeSetting to the defaults, both through
 * UpdateSlider, which also makes them the new unchanged baseline.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;

namespace Home.Option
{
	/// <summary>
	/// 音量(BGM・SE・ボイス)のスライダー. 動かした値はすぐ鳴る音に反映し、保存で確定する.
	/// </summary>
	public class OptionContentSoundGroup : OptionContentGroup
	{
		private const float DEFAULT_VOLUME = 1f;

		private OptionContentSlider _bgm;
		private OptionContentSlider _se;
		private OptionContentSlider _voice;

		protected override string titleText {
			get { return "option.sound_option.title"; }
		}

		public override void OnCreate()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			_bgm = AddContentSlider("option.sound_option.bgm", setting.bgmVolume, OnVolumeChange);
			_se = AddContentSlider("option.sound_option.se", setting.seVolume, OnVolumeChange);
			_voice = AddContentSlider("option.sound_option.voice", setting.voiceVolume, OnVolumeChange);
		}

		public override void OnInitialize()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			UpdateSlider(_bgm, setting.bgmVolume);
			UpdateSlider(_se, setting.seVolume);
			UpdateSlider(_voice, setting.voiceVolume);
		}

		public override void OnInitializeSetting()
		{
			UpdateSlider(_bgm, DEFAULT_VOLUME);
			UpdateSlider(_se, DEFAULT_VOLUME);
			UpdateSlider(_voice, DEFAULT_VOLUME);
		}

		public override IEnumerator OnSave()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			setting.bgmVolume = _bgm.value;
			setting.seVolume = _se.value;
			setting.voiceVolume = _voice.value;

			SoundManager.SetUpGlovalVolume(setting.bgmVolume, setting.seVolume, setting.voiceVolume);

			yield break;
		}

		private void UpdateSlider(OptionContentSlider slider, float value)
		{
			// Set through the value property, so a reset does not call OnVolumeChange; the playing
			// volume stays as it was until the next move or save.
			slider.value = value;
			slider.UpdateInitValue();
		}

		// 試聴のため、変更中の値をそのまま音量に反映する
		private void OnVolumeChange(float value)
		{
			// Reads all three sliders and ignores the passed value, since one handler serves every
			// slider and cannot tell which one moved.
			SoundManager.SetUpGlovalVolume(_bgm.value, _se.value, _voice.value);
		}
	}
}
