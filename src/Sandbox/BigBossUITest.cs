/*
 * Builds dummy battle data once caching is ready, damages the first enemy by half its current HP,
 * piles attach effects on it and hands it to a BattleUIBigBoss for display. After startup, editing
 * bossHp in the inspector damages or revives that boss, so the HP gauge animation can be replayed
 * by hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evvivia;

namespace Sandbox
{
    public class BigBossUITest : MonoBehaviour
    {
        public Game.BattleUIBigBoss bigBoss;

        public int bossHp;

        public Game.BattleCharacterInfo boss;

        public bool manyEffect;

        Game.BattleInfo battleInfo;

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => EvviviaManager.Caching.IsReady);

            battleInfo = DummyBattleDataProvider.CreateBattleInfo();
            battleInfo.executeInfo.InitializeWave();

            // The boss is the first character returned for enemy index 0 after the first wave is
            // initialized.
            boss = battleInfo.executeInfo.GetEnemyCharacter(0)[0];
            boss.Damage(boss.currentHp / 2);
            // Copying the resulting HP into bossHp keeps the inspector field in step, so
            // OnValidate sees no gap until the field is edited.
            bossHp = boss.currentHp;

            // The long list has ten effects, with DEF_UP appearing twice; the short list has
            // seven.
            if (manyEffect)
            {
                AddAttachEffect(boss, 1, 1,
                    Game.AttachEffect.AttachEffectType.DARKNESS,
                    Game.AttachEffect.AttachEffectType.POISON,
                    Game.AttachEffect.AttachEffectType.DEF_UP,
                    Game.AttachEffect.AttachEffectType.SPD_UP,
                    Game.AttachEffect.AttachEffectType.DEF_UP,
                    Game.AttachEffect.AttachEffectType.ATK_UP,
                    Game.AttachEffect.AttachEffectType.CONFUSION,
                    Game.AttachEffect.AttachEffectType.IMPREGNABLE,
                    Game.AttachEffect.AttachEffectType.EVA_UP,
                    Game.AttachEffect.AttachEffectType.SLEEP);
            }
            else
            {
                AddAttachEffect(boss, 1, 1,
                    Game.AttachEffect.AttachEffectType.SPD_UP,
                    Game.AttachEffect.AttachEffectType.DEF_UP,
                    Game.AttachEffect.AttachEffectType.ATK_UP,
                    Game.AttachEffect.AttachEffectType.CONFUSION,
                    Game.AttachEffect.AttachEffectType.IMPREGNABLE,
                    Game.AttachEffect.AttachEffectType.EVA_UP,
                    Game.AttachEffect.AttachEffectType.SLEEP);
            }

            bigBoss.Initialize(boss, Vector2.zero);
            bigBoss.SetAlpha(1f);
            bigBoss.RefreshBuffGauge();
            

            // A short pause lets the HP gauge animate after the panel first appears.
            yield return new WaitForSeconds(0.3f);

            bigBoss.PlayUpdateHpGauge();
        }

        /// <summary>
        /// Runs only during play and only after boss exists. A dead boss is first revived with
        /// totalHealth and then damaged by the gap down to bossHp. For example, with currentHp 500
        /// and bossHp 300 it takes 200 damage; raising bossHp to 700 passes -200 instead.
        /// </summary>
        void OnValidate()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            if (this.boss == null)
            {
                return;
            }

            if (this.boss.isDie)
            {
                this.boss.Resurrection(this.boss.totalHealth);
            }

            this.boss.Damage(this.boss.currentHp - this.bossHp);

            this.bigBoss.PlayUpdateHpGauge();
        }

        /// <summary>
        /// For each type, builds the data, creates the matching effect instance and initializes it
        /// from the data, and only then attaches both to the target. Every type gets the same value
        /// and rank.
        /// </summary>
        void AddAttachEffect(Game.BattleCharacterInfo target, int value, int rank, params Game.AttachEffect.AttachEffectType[] types)
        {
            foreach (var type in types)
            {
                var data = CreateAttachEffectData(
                target: target,
                type: type,
                value: value,
                rank: rank);
                var effect = Game.AttachEffectManager.CreateAttachEffectInstance(type);
                Game.AttachEffectManager.InitializeAttachEffect(data, effect);
                target.AddAttachEffect(data, effect);
            }
        }

        Game.AttachEffectData CreateAttachEffectData(Game.BattleCharacterInfo target,
            Game.AttachEffect.AttachEffectType type, int value, int rank)
        {
            // Builds a fixed-value effect lasting 7 turns, applied with probability 100 by
            // character index 0 to one enemy target. Both use counts are set to -1.
            var data = new Game.AttachEffectData();
            data.type = type;
            data.rank = rank;
            data.runCharacterIndex = 0;
            data.targetCharacterIndex = target.index;
            data.value = value;
            data.valueType = GameEnum.SkillEffectValueType.FIXED_VALUE;
            data.probability = 100;
            data.turn = 7;
            data.remainTurn = 7;
            data.useCount = -1;
            data.remainUseCount = -1;
            data.isMainGroup = true;
            data.targetType = GameEnum.BattleTargetType.ONE;
            data.groupType = GameEnum.BattleTargetGroup.ENEMY;

            return data;
        }
    }
}
