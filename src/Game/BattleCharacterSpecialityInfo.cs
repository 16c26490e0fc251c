/*
 * Passes through, as stored ints, the anti-effect probability values and the moon defense values
 * from a BattleCharacterSpecialityData. No range checks or conversion happen here; the scale of
 * each value comes from the data it wraps.
 */
using UnityEngine;

namespace Game
{
	public class BattleCharacterSpecialityInfo
	{
		private BattleCharacterSpecialityData _data;

		public BattleCharacterSpecialityInfo( BattleCharacterSpecialityData data )
		{
			// The data is kept as given, with no default substituted, so it must be non-null
			// before any getter is read.
			this._data = data;
		}

		public int antiStrongProbability
		{
			get { return this._data.antiStrongProbability; }
		}

		public int antiWeakeningProbability
		{
			get { return this._data.antiWeakeningProbability; }
		}

		public int antiStateProbability
		{
			get { return this._data.antiStateProbability; }
		}

		public int antiStopProbability
		{
			get { return this._data.antiStopProbability; }
		}

		public int antiPoisonProbability
		{
			get { return this._data.antiPoisonProbability; }
		}

		public int antiDarknessProbability
		{
			get { return this._data.antiDarknessProbability; }
		}

		public int antiConfusionProbability
		{
			get { return this._data.antiConfusionProbability; }
		}

		public int antiSleepProbability
		{
			get { return this._data.antiSleepProbability; }
		}

		public int redMoonDefense
		{
			get { return this._data.redMoonDefense; }
		}

		public int blueMoonDefense
		{
			get { return this._data.blueMoonDefense; }
		}

		public int greenMoonDefense
		{
			get { return this._data.greenMoonDefense; }
		}

		public int fullMoonDefense
		{
			get { return this._data.fullMoonDefense; }
		}

		public int newMoonDefense
		{
			get { return this._data.newMoonDefense; }
		}
	}
}
