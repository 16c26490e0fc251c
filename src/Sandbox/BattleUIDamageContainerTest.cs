/*
 * Drives a BattleUIDamageContainer from an inspector list of test entries. Each enabled entry is
 * sorted into an attach-effect result, a heal or a damage number and registered on the container,
 * and then the whole batch plays at one position. With seq off the batch is rebuilt and replayed
 * on a timer with no end; with seq on it is registered and played once each time the component is
 * enabled. Disabling the component hides the container object.
 */
using System.Collections.Generic;
using TalsaRa;
using Game;
using UnityEngine;
using Game.AttachEffect;

namespace Sandbox
{
    public class BattleUIDamageContainerTest : MonoBehaviour
    {
        public BattleUIDamageContainer damageUi;
        public Transform damageAnchor;

        /// <summary>
        /// Default entries cover a plain attack value, a negative speed change, an ailment and a
        /// miss. The miss entry keeps the default value 12345, so unless its type matches an
        /// earlier branch it also registers 12345 damage.
        /// </summary>
        public List<TestValue> values = new List<TestValue>()
        {
            new TestValue
            {
                type = AttachEffectType.ATK,
                value = 123,
            },
            new TestValue
            {
                type = AttachEffectType.SPD_UP,
                value = -10,
            },
            new TestValue
            {
                type = AttachEffectType.SLEEP,
                value = 2,
            },
            new TestValue
            {
                isMiss = true,
            }
        };

        public bool seq;
        

        /// <summary>
        /// One row of test input; an entry with enable cleared is skipped entirely, including its
        /// miss flag.
        /// </summary>
        [System.Serializable]
        public class TestValue
        {
            public AttachEffectType type;
            public bool isCritical;
            public bool isMiss;
            public GameEnum.Compatibility compatibility;
            public GameEnum.Attribute attribute;
            public bool enable = true;
            public int value = 12345;
        }

        void OnEnable()
        {
            if (this.seq)
			{
                this._PlaySeq();
            }
			else
			{
                this._Play();
            }
        }

        void OnDisable()
        {
            this.damageUi.gameObject.SetActive(false);
        }

        /// <summary>
        /// Waits 0.1 seconds, registers every enabled entry, plays the batch and schedules itself
        /// again 2.6 seconds later. The batch therefore plays at 0.1, 2.8 and 5.5 seconds, 2.7
        /// seconds apart.
        /// </summary>
        void _Play()
        {
            DelayCaller.DelayCall(0.1f, () =>
            {
                // Falls back to this object's transform when no anchor is assigned. The position
                // is read again on every round, so moving the anchor moves later batches.
                this.damageAnchor = this.damageAnchor ?? this.transform;
                this.damageUi.basePosition = this.damageAnchor.transform.position;

                foreach (var value in this.values)
                {
                    if (!value.enable)
                    {
                        continue;
                    }

                    // The miss flag is set alongside the branch below, not instead of it, so one
                    // entry can mark a miss and also register a value.
                    if (value.isMiss)
                    {
                        this.damageUi.HasMiss = true;
                    }

                    // The first match wins. Buffs, debuffs and ailments all go through
                    // RegisterAttachResult with a rank of 0, recovery types become heals, and only
                    // a positive value reaches RegisterDamage. An entry that matches none of these
                    // and has a value of zero or less registers nothing.
                    if (AttachEffectManager.IsBuff(value.type, value.value))
                    {
                        this.damageUi.RegisterAttachResult(value.type, value.value, 0);
                    }
                    else if (AttachEffectManager.IsDebuff(value.type, value.value))
                    {
                        this.damageUi.RegisterAttachResult(value.type, value.value, 0);
                    }
                    else if (AttachEffectManager.IsAilment(value.type))
                    {
                        this.damageUi.RegisterAttachResult(value.type, value.value, 0);
                    }
                    else if (AttachEffectManager.IsHPRecoverType(value.type))
                    {
                        this.damageUi.RegisterHeal(value.value, value.isCritical);
                    }
                    else if (value.value > 0)
                    {
                        this.damageUi.RegisterDamage(value.value, value.isCritical, value.compatibility, GameEnumExtend.GetDamageColor(value.attribute));
                    }
                }

                this.damageUi.Play();

                DelayCaller.DelayCall(2.6f, this._Play);
            });
        }

        /// <summary>
        /// Does the same registration as _Play, but at once, with no delay and no rescheduling, so
        /// the batch plays once per enable.
        /// </summary>
        void _PlaySeq()
        {
            this.damageAnchor = this.damageAnchor ?? this.transform;
            this.damageUi.basePosition = this.damageAnchor.transform.position;

            int playCount = 0;

            foreach (var value in this.values)
            {
                if (!value.enable)
                {
                    continue;
                }

                if (value.isMiss)
                {
                    this.damageUi.HasMiss = true;
                }

                if (AttachEffectManager.IsBuff(value.type, value.value))
                {
                    this.damageUi.RegisterAttachResult(value.type, value.value, 0);
                }
                else if (AttachEffectManager.IsDebuff(value.type, value.value))
                {
                    this.damageUi.RegisterAttachResult(value.type, value.value, 0);
                }
                else if (AttachEffectManager.IsAilment(value.type))
                {
                    this.damageUi.RegisterAttachResult(value.type, value.value, 0);
                }
                else if (AttachEffectManager.IsHPRecoverType(value.type))
                {
                    this.damageUi.RegisterHeal(value.value, value.isCritical);
                }
                else if (value.value > 0)
                {
                    this.damageUi.RegisterDamage(value.value, value.isCritical, value.compatibility, GameEnumExtend.GetDamageColor(value.attribute));
                }

                playCount++;
            }

            this.damageUi.Play();
        }
    }
}
