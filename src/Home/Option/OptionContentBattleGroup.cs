/*
 * Game-option section of the option screen. OnCreate adds six toggles seeded from the local
 * setting, and OnInitialize reapplies the stored values. OnInitializeSetting applies defaults
 * instead, and OnSave writes the toggles back into the setting and pushes quality and post-effect
 * state to their managers. The quality toggle also controls whether the image-effect toggle can be
 * changed, through OnQualityChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;

namespace Home.Option
{
	public class OptionContentBattleGroup : OptionContentGroup
	{
		//時間巻き戻しのトグル
		private OptionContentToggle _metamorphose;
		//攻撃エフェクトのトグル
		private OptionContentToggle _attackeffect;
		//画質設定のトグル
		private OptionContentToggle _quality;
		//画像エフェクトのトグル
		private OptionContentToggle _imageEffect;
		//オートのトグル
		private OptionContentToggle _autoKeep;
        // 戦闘
        private OptionContentToggle _battleEndVibration;

		/// <summary>
		/// This is a key string, not display text. The base class Awake copies it into the group
		/// parts' title.
		/// </summary>
		protected override string titleText { 		
			get { return "option.game_option.title";}
		}

		/// <summary>
		/// The order of the Add calls fixes the on-screen order, because each row is placed below
		/// the previous one. Quality is stored as a 1-based level, while the toggle index is
		/// 0-based with high first, so setting.quality 1 maps to index 0 (high) and 3 maps to index
		/// 2 (low).
		/// </summary>
		public override void OnCreate()
		{			
			var setting = DalnomexDataManager.GetLocalSetting();

			// 時間退行
			_metamorphose = AddContentOnOffToggle("option.game_option.metamorphose_scene", setting.enableMetamorphoseScene);

			// 攻撃エフェクト
			_attackeffect = AddContentOnOffToggle("option.game_option.attack_effect", setting.enableAttackEffect);
            
			// 画質設定
			_quality = AddContentToggle(	"option.game_option.image_quality",
												new List<string>() { 	
													"option.game_option.image_quality.button.high", 
													"option.game_option.image_quality.button.middle", 
													"option.game_option.image_quality.button.low" },
												false,
												setting.quality - 1,
                                                OnQualityChange);

            // 影エフェクト
			_imageEffect = AddContentOnOffToggle("option.game_option.image_effect", setting.enableImageEffect);

			// オート継続
			_autoKeep = AddContentOnOffToggle("option.game_option.continue_auto", setting.gameAutoKeep);

            // バイブレーション
            _battleEndVibration = AddContentOnOffToggle("option.game_option.battle_end_vibrate", setting.battleEndVibration);
        }

		/// <summary>
		/// Passing true for each toggle also calls UpdateInitIndex, so the stored value becomes the
		/// toggle's initial index.
		/// </summary>
		public override void OnInitialize()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			UpdateToggle(_metamorphose, setting.enableMetamorphoseScene, true);
			UpdateToggle(_attackeffect, setting.enableAttackEffect, true);			
			// Uses the same shift from the 1-based setting level to the 0-based index as OnCreate.
			UpdateToggle(_quality, setting.quality - 1, true);
			UpdateToggle(_imageEffect, setting.enableImageEffect, true);
			UpdateToggle(_autoKeep, setting.gameAutoKeep, true);
            UpdateToggle(_battleEndVibration, setting.battleEndVibration, true);
        }

		/// <summary>
		/// Receives the new index of the quality toggle, since OnCreate passes this method as its
		/// onChange. Any index above 0 (middle or low) forces the image effect off, dims it and
		/// disables its collider. Index 0 restores the alpha and collider but leaves the toggle's
		/// value unchanged.
		/// </summary>
		private void OnQualityChange(int index)
        {
            //中・低の場合は影をOFF＆変更不可
            if (index > 0)
            {
                // false keeps the toggle's initial index, so the forced off is not written as the
                // toggle's initial value.
                UpdateToggle(_imageEffect, false, false);
                _imageEffect.SetUIWidgetAlpha(0.3f);
                _imageEffect.SetToggleActiveCollider(false);
            }
            else
            {
                _imageEffect.SetUIWidgetAlpha(1);
                _imageEffect.SetToggleActiveCollider(true);
            }
        }

		public override void OnInitializeSetting()
		{
			// defaultQuality is 1-based like setting.quality. For example, a default of 2 becomes
			// index 1 (middle).
			var defaultQualityLevel = (int)MonoBehaviourExtendSingleton<DalnomexQualityManager>.Instance.defaultQuality - 1;

			// Defaults are: time rewind and attack effect on, auto-keep and battle-end vibration
			// off. Each one is written with updateInitOnOff true.
			UpdateToggle(_metamorphose, true, true);
			UpdateToggle(_attackeffect, true, true);
			UpdateToggle(_quality, defaultQualityLevel, true);

            //中・低の場合は影OFF
            if (defaultQualityLevel == 0)
            {
                // The image-effect default follows quality: it is on only for index 0 (high).
                UpdateToggle(_imageEffect, true, true);
            }
            else
            {
                UpdateToggle(_imageEffect, false, true);
            }

			UpdateToggle(_autoKeep, false, true);
            UpdateToggle(_battleEndVibration, false, true);
        }

		/// <summary>
		/// Copies every toggle back into the local setting object. Nothing is yielded, so the
		/// coroutine ends on its first step.
		/// </summary>
		public override IEnumerator OnSave()
		{
			var setting = DalnomexDataManager.GetLocalSetting();

			setting.enableAttackEffect = IsToggleOn(_attackeffect);
			setting.enableMetamorphoseScene = IsToggleOn(_metamorphose);
			// Converts the index back to the 1-based level and applies it through the quality
			// manager immediately.
			setting.quality = _quality.index + 1;

            MonoBehaviourExtendSingleton<DalnomexQualityManager>.Instance.SetQuality(setting.quality);
            
			// If a middle or low choice forced this toggle off through OnQualityChange, false is
			// saved here.
			setting.enableImageEffect = IsToggleOn(_imageEffect);

            // The main camera's post-effect flag follows the saved image-effect choice
            // immediately.
            GameCameraController.Instance.GetMainCameraPostEffect().useCollect = setting.enableImageEffect;

			setting.gameAutoKeep = IsToggleOn(_autoKeep);
            setting.battleEndVibration = IsToggleOn(_battleEndVibration);

			yield break;
		}

		/// <summary>
		/// Applies one width to all six toggles. A toggle added in OnCreate needs a matching line
		/// here.
		/// </summary>
		public void SetUIWidgetWidth(int width)
		{
			_metamorphose.SetUIWidgetWidth(width);
			_attackeffect.SetUIWidgetWidth(width);
			_quality.SetUIWidgetWidth(width);			
			_imageEffect.SetUIWidgetWidth(width);
			_autoKeep.SetUIWidgetWidth(width);
            _battleEndVibration.SetUIWidgetWidth(width);
        }
	}
}
