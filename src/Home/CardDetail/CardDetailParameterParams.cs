/*
 * Writes the seven stats of a ParameterInfo into labels as plain ToString text through
 * Utility.SetTextSafe.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.CardDetail
{
	public class CardDetailParameterParams : MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel health;
		[SerializeField]
		private UILabel attack;
		[SerializeField]
		private UILabel defense;
		[SerializeField]
		private UILabel speed;
		[SerializeField]
		private UILabel accuracy;
		[SerializeField]
		private UILabel agility;
		[SerializeField]
		private UILabel criticalRate;

		public void Setup(ParameterInfo param)
		{
			Utility.SetTextSafe(health, param.health.ToString());
			Utility.SetTextSafe(attack, param.attack.ToString());
			Utility.SetTextSafe(defense, param.defense.ToString());
			Utility.SetTextSafe(speed, param.speed.ToString());
			Utility.SetTextSafe(accuracy, param.accuracy.ToString());
			Utility.SetTextSafe(agility, param.agility.ToString());
			// The critical rate label may be unassigned and is then skipped. param itself is
			// dereferenced, so it must not be null.
			if (criticalRate != null) { Utility.SetTextSafe(criticalRate, param.criticalRate.ToString()); }
		}
	}
}
