/*
 * Chooses a skill and a target for one battle character's automatic action. GenerateAIResult runs
 * three steps in fixed order: _RefreshUsableSkills rebuilds _skillAndTargets through
 * AILogicUtility.FindUsableSkills, passing _AllowTarget as the filter for candidate targets;
 * _CheckSkill then sets skillIndex as a position in that list; _CheckTarget finally sets target
 * from skillIndex. _skillAndTargets, skillIndex and target are instance state shared between the
 * steps, so calling _CheckSkill before a refresh dereferences a null list, and _CheckTarget sees
 * whatever skillIndex the last _CheckSkill left. Subclasses override _CheckSkill,
 * _CheckSkillAndTarget and _CheckTarget to change the policy.
 */
using System;
using System.Collections.Generic;
using Game.AttachEffect;
using TalsaRa;

namespace Game.AI
{
    /// <summary>
    /// バトルAIロジックの基底クラス。
    /// </summary>
    public abstract class BattleAILogicBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="actor">行動者のキャラクター</param>
        public BattleAILogicBase( BattleCharacterInfo actor )
        {
            // The actor is fixed at construction; _skillAndTargets stays null until the first
            // _RefreshUsableSkills call.
            this.actor = actor;
        }

        /// <summary>
        /// カスタム対象選択ロジックを取得するか否か
        /// </summary>
		public virtual TargetingOverriderBase customTargetingLogic {
			// Not read by this class; subclasses may consult it to let a manually chosen character
			// replace the computed target.
			get;
			set;
		}

        /// <summary>
        /// 対象となるキャラクター情報
        /// </summary>
        public virtual BattleCharacterInfo target
        {
            // Written by _CheckTarget on each AI run; null when no skill or no candidate was
            // found.
            get;
            protected set;
        }

        /// <summary>
        /// 行動者のキャラクター
        /// </summary>
        public virtual BattleCharacterInfo actor
        {
            get;
            protected set;
        }

        /// <summary>
        /// 対象取りが可能なスキルの配列
        /// </summary>
        protected List<SkillAndTargets> _skillAndTargets { get; set; }

        /// <summary>
        /// 対象のキャラクタのインデックス
        /// </summary>
        public virtual int targetIndex
        {
            // Returns -1 when no target has been chosen, otherwise the chosen character's own
            // index.
            get
            {
                if(target == null)
                    return -1;
                else
                    return target.index;
            }
        }

        /// <summary>
        /// 選択済みのスキルのインデックス
        /// </summary>
        public virtual int skillIndex
        {
            // Position in _skillAndTargets chosen by _CheckSkill; -1 when no eligible entry was
            // found.
            get;
            protected set;
        }

        /// <summary>
        /// AIの結果を生成する
        /// </summary>
        /// <param name="info">バトル実行時情報</param>
        public virtual void GenerateAIResult( BattleExecuteInfo info )
        {
            // Must run first: _CheckSkill walks the list rebuilt here, and the indices it produces
            // refer to this list.
            this._RefreshUsableSkills( info );

            this._CheckSkill( info, this.actor );
            this._CheckTarget( info, this.actor );
        }

        /// <summary>
        /// 利用可能なスキルを再取得する
        /// </summary>
        /// <param name="info">バトル実行時情報</param>
        protected void _RefreshUsableSkills( BattleExecuteInfo info )
        {
            // Replaces the previous list entirely, so indices from an earlier run are not valid
            // against it.
            _skillAndTargets = AILogicUtility.FindUsableSkills( info, actor, new AILogicUtility.ValidTargetSelector( _AllowTarget ) );
        }

        /// <summary>
        /// 指定されたスキルを取得する
        /// </summary>
        /// <returns>The skill.</returns>
        /// <param name="character">スキルを取得する対象のキャラクター</param>
        /// <param name="index">対象から取得するスキルのインデックス</param>
        protected BattleCharacterSkillInfo _GetSkill( BattleCharacterInfo character, int index )
        {
            // Returns null rather than throwing for a missing character, a missing skills list or
            // an index outside 0..Count-1, so a skillIndex of -1 just yields null.
            if( character == null || character.skills == null )
                return null;
            
            if( index < 0 || character.skills.Count <= index )
                return null;

            return character.skills[ index ];
        }

        /// <summary>
        /// 指定された対象取り情報を取得する
        /// </summary>
        /// <returns></returns>
        /// <param name="index">インデックス</param>
        protected SkillAndTargets _GetSkillAndTargets( int index )
        {
            // Null for an unrefreshed list or any index outside 0..Count-1; with skillIndex -1
            // from _CheckSkill this yields null, and CommonAILogic._CheckTarget then leaves target
            // null.
            if( _skillAndTargets == null )
                return null;

            if( index < 0 )
                return null;

            if( 0 < _skillAndTargets.Count && index < _skillAndTargets.Count )
                return _skillAndTargets[index];

            return null;
        }


        /// <summary>
        /// 対象取り考慮の必要なスキル使用が可能か
        /// </summary>
        /// <returns><c>true</c>, if target was allowed, <c>false</c> otherwise.</returns>
        /// <param name="runner">Runner.</param>
        /// <param name="target">Target.</param>
        /// <param name="skillEffect">Skill effect.</param>
        protected bool _AllowTarget( BattleCharacterInfo runner, BattleCharacterInfo target, BattleCharacterSkillInfo skill, BattleCharacterSkillEffectInfo skillEffect )
        {
            // Any missing argument rejects the pairing of target and effect.
            if( runner == null || target == null || skill == null || skillEffect == null )
                return false;

            // Context for release checks, built from the current battle type held by the
            // BattleManager singleton plus the runner and target.
            var temp = new AttachEffectTempData( MonoBehaviourExtendSingleton< BattleManager >.Instance.battleType, runner, target );
            var effect = AttachEffectManager.CreateAttachEffectInstance( skillEffect.type ); 
            // The effect instance is only used to detect release effects; for these the skill is
            // allowed only when at least one of the target's attach effects can be released, so a
            // target with no attach effects is rejected.
            if( effect is ReleaseEffectBase )
            {
                // 解除効果の場合、実行可能なアタッチエフェクトがなければスキルは使用しない
                var releaseEffect = effect as ReleaseEffectBase;
                foreach( var ae in target.attachEffects )
                {
                    if( releaseEffect.IsReleaseTarget( temp, ae ) )
                        return true;
                }

                return false;
            }

            // 回復の場合は、HPが半分以下でなければ実行しない
            if( skillEffect.type == AttachEffectType.HEAL )
            {
                // Strictly below half: a target at currentHpRate 0.5 is rejected, one at 0.49 is
                // accepted.
                return target.currentHpRate < 0.5f;
            }

            // 蘇生が目標の場合は、それがボスでなければ必ず使用
            if( skillEffect.type == AttachEffectType.RESURRECTION )
                return target.isBoss == false;

            // Every other effect type accepts the target unconditionally.
            return true;
        }


        #region AI計算関係の内部メソッド

        /// <summary>
        /// 実行するスキルを計算する
        /// </summary>
        /// <returns>行動者のスキル</returns>
        protected virtual void _CheckSkill( BattleExecuteInfo info, BattleCharacterInfo current )
        {
            // chosen marks that a skill passed the random roll or was a charge skill; alter_index
            // remembers a fallback entry.
            bool chosen = false;
            int alter_index = -1;

            // Walks from the last entry to the first, so later entries get the first chance at the
            // roll and alter_index ends as the lowest-index eligible entry. Example with three
            // eligible entries: entry 2 is rolled, then 1, then 0; if all three rolls fail,
            // skillIndex becomes 0; with no eligible entry it ends as -1.
            for(int i = _skillAndTargets.Count - 1; i >= 0 ; i--)
            {
                // A charge skill is taken at once, before the target-list and _CheckSkillAndTarget
                // checks, so it wins even with no selectable targets.
                if( _skillAndTargets[i].IsChargeSkill )
                {
                    chosen = true;
                    skillIndex = i;
                    break;
                }

                // Entries with no candidate targets are never chosen, not even as the fallback.
                if( Utility.IsNullOrEmpty( _skillAndTargets[i].SelectableTargetList ) )
                    continue;

                if( _CheckSkillAndTarget( info, current, _skillAndTargets[i] ) == false )
                    continue;

                alter_index = i;

                // Each eligible entry gets its own roll with the actor's skillChooseRate against a
                // base of 100; the first success ends the search.
                if( BattleUtility.RandomCheck( current.ai.skillRate.skillChooseRate, 100.0f ) )
                {
                    chosen = true;
                    skillIndex = i;
                    break;
                }

            }

            // When every roll failed, fall back to the eligible entry found last in the walk, or
            // -1 if none.
            if( chosen == false )
            {
                skillIndex = alter_index;
            }
        }

        /// <summary>
        /// スキルが上位スキル(Skill1, Skill2, Skill3 のことを指す)であるかをチェックする
        /// </summary>
        /// <param name="info"></param>
        /// <param name="current"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        protected virtual bool _CheckSkillAndTarget( BattleExecuteInfo info, BattleCharacterInfo current, SkillAndTargets skill )
        {
            // Base policy accepts every entry; CommonAILogic narrows this for user characters.
            return true;
        }

        /// <summary>
        /// 実行する対象を取得する
        /// </summary>
        /// <returns>実行対象</returns>
        protected virtual void _CheckTarget( BattleExecuteInfo info, BattleCharacterInfo current )
        {
            // Looks the skill up in the actor's skills list at skillIndex and picks a random
            // candidate for it; a null skill makes _RandomTarget log and return null.
            target = _RandomTarget( info, _GetSkill( current, skillIndex ) );
        }

        /// <summary>
        /// 適当なターゲットを決める
        /// </summary>
        /// <returns>適当なターゲット</returns>
        /// <param name="executeInfo">バトル実行時情報</param>
        /// <param name="skillInfo">スキル情報</param>
        protected BattleCharacterInfo _RandomTarget( BattleExecuteInfo executeInfo, BattleCharacterSkillInfo skillInfo )
        {
            // Logs an error and returns null for missing inputs or when no character can be
            // targeted.
            if( executeInfo == null || skillInfo == null )
            {
                UnityEngine.Debug.LogError( "null.." );
                return null;
            }

            List< BattleCharacterInfo > targetList = _FindTargetList( executeInfo, skillInfo );
            if( targetList.Count == 0 )
            {
                UnityEngine.Debug.LogError( "not found targets" );
                return null;
            }

            // Random.Range with int bounds excludes the maximum, so every index 0..Count-1 is
            // reachable.
            return targetList[ UnityEngine.Random.Range( 0, targetList.Count ) ];
        }

        /// <summary>
        /// 指定されたスキルが選択できる候補者リストを取得する
        /// </summary>
        /// <returns>候補者のリスト</returns>
        /// <param name="executeInfo">バトル実行情報</param>
        /// <param name="skillInfo">スキル情報</param>
        protected List< BattleCharacterInfo > _FindTargetList( BattleExecuteInfo executeInfo, BattleCharacterSkillInfo skillInfo )
        {
            // Allies come first, then enemies; sides are taken from the skill owner's playerIndex,
            // not from the actor property.
            List< BattleCharacterInfo > list = new List< BattleCharacterInfo >();
            foreach( var character in executeInfo.GetAllyCharacter( skillInfo.character.playerIndex ) )
            {
                // Each character is kept only if AttachEffectManager allows it as a target of this
                // skill.
                if( AttachEffectManager.CanSelectSkillTarget( character, skillInfo ) )
                    list.Add( character );
            }

            foreach( var character in executeInfo.GetEnemyCharacter( skillInfo.character.playerIndex ) )
            {
                if( AttachEffectManager.CanSelectSkillTarget( character, skillInfo ) )
                    list.Add( character );
            }

            return list;
        }

        /// <summary>
        /// ヘイトリストの中から、最もヘイトの高いキャラを抽出する。
        /// </summary>
        /// <returns>ヘイトが最も高いキャラ</returns>
        /// <param name="targetList">対象となるキャラリスト</param>
        /// <param name="useRandom">ヘイト計算時にランダム変動を含めるか</param>
        protected BattleCharacterInfo _GetMaxHateCharacter( GameEnum.BattleType battleType, List<BattleCharacterInfo> targetList, bool useRandom )
        {
            // Hate values keep the order of targetList; an empty targetList gives null.
            List<CharacterAndHate> list = _GetCharacterHates( battleType, targetList, useRandom );
            if( list.Count == 0 )
                return null;

            // Starting at int.MinValue makes the first hate always become the maximum. Ties are
            // collected: hates 5, 8, 8, 3 leave the second and third characters as candidates, and
            // one of them is picked at random at the end.
            int max = int.MinValue;
            List<BattleCharacterInfo> maxCharacters = new List<BattleCharacterInfo>();
            for( int i = 0; i < list.Count; i++ )
            {
                int hate = list[i].hate;
                // Lower hates are skipped; a higher one discards the earlier candidates before
                // being added.
                if( hate < max )
                    continue;

                if( hate > max )
                {
                    maxCharacters.Clear();
                    max = hate;
                }

                maxCharacters.Add( list[i].character );
            }

            if( maxCharacters.Count == 0 )
            {
                return targetList.RandomPick();
            }

            return maxCharacters.RandomPick(); // 一番ヘイトの高いキャラをさらに抽出して、その候補からランダムで決める
        }

        /// <summary>
        /// 対象となるキャラクターのヘイトを計算する
        /// </summary>
        /// <returns>The character hates.</returns>
        /// <param name="targetList">中心となるキャラクターのリスト</param>
        /// <param name="useRandom">計算時にランダムを使うか</param>
        protected List<CharacterAndHate> _GetCharacterHates( GameEnum.BattleType battleType, List<BattleCharacterInfo> targetList, bool useRandom )
        {
            List<CharacterAndHate> list = new List<CharacterAndHate>();

            for( int i = 0; i < targetList.Count; i++ )
            {
                // Hate is measured from this AI's actor toward each candidate under the given
                // battle type; RandomHate optionally varies it.
                int value = AILogicUtility.CalculateHate( battleType, actor, targetList[i] );

                value = useRandom ? AILogicUtility.RandomHate( value ) : value;

                list.Add( new CharacterAndHate( targetList[i], value ) );
            }

            return list;
        }

        #endregion

        #region 本クラスのみ内部的に使用する定義型
        /// <summary>
        /// Pairs one usable skill with the characters it may target; an entry built from a charge
        /// skill also keeps the charge data.
        /// </summary>
        public class SkillAndTargets
        {
            public SkillAndTargets( BattleCharacterSkillInfo skill )
            {
                this.Skill = skill;
                // The list always starts empty and non-null, and its setter is private, so callers
                // change only its contents.
                this.SelectableTargetList = new List<BattleCharacterInfo>();
            }

            /// <summary>
            /// Chains to the plain constructor with the inner skill (null for a null charge skill)
            /// and then records the charge info, so IsChargeSkill is true only for a non-null
            /// charge skill.
            /// </summary>
            public SkillAndTargets( BattleCharacterChargeSkillInfo skill ) : this( skill == null ? null : skill.skill )
            {
                this.ChargeSkill = skill;
            }

            public BattleCharacterSkillInfo Skill { get; private set; }

            /// <summary>
            /// 溜めスキルの情報
            /// </summary>
            public BattleCharacterChargeSkillInfo ChargeSkill { get; private set; }

            /// <summary>
            /// スキルに対して使用可能な候補
            /// </summary>
            /// <value>The selectable target list.</value>
            public List< BattleCharacterInfo > SelectableTargetList { get; private set; }

            /// <summary>
            /// The skill and targets.<br/>
            /// true のばあいチャージスキル
            /// </summary>
            public bool IsChargeSkill
            {
                get
                {
                    return ChargeSkill != null;
                }
            }
        }

        /// <summary>
        /// Plain pair of a candidate and its computed hate, consumed by _GetMaxHateCharacter.
        /// </summary>
        public class CharacterAndHate
        {
            public BattleCharacterInfo character;
            public int hate;

            public CharacterAndHate( BattleCharacterInfo character, int hate )
            {
                this.character = character;
                this.hate = hate;
            }
        }

        #endregion
    }
}
