/*
 * Serializable record of one effect attached to a character, whether a buff or a debuff. It holds
 * values taken from the table, such as type, rank, values and cap, probability, turn, use count
 * and targeting. It also holds runtime counters (remainTurn, remainUseCount) and a destroyed flag.
 * The helper properties derive unlimited and permanent only from turn and useCount, never from the
 * remaining counters.
 */
namespace Game
{
	[System.Serializable]
	// データを抜き出したり、他と入れ替えたりすることがあるので、プロパティ禁止
	public class AttachEffectData
	{
		// Remainを大幅に変えるようであれば、[System.NonSerialized]を付ける
		public AttachEffect.AttachEffectType type;				// データベースのタイプ
		public int rank;										// テーブルに設定されているランク
		public int runCharacterIndex;							// 付与効果の実行者
		public int targetCharacterIndex;						// 付与効果の対象者
		public int value;										// 効果値
		public int value2;										// 効果値(第二)
		public GameEnum.SkillEffectValueType valueType;			// 効果値のタイプ
		public int valueCap;									// 効果値のキャップ
		public GameEnum.SkillEffectValueCapType valueCapType;	// 効果値のキャップタイプ
		public int probability;									// 発動確率
		/// <summary>
		/// isUnlimitedTurn tests turn &lt; 0, so any negative value counts as unlimited, not only
		/// -1.
		/// </summary>
		public int turn;										// 効果ターン(-1：無制限)
		/// <summary>
		/// isUnlimitedUseCount tests useCount &lt;= 0, so a negative count such as -1 is also
		/// unlimited.
		/// </summary>
		public int useCount;									// 効果回数(0：無制限)
		public bool isMainGroup; // メイングループ判定					// 付与対象のグループの指定(メインなのか、サポートなのか)
		public GameEnum.BattleTargetType targetType;			// 付与対象(グループとか、個人とか)
		public GameEnum.BattleTargetGroup groupType;			// グループの指定？
		public GameEnum.SkillTargetSkillEffectType targetSkillEffectCondition; // 対象の条件？
		public int remainTurn;									// 残りターン
		public int remainUseCount;								// 残り回数
		public bool destroyed;									// 削除フラグ

		public AttachEffectData()
		{
			destroyed = false;
		}

		//--------------------------------
		//	utilities
		//--------------------------------

		// ターン無制限
		public bool isUnlimitedTurn { get { return turn < 0; } }

		// 回数無制限
		public bool isUnlimitedUseCount { get { return useCount <= 0; } }

		// 永続。無制限になったりしたのを直す機会が必要ならプロパティでオープンせずに、
		// クラス内部でやる
		public bool isPermanent { get { return isUnlimitedTurn && isUnlimitedUseCount; } }
	}
}
