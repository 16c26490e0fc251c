/*
 * Wraps one BattleBigBossModeData and derives turn-limit states from maxModeTurn and
 * remainModeTurn. CountUpTurn is its only mutation, and it writes straight into the wrapped data.
 * A mode with maxModeTurn of zero or less has no limit, so forceContinue and forceAbort both stay
 * false.
 */
using UnityEngine;

namespace Game
{
	public class BattleBigBossModeInfo
	{
		private BattleBigBossModeData _data;

		public BattleBigBossModeInfo(BattleBigBossModeData data)
		{
			_data = data;
		}
		//--------------------------------
		//	status info
		//--------------------------------

		public BigBossMode		mode				{ get { return _data.mode; } }
		public int				statusIndex			{ get { return _data.statusIndex; } }

		public int				maxModeTurn			{ get { return _data.maxModeTurn; } }
		public int				remainModeTurn		{ get { return _data.remainModeTurn; } }

		public bool				hasModeTurnLimit	{ get { return 0 < _data.maxModeTurn; } }
		public bool				hasRemainModeTurn	{ get { return 0 < _data.remainModeTurn; } }

		/// <summary>
		/// When a limit exists, exactly one of these two is true: more than zero remaining turns
		/// continues, and zero or fewer aborts.
		/// </summary>
		public bool				forceContinue		{ get { return (hasModeTurnLimit == true) && (hasRemainModeTurn == true); } }
		public bool				forceAbort			{ get { return (hasModeTurnLimit == true) && (hasRemainModeTurn == false); } }

		public string			bgm					{ get { return _data.bgm; } }

		//--------------------------------
		//	method
		//--------------------------------
		public void CountUpTurn()
		{
			// Only limited modes count down. For example, maxModeTurn 3 with remainModeTurn 1
			// drops to 0 after one call, which flips forceContinue to false and forceAbort to
			// true. Further calls go negative, and forceAbort still holds.
			if (hasModeTurnLimit == true)
			{
				--_data.remainModeTurn;
			}
		}

		//--------------------------------
		//	for debug
		//--------------------------------
		public override string ToString()
		{
			return string.Format("[BattleBigBossModeInfo: mode={0}, statusIndex={1}, maxModeTurn={2}, remainModeTurn={3}, hasModeTurnLimit={4}, hasRemainModeTurn={5}, forceContinue={6}, forceAbort={7}]", mode, statusIndex, maxModeTurn, remainModeTurn, hasModeTurnLimit, hasRemainModeTurn, forceContinue, forceAbort);
		}

		public override bool Equals(System.Object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != typeof(BattleBigBossModeInfo))
			{
				return false;
			}

			BattleBigBossModeInfo target = (BattleBigBossModeInfo)obj;
			// The derived flags follow from the turn fields, so in practice mode, statusIndex and
			// the two turn counts decide equality. bgm is left out of both equality and the hash.
			return (this.mode == target.mode) &&
					(this.statusIndex == target.statusIndex) &&
					(this.maxModeTurn == target.maxModeTurn) &&
					(this.remainModeTurn == target.remainModeTurn) &&
					(this.hasModeTurnLimit == target.hasModeTurnLimit) &&
					(this.hasRemainModeTurn == target.hasRemainModeTurn) &&
					(this.forceContinue == target.forceContinue) &&
					(this.forceAbort == target.forceAbort);
		}
		public override int GetHashCode()
		{
			return	mode.GetHashCode() ^
					statusIndex.GetHashCode() ^
					maxModeTurn.GetHashCode() ^
					remainModeTurn.GetHashCode() ^
					hasModeTurnLimit.GetHashCode() ^
					hasRemainModeTurn.GetHashCode() ^
					forceContinue.GetHashCode() ^
					forceAbort.GetHashCode();
		}
	}
}
