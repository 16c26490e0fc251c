/*
 * Shows up to seven parameter labels from a base ParameterInfo, with "- - -" for a null one.
 * GetParamaterAnimation builds an endless loop that alternates health, attack and defense between
 * base values in grey and "+additional" values in blue. Its callbacks read baseParam and
 * additionalParam when they run, so SetParameter must store both before the sequence plays.
 * Setting labelAlpha pushes one alpha to every assigned label.
 */
using UnityEngine;

using DG.Tweening;

namespace Home.Tower
{
	public class WinnerParameterBox : TalsaRa.MonoBehaviourExtend
	{
		private readonly string NON_TEXT = "- - -";


		[SerializeField]
		private UIWidget container;

		// --- パラメータ情報 ---
		[SerializeField]
		private UILabel healthLabel;
		[SerializeField]
		private UILabel attackLabel;
		[SerializeField]
		private UILabel defenseLabel;
		[SerializeField]
		private UILabel speedLabel;
		[SerializeField]
		private UILabel agilityLabel;
		[SerializeField]
		private UILabel accuracyLabel;
		[SerializeField]
		private UILabel criticalRateLabel;

		private Network.ParameterInfo baseParam;
		private Network.ParameterInfo additionalParam;

		private float _labelAlpha;
		/// <summary>
		/// The setter applies the value at once to every assigned label through SetLabelAlpha.
		/// </summary>
		public float labelAlpha
		{
			get { return _labelAlpha; }
			set
			{
				_labelAlpha = value;
				SetLabelAlpha();
			}
		}


		// === Function =============================================================================

		public void SetParameter(Network.ParameterInfo param, Network.ParameterInfo addParam = null)
		{
			// Full alpha first, so labels left faded out by an earlier loop become visible with
			// the new values.
			labelAlpha = 1;

			baseParam			= param;
			additionalParam		= addParam;

			SetBaseParam();
		}

		/// <summary>
		/// Per loop: base text in grey, fade in the three labels together, hold 2 seconds, fade
		/// out; then "+" text in blue, fade in, hold 1 second, fade out, and repeat forever because
		/// of SetLoops(-1). The other four labels keep their base text.
		/// </summary>
		public DG.Tweening.Sequence GetParamaterAnimation()
		{
			DG.Tweening.Sequence anim = DOTween.Sequence();
			anim.AppendCallback(ShowBaseParameter)
				.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(healthLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeIn(attackLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeIn(defenseLabel))
				.AppendInterval(2)
				.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(healthLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeOut(attackLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeOut(defenseLabel))
				.AppendCallback(ShowAdditionalParameter)
				.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(healthLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeIn(attackLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeIn(defenseLabel))
				.AppendInterval(1)
				.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(healthLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeOut(attackLabel))
				.Join(DalnomexCommonAnimation.CommonTransition.FadeOut(defenseLabel))
				.SetLoops(-1);
			return anim;
		}

		/// <summary>
		/// Puts the labels in the state the loop starts from, at full alpha.
		/// </summary>
		public void ResetParamaterAnimation()
		{
			labelAlpha = 1;
			SetBaseParam();
			SetLabelColor(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
		}

		private void ShowBaseParameter()
		{
			SetBaseParam();
			SetLabelColor(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
		}

		private void ShowAdditionalParameter()
		{
			SetAdditionalParam();
			SetLabelColor(DalnomexLabelColor.ColorType.STRONG_BLUE);
		}

		/// <summary>
		/// Each assigned label shows its base value, or "- - -" when baseParam is null; unassigned
		/// labels are skipped.
		/// </summary>
		private void SetBaseParam()
		{
			if (healthLabel != null)		healthLabel.text		= (baseParam == null ? NON_TEXT : baseParam.health.ToString());
			if (attackLabel != null)		attackLabel.text		= (baseParam == null ? NON_TEXT : baseParam.attack.ToString());
			if (defenseLabel != null)		defenseLabel.text		= (baseParam == null ? NON_TEXT : baseParam.defense.ToString());
			if (speedLabel != null)			speedLabel.text			= (baseParam == null ? NON_TEXT : baseParam.speed.ToString());
			if (agilityLabel != null)		agilityLabel.text		= (baseParam == null ? NON_TEXT : baseParam.agility.ToString());
			if (accuracyLabel != null)		accuracyLabel.text		= (baseParam == null ? NON_TEXT : baseParam.accuracy.ToString());
			if (criticalRateLabel != null)	criticalRateLabel.text	= (baseParam == null ? NON_TEXT : baseParam.criticalRate.ToString());
		}

		/// <summary>
		/// Prefixes a plus sign, so an additional health of 120 reads "+120".
		/// </summary>
		private void SetAdditionalParam()
		{
			if (healthLabel != null)	healthLabel.text		= string.Format("+{0}", additionalParam.health);
			if (attackLabel != null)	attackLabel.text		= string.Format("+{0}", additionalParam.attack);
			if (defenseLabel != null)	defenseLabel.text		= string.Format("+{0}", additionalParam.defense);

			// スピード、機敏、技、筋力は使わないので非表示。
		}

		/// <summary>
		/// Only the three animated labels are recoloured.
		/// </summary>
		private void SetLabelColor(DalnomexLabelColor.ColorType type)
		{
			DalnomexLabelColor.UpdateLabelColor(healthLabel, type, true);
			DalnomexLabelColor.UpdateLabelColor(attackLabel, type, true);
			DalnomexLabelColor.UpdateLabelColor(defenseLabel, type, true);

			// スピード、機敏、技、筋力は使わないので非表示。
		}

		private void SetLabelAlpha()
		{
			if (healthLabel != null)		healthLabel.alpha		= _labelAlpha;
			if (attackLabel != null)		attackLabel.alpha		= _labelAlpha;
			if (defenseLabel != null)		defenseLabel.alpha		= _labelAlpha;
			if (speedLabel != null)			speedLabel.alpha		= _labelAlpha;
			if (agilityLabel != null)		agilityLabel.alpha		= _labelAlpha;
			if (accuracyLabel != null)		accuracyLabel.alpha		= _labelAlpha;
			if (criticalRateLabel != null)	criticalRateLabel.alpha	= _labelAlpha;
		}
	}
}
