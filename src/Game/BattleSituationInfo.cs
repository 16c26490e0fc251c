/*
 * Read-only view of a battle's rules taken from BattleSituationData: battle type, turn and
 * continue limits, titles, auto-mode permission and stamina return. Several of the flags are
 * worked out from stored values rather than stored themselves.
 */
using UnityEngine;

namespace Game
{
	public class BattleSituationInfo
	{
		private BattleSituationData _data;

		public BattleSituationInfo(BattleSituationData data)
		{
			this._data = data;
		}

		public GameEnum.BattleType battleType
		{
			get
			{
				return this._data.battleType;
			}
		}

		public bool isTurnCountBattle
		{
			get
			{
				return this._data.isTurnCountBattle;
			}
		}

		public int turnLimit
		{
			get
			{
				return this._data.turnLimit;
			}
		}

		public bool hasTurnLimit
		{
			get
			{
				// Any positive limit counts. Zero or a negative value means there is no turn
				// limit.
				return this._data.turnLimit > 0;
			}
		}

		public string title
		{
			get
			{
				return this._data.title;
			}
		}

		public string subTitle
		{
			get
			{
				return this._data.subTitle;
			}
		}

		public int continueLimit
		{
			get
			{
				return this._data.continueLimit;
			}
		}

		public bool canAutoMode
		{
			get
			{
				// Tutorial battles never allow auto mode, whatever the data says.
				return this.battleType != GameEnum.BattleType.TUTORIAL && this._data.canAutoMode;
			}
		}

		public bool hasContinueLimit
		{
			get
			{
				// Any value other than FREE counts as a limit, including NO_CONTINUE whenever it
				// differs from FREE.
				return this.continueLimit != BattleDefine.ContinueLimit.FREE;
			}
		}

		public bool isNoContinueBattle
		{
			get
			{
				return this.continueLimit == BattleDefine.ContinueLimit.NO_CONTINUE;
			}
		}

		public int returnStamina
		{
			get
			{
				return this._data.returnStamina;
			}
		}
	}
}
