/*
 * Builds the text used to log battle activity: one-line messages for attach-effect events, skill
 * execution, effect registration, damage formulas and hit chances, plus CSV tables of characters,
 * skills, execution state and waves. The one-line builders check their arguments first and return
 * a short message in place of the log when one is null. The CSV builders share one
 * CsvStringBuilder passed down a chain: CreateFixedInfoLog writes a header, then calls
 * CreateCharactersLog and CreateWavesLog, and CreateWavesLog calls CreateCharactersLog for each
 * wave, which calls CreateCharacterLog for each row. The only shared state is the cached color
 * code for attach-effect lines.
 */
using TalsaRa;
using DebugString;
using Game.AttachEffect;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Game.Log
{
    /// <summary>
    /// バトルに関するログの統合.
    /// </summary>
    public static class BattleStringUtility
    {
        // バッファの初期値.
        private const int _DefaultStringBuilderCapacity = 256;

        //==============================================
        // AttachEffect
        //==============================================

        /// <summary>AttachEffectのイベント種別.</summary>
        public enum AttachEffectEventType
        {
            /// <summary>ターン開始.</summary>
            TURN_BEGIN,
            /// <summary>ターン終了.</summary>
            TURN_END,
            /// <summary>攻撃直前.</summary>
            PRE_ATTACK,
            /// <summary>攻撃開始.</summary>
            ATTACK,
            /// <summary>攻撃終了直後.</summary>
            POST_ATTACK,
            /// <summary>防御.</summary>
            DEFENSE,
            /// <summary>カウントゲージ加算【直前】.</summary>
            PRE_COUNT_TIME,
        }

        /// <summary>AttachEffectの色.</summary>
        private static string _attachEventColor = default(string);

        /// <summary>
        /// AttachEffectのLogを取得.
        /// </summary>
        /// <param name="attachEffect">エフェクト対象.</param>
        /// <param name="executeData">実行データ.</param>
        /// <param name="eventType">イベント種別.</param>
        public static string OnAttachEffectEvent(AttachEffectBase attachEffect,
            AttachEffectTempData executeData,
            AttachEffectEventType eventType)
        {
            // 引数チェック.
            if (attachEffect == null) { return "attachEffect is Null".Red(); }
            // Each null argument yields a message naming it, passed through Red(), so the caller
            // still receives a string to log.
            if (executeData == null) { return "executeData is Null".Red(); }

            // AttachEffectの色を設定.
            if (string.IsNullOrEmpty(_attachEventColor))
            {
                // The color code is computed on the first call and kept in the static field for
                // every later call.
                _attachEventColor = DebugColorExtension.ColorCode(UnityEngine.Color.cyan, true);
            }

            var baseString = new StringBuilder(_DefaultStringBuilderCapacity);
            // The entry is wrapped in a rich-text color tag, opened here and closed by the final
            // AppendLine, so everything between shows in the cached color.
            baseString.Append("<color=").Append(_attachEventColor).Append(">");
            baseString.Append(attachEffect.GetType().Name);
            // Enum values append by name, so an ATTACK event on an effect class named SomeEffect
            // gives SomeEffect.ATTACK followed by two spaces.
            baseString.Append('.').Append(eventType).Append("  ");
            // 実行キャラクター名.
            if (executeData.runCharacter != null && executeData.runCharacter.baseCharacter != null)
            {
                // Runner and target names each fall back to Null when the character or its
                // baseCharacter is missing, so the name >> name layout stays the same.
                baseString.Append(executeData.runCharacter.baseCharacter.name);
            }
            else
            {
                baseString.Append("Null");
            }
            baseString.Append(" >> ");
            // 対象キャラクター名.
            if (executeData.targetCharacter != null && executeData.targetCharacter.baseCharacter != null)
            {
                baseString.Append(executeData.targetCharacter.baseCharacter.name);
            }
            else
            {
                baseString.Append("Null");
            }
            baseString.AppendLine("</color>");

            return baseString.ToString();
        }

        //==============================================
        // スキル
        //==============================================

        /// <summary>
        /// スキル実行ログを生成.
        /// </summary>
        /// <param name="executor">実行者.</param>
        /// <param name="executeInfo">実行情報.</param>
        /// <param name="skillIndex">実行スキルのインデックス.</param>
        /// <param name="target">対象.</param>
        /// <returns>ログ生成された文字列.</returns>
        public static string OnExecuteSkill(BattleCharacterInfo executor,
            BattleExecuteInfo executeInfo,
            int skillIndex,
            int target)
        {
            // 引数チェック.
            if (executor == null) { return "executor is Null".Red(); }
            if (executeInfo == null) { return "executeInfo is Null".Red(); }
            var skills = executor.skills;
            // An index equal to or above the skill count returns a plain message with the
            // executor's name instead of the log; with three skills, index 3 is rejected.
            if (skills.Count <= skillIndex) { return "invalid skillIndex [" + skillIndex + "] (" + executor.name + ")"; }
            var skill = executor.skills[skillIndex];

            var baseString = new StringBuilder(_DefaultStringBuilderCapacity);
            // スキル情報.
            baseString.Append("ExecuteSkill ").Append(executor.name).Append('(').Append(skill.name).Append(")");
            // 対象.
            baseString.Append(" >> enemy[").Append(target).AppendLine("]");

            return baseString.ToString();
        }

        /// <summary>
        /// スキル効果登録ログを生成.
        /// </summary>
        /// <param name="executor">実行者.</param>
        /// <param name="registerTarget">登録対象.</param>
        /// <param name="skillEffectInfo">スキル効果値情報.</param>
        /// <returns>ログ生成された文字列.</returns>
        public static string OnRegisterEffect(BattleCharacterInfo executor,
            BattleCharacterInfo registerTarget,
            BattleCharacterSkillEffectInfo skillEffectInfo)
        {
            // 引数チェック.
            if (executor == null) { return "executor is Null".Red(); }
            if (registerTarget == null) { return "registerTarget is Null".Red(); }
            if (skillEffectInfo == null) { return "skillEffectInfo is Null".Red(); }

            var baseString = new StringBuilder(_DefaultStringBuilderCapacity);
            baseString.Append("RegisterEffect ");
            // 登録元、対象情報.
            baseString.Append("executor:").Append(executor.name).Append(" >> target:").Append(registerTarget.name);
            // エフェクト効果情報.
            baseString.Append("  type:").Append(skillEffectInfo.type);
            // The effect's value, turn and target fields follow under the labels value, turn and
            // range; unlike the skill log, this entry ends without a line break.
            baseString.Append(" value:").Append(skillEffectInfo.value);
            baseString.Append(" turn:").Append(skillEffectInfo.turn);
            baseString.Append(" range:").Append(skillEffectInfo.target);

            return baseString.ToString();
        }

        //==============================================
        // ダメージ計算
        //==============================================

        /// <summary>
        /// 基本ダメージ計算ログを取得.
        /// </summary>
        /// <param name="temp">実行データ.</param>
        /// <param name="attackValue">攻撃力.</param>
        /// <param name="defenseValue">防御力.</param>
        /// <param name="criticalDownValue">致命値.</param>
        /// <param name="randomDamage">ランダムダメージ.</param>
        /// <param name="totalDamage">合計ダメージ.</param>
        /// <returns>ログ生成された文字列.</returns>
        public static string BaseAttackDamageLog(AttachEffectTempData temp,
            int attackValue, int defenseValue, int criticalDownValue, int randomDamage, int totalDamage)
        {
            // These checks return unformatted text naming the failed condition, so both character
            // names used below are known to exist.
            if(temp == null) { return "temp == null"; }
            if(temp.runCharacter == null || temp.runCharacter.baseCharacter == null)  { return "(temp.runCharacter == null) || (temp.runCharacter.baseCharacter == null)"; }
            if(temp.targetCharacter == null || temp.targetCharacter.baseCharacter == null)  { return "(temp.targetCharacter == null) || (temp.targetCharacter.baseCharacter == null)"; }

            var baseString = new StringBuilder(_DefaultStringBuilderCapacity);
            baseString.Append("基本ダメージ計算 ");
            baseString.Append(temp.runCharacter.baseCharacter.name).Append(" -> ").AppendLine(temp.targetCharacter.baseCharacter.name);
            // This line shows the characters' totalAttack and totalDefense read from temp, while
            // the formula line uses the attackValue and defenseValue arguments, so the two lines
            // may show different numbers.
            baseString.Append("攻撃力:").Append(temp.runCharacter.totalAttack).Append(", ");
            baseString.Append("防護力:").Append(temp.targetCharacter.totalDefense).Append(", ");
            baseString.Append("致命値:").Append(criticalDownValue).AppendLine();
            // The formula is printed, not computed, and totalDamage is the caller's result. A plus
            // sign is added only when randomDamage is zero or more, since a negative number prints
            // its own minus: attack 100, defense 40, critical 10 and random -3 give 100 - (40 -
            // 10) -3 = 67.
            baseString.Append(attackValue).Append(" - ").Append('(').Append(defenseValue).Append(" - ").Append(criticalDownValue).Append(')')
                .Append(' ').Append(randomDamage < 0 ? string.Empty : "+").Append(randomDamage).Append(" = ").Append(totalDamage);
            // The hash code of temp ends each damage and probability entry, so entries logged from
            // the same data object can be matched up.
            baseString.Append("  hash:").Append(temp.GetHashCode());

            return baseString.ToString();
        }

        /// <summary>
        /// ダメージ計算ログを取得.
        /// </summary>
        /// <param name="temp">実行データ.</param>
        /// <param name="baseDamage">基本ダメージ.</param>
        /// <param name="skillValue">スキル威力.</param>
        /// <param name="hitRate">命中補正.</param>
        /// <param name="antiAttributeSpeciality">属性特性値.</param>
        /// <param name="totalDamage">合計ダメージ.</param>
        /// <returns>ログ生成された文字列.</returns>
        public static string AttackDamageLog(AttachEffectTempData temp,
            int baseDamage, int skillValue, float hitRate, float antiAttributeSpeciality,
            int totalDamage)
        {
            if(temp == null) { return "temp == null"; }
            if (temp.runCharacter == null || temp.runCharacter.baseCharacter == null) { return "(temp.runCharacter == null) || (temp.runCharacter.baseCharacter == null)"; }
            if (temp.targetCharacter == null || temp.targetCharacter.baseCharacter == null) { return "(temp.targetCharacter == null) || (temp.targetCharacter.baseCharacter == null)"; }

            var baseString = new StringBuilder(_DefaultStringBuilderCapacity);
            baseString.Append("ダメージ計算 ");
            baseString.Append(temp.runCharacter.baseCharacter.name).Append(" -> ").AppendLine(temp.targetCharacter.baseCharacter.name);
            baseString.Append("基本ダメージ:").Append(baseDamage).Append(", ");
            baseString.Append("スキル威力:").Append(skillValue).Append(", ");
            // The #.### format keeps at most three decimals and drops a leading zero, so 1.23456
            // shows as 1.235, 0.5 as .5 and 0 as an empty string.
            baseString.Append("命中補正:").Append(hitRate.ToString("#.###")).Append(", ");
            baseString.Append("属性特性値:").Append(antiAttributeSpeciality.ToString("#.###")).AppendLine();
            // Skill power is shown divided by 100, and this line uses default float formatting,
            // unlike the rounded line above: base 200, power 150, hit 1 and attribute 0.2 print
            // 200 * 1.5 * 1 * (1f - 0.2) = 240 when the caller passed 240.
            baseString.Append(baseDamage).Append(" * ").Append(skillValue / 100f).Append(" * ").Append(hitRate).Append(" * ")
                .Append("(1f - ").Append(antiAttributeSpeciality).Append(')')
                .Append(" = ").Append(totalDamage);
            baseString.Append("  hash:").Append(temp.GetHashCode());

            return baseString.ToString();
        }

        //==============================================
        // 確率計算
        //==============================================

        /// <summary>
        /// 確率を計算.
        /// </summary>
        /// <param name="temp">実行データ.</param>
        /// <param name="effectFlag">効果.</param>
        /// <param name="skillProbability">発動確率.</param>
        /// <param name="attributeAdjustment">属性相性補正.</param>
        /// <param name="dexterityAdjustment">器用さ補正.</param>
        /// <param name="evasionAdjustment">素早さ補正.</param>
        /// <param name="antiAlimentSpeciality">状態異常耐性.</param>
        /// <returns>確率が計算された文字列.</returns>
        public static string CalculateProbability(AttachEffectTempData temp,
            AttachEffectBase.EffectFlag effectFlag,
            float skillProbability, float attributeAdjustment, float dexterityAdjustment, float evasionAdjustment,
            float antiAlimentSpeciality)
        {
            // Only temp itself is required here; a missing runner or target just leaves its name
            // out of the line.
            if(temp == null) { return "temp == null"; }

            var baseString = new StringBuilder(_DefaultStringBuilderCapacity);
            baseString.Append("type:").Append(effectFlag).Append(", ");
            var runnerIndex = 0;
            if (temp.runCharacter != null && temp.runCharacter.baseCharacter != null)
            {
                baseString.Append("runner:").Append(temp.runCharacter.baseCharacter.name).Append(", ");
                runnerIndex = temp.runCharacter.baseCharacter.playerIndex;
            }
            var targetIndex = 0;
            if (temp.targetCharacter != null && temp.targetCharacter.baseCharacter != null)
            {
                baseString.Append("target:").Append(temp.targetCharacter.baseCharacter.name).Append(", ");
                targetIndex = temp.targetCharacter.baseCharacter.playerIndex;
            }
            // Player indices default to 0 when a character is missing, so runner index 1 with no
            // target prints playerIndex: 1 -> 0, which looks the same as a real target with index
            // 0.
            baseString.Append("playerIndex: ").Append(runnerIndex).Append(" -> ").Append(targetIndex).AppendLine();
            baseString.Append("スキル成功率:").Append(skillProbability).Append(", ");
            baseString.Append("命中率補正:").Append(dexterityAdjustment).Append(", ");
            baseString.Append("回避率補正:").Append(evasionAdjustment).Append(", ");
            baseString.Append("属性補正:").Append(attributeAdjustment).Append(", ");
            baseString.Append("状態異常耐性:").Append(antiAlimentSpeciality).Append(", ");
            // The inputs are printed as given and nothing here combines them into a probability;
            // the line ends with the hash of temp.
            baseString.Append("  hash:").Append(temp.GetHashCode());

            return baseString.ToString();
        }

        //==============================================
        // ステート
        //==============================================

        public static string ConfusionString(BattleCharacterInfo confusionCharacter)
        {
            // A null character gives an empty string rather than a message.
            if (confusionCharacter == null) return string.Empty;
                return "混乱中 " + confusionCharacter.name;
        }

        //==============================================
        // キャラクター情報ログ生成.
        //==============================================

        /// <summary>
        /// キャラクター情報のCSVログを生成.
        /// </summary>
        /// <param name="sb">バッファ.</param>
        /// <param name="c">キャラクター情報.</param>
        /// <param name="verbose">詳細なログを生成する場合は<c>true</c>.</param>
        /// <returns>バッファ内容.</returns>
        public static CsvStringBuilder CreateCharacterLog(CsvStringBuilder sb, BattleCharacterInfo c, bool verbose = false)
        {
            // A null character returns null without writing anything to sb; CreateCharactersLog
            // ignores this result and still ends the row, so a null entry becomes an empty row.
            if (c == null) { return null; }

            // Passing null starts a new builder, so the same method can make a standalone row or
            // append one to a table already being built.
            sb = sb ?? new CsvStringBuilder();
            sb.Appends(c.playerIndex,
                c.index,
                c.name,
                c.currentHp,
                c.attackGauge);
            if (verbose)
            {
                // The verbose columns must stay in the same order as the ATK, DEF, SPD, DEX, EVA
                // header written by CreateCharactersLog.
                sb.Appends(c.totalAttack, c.totalDefense, c.mainSpeed, c.mainDexterity, c.mainEvasion);
            }
            {
                // Each attach effect adds three more columns after the fixed ones, so row length
                // varies with the number of effects, all under the single Effects... header
                // column; the explicit enumerator disposed in finally does what a foreach loop
                // would.
                var enumerator = c.attachEffects.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var attachEffect = enumerator.Current;
                        sb.Appends(attachEffect.sourceType, attachEffect.signedEffectValue, attachEffect.remainTurn);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }

            return sb;
        }

        public static CsvStringBuilder CreateCharacterLog(BattleCharacterInfo c, bool verbose = false)
        {
            return CreateCharacterLog(null, c, verbose);
        }

        public static CsvStringBuilder CreateCharactersLog(CsvStringBuilder sb, ICollection<BattleCharacterInfo> characters,
            bool verbose = false)
        {
            sb = sb ?? new CsvStringBuilder();
            // The header is written on every call, even for a null or empty collection, and its
            // columns match the order in which CreateCharacterLog appends values.
            sb.Appends("PlayerIndex", "CharacterIndex", "Name", "HP", "Gauge");
            if (verbose)
            {
                sb.Appends("ATK", "DEF", "SPD", "DEX", "EVA");
            }

            sb.Appends("Effects...(Type,Value,RemainTurn)");
            sb.AppendLine();
            if (global::Utility.IsNullOrEmpty(characters))
            {
                return sb;
            }

            {
                var enumerator = characters.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var c = enumerator.Current;
                        // Each character writes into the shared builder and gets its own line
                        // break afterwards.
                        CreateCharacterLog(sb, c, verbose);
                        sb.AppendLine();
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            return sb;
        }

        public static CsvStringBuilder CreateCharactersLog(ICollection<BattleCharacterInfo> characters,
            bool verbose = false)
        {
            return CreateCharactersLog(null, characters, verbose);
        }

        //==============================================
        // スキル生成生成.
        //==============================================

        /// <summary>
        /// スキル情報のCSVログを生成.
        /// </summary>
        /// <param name="turn">ターン.</param>
        /// <param name="skill">スキル情報.</param>
        /// <param name="withHeader">ヘッダ有りの場合は<c>true</c>.</param>
        /// <param name="verbose">詳細表示の場合は<c>true</c>.</param>
        /// <returns>バッファ内容.</returns>
        public static CsvStringBuilder CreateSkillLog(int turn, BattleCharacterSkillInfo skill,
            bool withHeader, bool verbose = false)
        {
            if (skill == null) { return null; }
            var sb = new CsvStringBuilder();

            if (withHeader)
            {
                sb.Appends("ターン", "スキル名", "実行者");
                if (verbose)
                {
                    sb.Appends("スキルタイプ", "自傷とか", "概要");
                }
                sb.AppendLine();
            }
            sb.Appends(turn, skill.name, skill.character.index);
            if (verbose)
            {
                sb.Appends(skill.type, !skill.character.IsOwnSkill(skill), skill.description);
            }
            return sb;
        }

        //==============================================
        // 実行情報生成生成.
        //==============================================

        /// <summary>
        /// 実行情報のCSVログを生成.
        /// </summary>
        /// <param name="info">実行情報.</param>
        /// <returns>バッファ内容.</returns>
        public static CsvStringBuilder CreateExecuteInfoLog(BattleExecuteInfo info)
        {
            if (info == null) { return null; }

            var sb = new CsvStringBuilder();
            if (info.waveInfo != null)
            {
                // waveCount is shown plus one, so waveCount 0 with allWaveCount 3 prints
                // CurrentWave 1/3; the line break after it is written even when waveInfo is null.
                sb.AppendFormat("CurrentWave {0}/{1}", info.waveInfo.waveCount + 1, info.waveInfo.allWaveCount);
            }
            sb.AppendLine();
            // Characters are logged in verbose form here, and the returned builder is the same sb
            // with the table appended.
            return CreateCharactersLog(sb, info.characters, true);
        }

        //==============================================
        // 戦闘情報ログ生成.
        //==============================================

        /// <summary>
        /// 戦闘情報のCSVログを生成.
        /// </summary>
        /// <param name="info">戦闘情報.</param>
        /// <returns>バッファ内容.</returns>
        public static CsvStringBuilder CreateFixedInfoLog(BattleFixedInfo info)
        {
            if (info == null) { return null; }
            var sb = new CsvStringBuilder();
            sb.Append("BattleFixedInfo").Append(info.stageId);
            if (info.situation != null)
            {
                sb.Appends(info.situation.battleType, info.situation.title, info.situation.subTitle,
                    info.situation.turnLimit);
            }
            sb.AppendLine();
            // The return value is not needed because the table is appended to sb itself.
            CreateCharactersLog(sb, info.characters, true);

            // When info.waves is null or empty, CreateWavesLog returns null, so this method then
            // returns null instead of the builder holding the header and characters.
            return CreateWavesLog(sb, info.waves);
        }

        public static CsvStringBuilder CreateWavesLog(CsvStringBuilder sb, ICollection<BattleWaveInfo> waves)
        {
            if (global::Utility.IsNullOrEmpty(waves))
            {
                // A null or empty wave collection returns null, even when a builder was passed in.
                return null;
            }
            sb = sb ?? new CsvStringBuilder();
            // Numbering starts at 1 and advances only for non-null waves, so waves [a, null, b]
            // are labelled Wave 1 and Wave 2.
            var waveCount = 1;
            {
                var enumerator = waves.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        {
                            var wave = enumerator.Current;
                            if (wave == null)
                            {
                                continue;
                            }

                            sb.Appends("Wave", waveCount);
                            sb.AppendLine();
                            // Each wave's enemies are reduced to their character infos and written
                            // as a verbose character table under the Wave row.
                            var list = global::Utility.ConvertList(wave.enemies, we => we.character, true, true);
                            CreateCharactersLog(sb, list, true);
                            waveCount++;
                        }
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            return sb;
        }
    }
}
