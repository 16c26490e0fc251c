/*
 * Copies a character's resistance chances and moon defenses into settable properties so
 * battle-time effects can adjust them without changing the BattleCharacterSpecialityInfo they came
 * from. TempStatus builds one for each snapshot. hasImmunity and ToString read only these copied
 * values.
 */
using UnityEngine;
using GameEnum;

namespace Game.AttachEffect {
	/// <summary>
	/// 個性の時に出現したTemp一時格納クラス。
	/// 一時的に変更される恐れのあるデータを記録するのですー。
	/// 敵の強化や味方の指定行動時の強化などなど。
	/// </summary>
	public class TempSpeciality {
		public TempSpeciality( BattleCharacterSpecialityInfo speciality ) {
			// On null input an error is logged and the constructor returns early, leaving every
			// property at 0; the object still exists and hasImmunity reports false.
			if ( speciality == null ) {
				Debug.LogError( "speciality == null" );
				return;
			}

			// Field-by-field copy into int properties, so later changes here do not flow back to
			// the source.
			this.antiStrongProbability   = speciality.antiStrongProbability;
			this.antiWeakeningProbability = speciality.antiWeakeningProbability;
			this.antiStateProbability    = speciality.antiStateProbability;
			this.antiStopProbability    = speciality.antiStopProbability;
			this.antiPoisonProbability  = speciality.antiPoisonProbability;
			this.antiDarknessProbability = speciality.antiDarknessProbability;
			this.antiConfusionProbability = speciality.antiConfusionProbability;
			this.antiSleepProbability   = speciality.antiSleepProbability;
			this.redMoonDefense       = speciality.redMoonDefense;
			this.blueMoonDefense      = speciality.blueMoonDefense;
			this.greenMoonDefense     = speciality.greenMoonDefense;
			this.fullMoonDefense      = speciality.fullMoonDefense;
			this.newMoonDefense       = speciality.newMoonDefense;
		}

		public int antiStrongProbability { get; set; }

		public int antiWeakeningProbability { get; set; }

		public int antiStateProbability { get; set; }

		public int antiStopProbability { get; set; }

		public int antiPoisonProbability { get; set; }

		public int antiDarknessProbability { get; set; }

		public int antiConfusionProbability { get; set; }

		public int antiSleepProbability { get; set; }

		public int redMoonDefense { get; set; }

		public int blueMoonDefense { get; set; }

		public int greenMoonDefense { get; set; }

		public int fullMoonDefense { get; set; }

		public int newMoonDefense { get; set; }

		/// <summary>
		/// True when any of the first three resistance chances is positive; the stop, poison,
		/// darkness, confusion and sleep chances and the moon defenses play no part. Example:
		/// antiStateProbability 5 with the other two at 0 gives true.
		/// </summary>
		public bool hasImmunity
		{
			get{ 
				return
						this.antiStrongProbability > 0
						|| this.antiWeakeningProbability > 0
						|| this.antiStateProbability > 0;
			}
		}

		/// <summary>
		/// Prints the weakening, stop, poison, darkness, confusion and sleep chances and the five
		/// moon defenses, in that order.
		/// </summary>
		public override string ToString()
		{
			return string.Format(
					"[TempSpeciality: antiWeakingProbability={0}, antiStopProbability={1}, antiPoisonProbability={2}, antiDarknessProbability={3}, antiConfusionProbability={4}, antiSleepProbability={5}, redMoonDefense={6}, blueMoonDefense={7}, greenMoonDefense={8}, fullMoonDefense={9}, newMoonDefense={10}]",
					this.antiWeakeningProbability,
					this.antiStopProbability,
					this.antiPoisonProbability,
					this.antiDarknessProbability,
					this.antiConfusionProbability,
					this.antiSleepProbability,
					this.redMoonDefense,
					this.blueMoonDefense,
					this.greenMoonDefense,
					this.fullMoonDefense,
					this.newMoonDefense);
		}
	}
}
