/*
 * Wraps AbilityEnhanceContent in a common window, sized SIZE_M with height 610 and given a
 * localized title. It creates the content in OnAwake, so the content exists before any setter or
 * Play call is forwarded. Most public methods pass straight through to the content.
 * CheckAndButtonEnabled treats a two-button list as close and execute, and enables execute from
 * the level and the luna cost.
 */
using UnityEngine;

namespace Home
{
	public class AbilityEnhanceWindow : DalnomexCommonWindowBase
	{
		// AbilityEnhanceContent用のインスタンス.
		private AbilityEnhanceContent _content = null;

		// 作成.
		// parent		:ぶら下げる親
		public static AbilityEnhanceWindow Create(GameObject parent)
		{
			return DalnomexCommonWindowBase.Create<AbilityEnhanceWindow>(parent);
		}

		public UIProgressBar ProgressBar
		{
			get
			{
				return null;
			}
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			this.SetWindowSize<AbilityEnhanceWindow>(
				WindowSize.SIZE_M, 610)
				.SetTitle<AbilityEnhanceWindow>(Localize.Get("ability.enhance.window.title"));
			_content = AbilityEnhanceContent.Create(this.gameObject);
		}

		public AbilityEnhanceWindow SetAbility(Network.UserAbilityInfo abilityInfo)
		{
			// If there is no next level info, the content is left as it was.
			Network.AbilityParametersInfo nextLevelInfo = AbilityHelper.GetNextParametersInfo(abilityInfo);
			if (nextLevelInfo != null)
			{
				_content.SetAbility(abilityInfo, nextLevelInfo);
			}

			return this;
		}


		public AbilityEnhanceWindow CheckAndButtonEnabled(Network.UserAbilityInfo abilityInfo)
		{
			// Any button count other than two leaves every button untouched.
			if (ButtonList == null || ButtonList.Count != 2)
			{
				return this;
			}

			// Close
			ButtonList[0].Enabled();

			// Exec
			if (abilityInfo.level == GameDefine.ABILITY_LV_MAX)
			{
				// Max
				ButtonList[1].Disable();
				// A disabled execute button is also drawn half transparent.
				ButtonList[1].widget.alpha = 0.5f;
			}
			else
			{
				var nextLevelInfo = AbilityHelper.GetNextParametersInfo(abilityInfo);
				// If there is no next level info below max, the execute button keeps its previous
				// state.
				if (nextLevelInfo != null)
				{
					int lunaOwn = DalnomexDataManager.GetUser().luna;

					// The cost rule matches the content's warning: a cost of 300 with 300 owned
					// enables the button.
					if (nextLevelInfo.luna <= lunaOwn)
					{
						ButtonList[1].Enabled();
						ButtonList[1].widget.alpha = 1.0f;
					}
					else
					{
						ButtonList[1].Disable();
						ButtonList[1].widget.alpha = 0.5f;
					}
				}
			}

			return this;
		}

		public void ButtonDisable()
		{
			// Disables every button, close included. ButtonList must be non-null here, because
			// foreach on null throws.
			foreach (DalnomexButtonBase button in ButtonList)
			{
				button.Disable();
			}
		}

		public void PlayGreatSuccessAnimation()
		{
			_content.PlayGreatSuccessAnimation();
		}

		public void PlaySuccessAnimation()
		{
			_content.PlaySuccessAnimation();
		}

		public void PlaySuccessLvUpAnimation()
		{
			_content.PlaySuccessLevelUpAnimation();
		}

		public void SetLevelMax(Network.UserAbilityInfo abilityInfo)
		{
			_content.SetLevelMax(abilityInfo);
		}

		public void PlayGaugeAnimation(bool isMax, System.Action onEnd)
		{
			_content.PlayGaugeAnimation(isMax, onEnd);
		}

		public void PlaySubAbilityAnimation()
		{
			_content.PlaySubAbilityAnimation();
		}
	}
}
