using System;
using System.Collections.Generic;

namespace Game.AttachEffect {
	/// <summary>
	/// AttachEffectのclassと内部定数の相互変換／柔軟なフラグ判定用のクラス
	/// このクラスは内部キャッシュ情報を含みます
	/// </summary>
	public static class EffectTypeManager {
		/// <summary>
		/// 死亡したキャラクターを対象とする効果
		/// </summary>
		private static readonly HashSet<AttachEffectType> _DEAD_TARGET_EFFECT = new HashSet<AttachEffectType>() { AttachEffectType.RESURRECTION };

		/// <summary>
		/// ダメージ上昇デバフとして扱う効果クラスとその条件
		/// </summary>
		private static readonly Dictionary<Type, UpDownCondition> _DAMAGE_UP_DEBUFF = new Dictionary<Type, UpDownCondition>() {
				{ typeof( DefUp ), UpDownCondition.NEGATIVE_ONLY },
		};

		/// <summary>
		/// ステータスを増加させるもの
		/// </summary>
		private static readonly HashSet<AttachEffectType> _PARAMETER_ENHANCE_TYPES = new HashSet<AttachEffectType>() {
				AttachEffectType.ATK_UP,
				AttachEffectType.DEF_UP,
				AttachEffectType.SPD_UP,
				AttachEffectType.DEX_UP,
				AttachEffectType.EVA_UP,
				AttachEffectType.BLUE_DEF_UP,
				AttachEffectType.WHITE_DEF_UP,
				AttachEffectType.GREEN_DEF_UP,
				AttachEffectType.BLACK_DEF_UP,
				AttachEffectType.RED_DEF_UP,
				AttachEffectType.RED_ATK_UP,
				AttachEffectType.BLUE_ATK_UP,
				AttachEffectType.GREEN_ATK_UP,
				AttachEffectType.WHITE_ATK_UP,
				AttachEffectType.BLACK_ATK_UP,
				AttachEffectType.CONFUSION_DEF_UP,
				AttachEffectType.DARKNESS_DEF_UP,
				AttachEffectType.POISON_DEF_UP,
				AttachEffectType.SLEEP_DEF_UP,
				AttachEffectType.PARALYS_DEF_UP,
				AttachEffectType.CRITICAL_UP
		};

		/// <summary>
		/// HP回復を伴うもの
		/// </summary>
		private static readonly HashSet<AttachEffectType> _HP_RECOVER_TYPES = new HashSet<AttachEffectType>() {
				AttachEffectType.HEAL,
				AttachEffectType.AUTO_RECOVERY,
				AttachEffectType.RESURRECTION,
		};

		/// <summary>
		/// ネガティブ効果を解除するもの
		/// </summary>
		private static readonly HashSet<AttachEffectType> _NEGATIVE_EFFECT_RELEASE_TYPES = new HashSet<AttachEffectType>() {
				AttachEffectType.CONFUSION_RELEASE,
				AttachEffectType.DARKNESS_RELEASE,
				AttachEffectType.PARALYS_RELEASE,
				AttachEffectType.POISON_RELEASE,
				AttachEffectType.SLEEP_RELEASE,
				AttachEffectType.WEAKENING_RELEASE,
				AttachEffectType.WEAKENING_RELEASE_ALL,
				AttachEffectType.STATUS_AILMENT_RELEASE,
				AttachEffectType.STATUS_AILMENT_RELEASE_ALL,
		};

		/// <summary>
		/// 効果定数からクラスの型への変換テーブル（遅延生成）
		/// </summary>
		private static Dictionary<AttachEffectType,Type> _effectTypeToSystemType;

		/// <summary>
		/// 攻撃効果かどうか
		/// </summary>
		/// <returns><c>true</c>, if attack type was ised, <c>false</c> otherwise.</returns>
		/// <param name="effectType">Effect type.</param>
		public static bool IsAttackType(AttachEffectType effectType)
		{
			// Only the basic ATK type counts as an attack. Attack-up types do not.
			return effectType == AttachEffectType.ATK;
		}

		/// <summary>
		/// RegisterResultLabelを行うべきかどうかの判定
		/// </summary>
		/// <returns>耐性系の効果は<c>false</c>、それ以外は<c>true</c></returns>
		/// <param name="effectType">Effect type.</param>
		public static bool IsRegisterResultLabel(AttachEffectType effectType)
		{
			// The resistance types return false, so no result label is registered for them.
			switch ( effectType ) {
			case AttachEffectType.ANTI_STATE_ABNORMAL:
			case AttachEffectType.ANTI_STRONG_UP:
			case AttachEffectType.ANTI_WEAKENING:
			case AttachEffectType.ANTI_WEAKENING_UP:
				return false;
			}

			return true;
		}

		/// <summary>
		/// ダメージを上昇させるデバフかどうか
		/// </summary>
		/// <returns><c>true</c>, if damage up debuff was ised, <c>false</c> otherwise.</returns>
		/// <param name="attachEffect">Attach effect.</param>
		public static bool IsDamageUpDebuff( AttachEffectBase attachEffect)
		{
			const bool NEGATIVE_TRUE = true;

			if ( attachEffect == null ) {
				return false;
			}
			// Matches the exact runtime class, so subclasses of DefUp are not found in the table.
			if ( !_DAMAGE_UP_DEBUFF.ContainsKey( attachEffect.GetType() ) ) {
				return false;
			}

			var condition = _DAMAGE_UP_DEBUFF[attachEffect.GetType()];
			switch ( condition ) {
			case UpDownCondition.NONE:
				return true;
			case UpDownCondition.NEGATIVE_ONLY:
				// For DefUp, the effect only counts when it is negative.
				return attachEffect.isNegative == NEGATIVE_TRUE;
			case UpDownCondition.POSITIVE_ONLY:
				return !attachEffect.isNegative;
			}

			return false;
		}

		/// <summary>
		/// HP回復を伴うものかどうか
		/// </summary>
		/// <returns><c>true</c>, if class was ised, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public static bool IsHPRecoverType(AttachEffectType type)
		{
			return _HP_RECOVER_TYPES.Contains( type );
		}

		/// <summary>
		/// ネガティブ効果を解除するためのタイプかどうか
		/// </summary>
		/// <returns><c>true</c>, if class was ised, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public static bool IsNegativeEffectReleaseType(AttachEffectType type)
		{
			return _NEGATIVE_EFFECT_RELEASE_TYPES.Contains( type );
		}

		/// <summary>
		/// ステータスを増加させるものかどうか
		/// </summary>
		/// <returns><c>true</c>, if enhance type was ised, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public static bool IsParameterEnhanceType(AttachEffectType type)
		{
			return _PARAMETER_ENHANCE_TYPES.Contains( type );
		}

		/// <summary>
		/// "ATK_UP"などの文字列から効果クラスの型に変換する
		/// </summary>
		/// <returns>The string to effect class.</returns>
		/// <param name="typeName">Type name.</param>
		public static Type ConvertStringToEffectClass(string typeName)
		{
			// Parse failures are handled inside GameEnumExtend.Parse. A name that parses but has
			// no mapped class gives null.
			return ConvertEffectEnumToSystemType( GameEnumExtend.Parse<AttachEffectType>( typeName ) );
		}

		/// <summary>
		/// "ATK_UP"などの文字列から効果定数に変換する
		/// </summary>
		/// <returns>効果定数</returns>
		/// <param name="typeName">Type name.</param>
		public static AttachEffectType ConvertStringToEffectEnum(string typeName)
		{
			return GameEnumExtend.Parse<AttachEffectType>( typeName );

		}

		/// <summary>
		/// Enum定数から効果クラスの型に変換します。
		/// </summary>
		/// <returns>The effect class type.</returns>
		/// <param name="typeEnum">Type enum.</param>
		public static Type ConvertEffectEnumToSystemType( AttachEffectType typeEnum )
		{
			Type type;
			TryConvertEffectEnumToSystemType( typeEnum, out type );
			return type;

		}

		/// <summary>
		/// Enum定数から効果クラスの型への変換を試みます。
		/// 変換テーブルは初回呼び出し時に作成されます。
		/// </summary>
		/// <returns><c>true</c>, if to system type was ised, <c>false</c> otherwise.</returns>
		/// <param name="typeEnum">Type enum.</param>
		/// <param name="type">Type.</param>
		public static bool TryConvertEffectEnumToSystemType( AttachEffectType typeEnum, out Type type )
		{
			// The table is built on the first call and reused until ClearCache is called. An empty
			// table is still non-null, so it is not rebuilt.
			if ( _effectTypeToSystemType == null ) {
				_effectTypeToSystemType = _CreateEffectTypeToSystemTypeMap();
			}

			return _TryConvertType( _effectTypeToSystemType, typeEnum, out type );
		}

		/// <summary>
		/// 死亡したキャラクターを対象とする効果かどうかを調べる。
		/// </summary>
		/// <returns><c>true</c>, if dead target effect was ised, <c>false</c> otherwise.</returns>
		/// <param name="typeEnum">Type enum.</param>
		public static bool IsDeadTargetEffect(AttachEffectType typeEnum)
		{
			return _DEAD_TARGET_EFFECT.Contains( typeEnum );
		}

		/// <summary>
		/// 変換テーブルからソースの型を取得する
		/// </summary>
		/// <returns><c>true</c>, if class was ised, <c>false</c> otherwise.</returns>
		/// <param name="convertTable">Convert table.</param>
		/// <param name="source">Source.</param>
		/// <param name="converted">Converted.</param>
		/// <typeparam name="From">The 1st type parameter.</typeparam>
		/// <typeparam name="To">The 2nd type parameter.</typeparam>
		private static bool _TryConvertType<From,To>( Dictionary<From,To> convertTable, From source, out To converted )
		{
			if ( convertTable.ContainsKey( source ) ) {
				converted = convertTable[source];
				return true;
			}
			// A key that is missing leaves the result as null for Type, logs an error and returns
			// false. ConvertEffectEnumToSystemType passes that null on.
			converted = default( To );
			UnityEngine.Debug.LogError( "undefined key: " + source );
			UnityEngine.Debug.LogError( string.Format( "{0} to {1}"
					, typeof( From ).Name
					, typeof( To ).Name
					) );
			return false;
		}

		/// <summary>
		/// 変換テーブルのキャッシュを破棄する
		/// </summary>
		public static void ClearCache()
		{
			_effectTypeToSystemType = null;
		}

		/// <summary>
		/// Builds a new map on every call, keyed by each enum name except NONE.
		/// </summary>
		private static Dictionary<string, AttachEffectType> _CreateStringToEffectTypeMap()
		{
			var map = new Dictionary<string, AttachEffectType>();
			foreach ( AttachEffectType val in Enum.GetValues( typeof( AttachEffectType ) ) ) {
				if ( val == AttachEffectType.NONE ) {
					continue;
				}
				string key = val.ToString();
				map[key] = val;
			}
			return map;
		}

		/// <summary>
		/// 変換テーブルを作成する
		/// </summary>
		/// <returns>The effect type to system type map.</returns>
		private static Dictionary<AttachEffectType,Type> _CreateEffectTypeToSystemTypeMap()
		{
			var map = new Dictionary<AttachEffectType,Type>();

			foreach ( AttachEffectType enum_val in Enum.GetValues( typeof( AttachEffectType ) ) ) {
				// NONE is never mapped, so converting NONE logs an error and returns null.
				if ( enum_val == AttachEffectType.NONE ) {
					continue;
				}

				string typeName;
				// Enum values with no class name in the bridge map are logged and left out, which
				// makes later lookups fail for them.
				if ( !AttachEffectTypeBridge.EnumToSystemTypeNameMap.TryGetValue( enum_val, out typeName ) ) {
					UnityEngine.Debug.LogError( "ないよ:" + enum_val );
					continue;
				}

				// Type.GetType resolves a plain name only within the calling assembly or mscorlib.
				// Types in other assemblies need an assembly-qualified name.
				var type = Type.GetType( typeName );
				if ( type != null ) {
					map[enum_val] = type;
				} else {
					UnityEngine.Debug.LogError( "Invalid Effect TypeName:" + typeName );
				}
			}
			return map;
		}

		/// <summary>
		/// 効果の正負による適用条件
		/// </summary>
		private enum UpDownCondition {
			/// <summary>
			/// 条件なし
			/// </summary>
			NONE,
			/// <summary>
			/// +の効果のみに対して効果を適応させる
			/// </summary>
			POSITIVE_ONLY,
			/// <summary>
			/// -の効果のみに対して効果を適応させる
			/// </summary>
			NEGATIVE_ONLY
		}
	}
}
