/*
 * Keeps the base skill choice but replaces target selection: self-side skills get a random
 * candidate, others go to the highest-hate candidate unless a manually chosen character from
 * customTargetingLogic is among the candidates. It also stops user characters from spending
 * certain enemy-wide attack skills on a single ordinary enemy. _fixedInfo provides the battle type
 * used in the hate calculation.
 */
using Game.AttachEffect;

namespace Game.AI
{
    public class CommonAILogic : BattleAILogicBase
    {
        public CommonAILogic( BattleFixedInfo fixedInfo, BattleCharacterInfo actor ) : base( actor )
        {
            _fixedInfo = fixedInfo;
        }

        /// <summary>
        /// AIの結果を生成する
        /// </summary>
        /// <param name="info">必要情報</param>
        public override void GenerateAIResult( BattleExecuteInfo info )
        {
            base.GenerateAIResult( info );
        }


        #region AI計算関係の内部メソッド

        /// <summary>
        /// 実行するスキルを計算する
        /// </summary>
        /// <param name="current">Current.</param>
        protected override void _CheckSkill( BattleExecuteInfo info, BattleCharacterInfo current )
        {
            base._CheckSkill( info, current );
        }

        /// <summary>
        /// 実行する対象を取得する
        /// </summary>
        /// <param name="current">行動者</param>
        protected override void _CheckTarget( BattleExecuteInfo info, BattleCharacterInfo current )
        {
            // Cleared first so a run with no valid skill entry leaves no stale target from the
            // previous run.
            target = null;

            var skill_and_target = _GetSkillAndTargets( skillIndex );
            if( skill_and_target == null )
                return;

            // USER group targets the actor's own side; when no candidate was collected, any ally
            // is picked at random instead.
            if( skill_and_target.Skill.target == GameEnum.BattleTargetGroup.USER )
            {
                // バウンド対象がないこともあるから一応例外吐かない様に
                if( 0 < skill_and_target.SelectableTargetList.Count )
                {
                    target = skill_and_target.SelectableTargetList.RandomPick();
                }
                else
                {
                    target = info.GetAllyCharacter( current.playerIndex ).RandomPick();
                }

                return;
            }

            if( 0 < skill_and_target.SelectableTargetList.Count )
            {
                // ヘイトによってターゲットを決める
                target = _GetMaxHateCharacter( _fixedInfo.situation.battleType, skill_and_target.SelectableTargetList, true );

                // ユーザーが手動でターゲット指定したキャラが対象に入っており且つ、オート中であれば、ターゲットを上書き
                if( customTargetingLogic != null && customTargetingLogic.GetTargetingCharacter() != null )
                {
                    // Matched by index, so the manual choice replaces the hate pick only if that
                    // character is among this skill's candidates.
                    var t = skill_and_target.SelectableTargetList.Find( c => c.index == customTargetingLogic.GetTargetingCharacter().index );
                    if( t != null )
                        target = t;
                }
            }
            else
            {
                // With no candidates the target falls back to a random enemy of the actor's side.
                target = info.GetEnemyCharacter( current.playerIndex ).RandomPick();
            }
        }

        /// <summary>
        /// スキルが上位スキル(Skill1, Skill2, Skill3 のことを指す)であるかをチェックする
        /// </summary>
        /// <param name="info"></param>
        /// <param name="current"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        protected override bool _CheckSkillAndTarget( BattleExecuteInfo info, BattleCharacterInfo current, SkillAndTargets skill )
        {
            // Only user characters are restricted; others, and any run once the wave reports
            // battle end, accept every entry.
            if( current.isUser == false )
                return true;

            if( info.waveInfo.IsBattleEnd() )
                return true;

            // ターゲットが複数、もしくは、ボスが含まれる場合は普通に使用する
            if( skill.SelectableTargetList.Count > 1 || skill.SelectableTargetList.Exists( c => c.isBoss ) )
                return true;

            // 対象が敵で、全体への ATK 効果が付いているスキル以外は使用する
            if( skill.Skill.target != GameEnum.BattleTargetGroup.ENEMY || !skill.Skill.HasEffect( s => s.type == AttachEffectType.ATK && s.target == GameEnum.BattleTargetType.ALL ) )
            {
                return true;
            }

            // Example: a single non-boss enemy remains and the skill targets ENEMY with an ATK
            // effect on ALL; every earlier check fails, false is returned and _CheckSkill skips
            // this entry.
            return false;
        }
        #endregion

        /// <summary>
        /// Set once in the constructor; read only for situation.battleType.
        /// </summary>
        BattleFixedInfo _fixedInfo;
    }
}
