/*
 * Holds the serializable battle state of one character and the data classes it is built from:
 * model parts, parameters, specialities, AI, charge skills and skill effects. Most nested objects
 * are created empty by constructors so they are never null after construction, while
 * mainParameter, subParameters, rewards and the skill lists stay null until assigned. Tamper
 * checks run through SG2 checksum objects: the character feeds currentHp and attackGauge, and each
 * parameter block feeds its own stats. BuildCheckSumManager gathers these into one manager, which
 * CheckSum and UpdateCheckSum then act through as a single unit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class BattleCharacterData : SG2.IChecksumable
    {
        public int index;

        public int positionIndex;

        public BattleCharacterModelPartsData modelPartsData;

        public BattleCharacterModelPartsData specialModelPartsData;

        public string resourceIcon;

        public string characterSetId;

        public string characterFaceId;

        public string motionSetId;

        public string name;

        public int height;

        public int rarity;

        public GameEnum.CardType cardType;

        public int level;

        public GameEnum.WeaponType weaponType;

        /// <summary>
        /// Reads through mainParameter, so it throws a NullReferenceException until mainParameter
        /// has been assigned.
        /// </summary>
        public GameEnum.Attribute mainAttribute
        {
            get
            {
                return mainParameter.attribute;
            }
        }

        public BattleCharacterParameterData mainParameter;

        public List<BattleCharacterParameterData> subParameters;

        public List<BattleCharacterInherenceData> inherences;

        public BattleCharacterSpecialityData speciality;

        public BattleCharacterAIData ai;

        public List<BattleCharacterWeaponCoefficientData> weaponCoefficients;

        public List<BattleCharacterVoiceListData> voices;

        public bool isBoss;

        public BattleCharacterBigBossReferenceData bigBossReference;

        public BattleCharacterBigBossChildReferenceData bigBossChildReference;

        public int attackGauge;

        public int currentHp;

        public List<BattleRewardData> rewards;

        public List<BattleCharacterSkillData> skills;

        public List<BattleCharacterSkillData> passiveSkills;

        public List<BattleCharacterSkillData> leaderSkills;

        public BattleCharacterChargeSkillHolderData chargeSkillHolder;

        public List<AttachEffectData> attachEffects;

        /// <summary>
        /// Covers only the character's own fields (currentHp and attackGauge, through
        /// OnChecksumUpdate), not its parameter blocks.
        /// </summary>
        readonly SG2.Checksumable _checksumable;
        /// <summary>
        /// Created inline so it exists whichever constructor runs, but it holds nothing until
        /// BuildCheckSumManager fills it.
        /// </summary>
        readonly SG2.ChecksumableManager _checksumableManager = new SG2.ChecksumableManager();

        /// <summary>
        /// Main health plus the health of every sub parameter; for example, main 1000 with subs 200
        /// and 300 gives 1500. A null subParameters counts as no subs, but mainParameter must be
        /// set.
        /// </summary>
        public int totalHealth
        {
            get
            {
                var health = mainParameter.health;
                if (subParameters != null) {
                    for (int i = 0; i < subParameters.Count; ++i) {
                        if (subParameters != null)
                            health += subParameters[i].health;
                    }
                }
                return health;
            }
        }

        /// <summary>
        /// Creates every nested object the class depends on, so model parts, speciality, AI, charge
        /// skills and big boss references are never null after construction.
        /// </summary>
        public BattleCharacterData()
        {
            modelPartsData = new BattleCharacterModelPartsData();
            specialModelPartsData = new BattleCharacterModelPartsData();

            speciality = new BattleCharacterSpecialityData();
            inherences = new List<BattleCharacterInherenceData>();
            ai = new BattleCharacterAIData();

            voices = new List<BattleCharacterVoiceListData>();

            chargeSkillHolder = new BattleCharacterChargeSkillHolderData();

            bigBossReference = new BattleCharacterBigBossReferenceData();
            bigBossChildReference = new BattleCharacterBigBossChildReferenceData();

            _checksumable = new SG2.Checksumable(OnChecksumUpdate, GetType().Name);
        }

        /// <summary>
        /// Assigns the same nested instances as the source rather than new ones, so changes made
        /// through either object show in both. Stats, index, mainParameter, subParameters and the
        /// skill lists are not taken and stay at their defaults; only the checksum object is new.
        /// </summary>
        public BattleCharacterData(BattleCharacterData data)
        {
            modelPartsData = data.modelPartsData;
            specialModelPartsData = data.specialModelPartsData;

            speciality = data.speciality;
            inherences = data.inherences;
            ai = data.ai;

            voices = data.voices;

            chargeSkillHolder = data.chargeSkillHolder;

            bigBossReference = data.bigBossReference;
            bigBossChildReference = data.bigBossChildReference;

            _checksumable = new SG2.Checksumable(OnChecksumUpdate, GetType().Name);
        }

        /// <summary>
        /// Run once the parameters are in place: HP starts at the summed totalHealth and the gauge
        /// at 0. The checksum is then refreshed so later CheckSum calls accept these starting
        /// values.
        /// </summary>
        public void Setup(int index)
        {
            this.index = index;
            attackGauge = 0;
            currentHp = totalHealth;
            UpdateCheckSum();
        }

        /// <summary>
        /// Empties the list in place rather than replacing it, so other holders of the same list
        /// see it empty; a null list is left as it is.
        /// </summary>
        public void DropReward()
        {
            if (rewards != null) {
                rewards.Clear();
            }
        }

        /// <summary>
        /// Clears the manager first, so calling it again after subParameters changes rebuilds the
        /// set rather than adding duplicates. CheckSum and UpdateCheckSum reach the parameter
        /// blocks only through this manager, so call this before relying on them.
        /// </summary>
        public void BuildCheckSumManager()
        {
            _checksumableManager.Clear();
            _checksumableManager.Add(_checksumable);
            _checksumableManager.Add(mainParameter);
            if (subParameters != null) {
                foreach (var param in subParameters) {
                    _checksumableManager.Add(param);
                }
            }
        }

        public bool CheckSum()
        {
            return _checksumableManager.CheckSum();
        }

        public void UpdateCheckSum()
        {
            _checksumableManager.UpdateCheckSum();
        }

        /// <summary>
        /// Callback passed to this object's Checksumable; it feeds the changing battle state,
        /// currentHp then attackGauge, and leaves the static fields out.
        /// </summary>
        protected void OnChecksumUpdate(SG2.Checksumable checksumbale)
        {
            checksumbale.Check(currentHp);
            checksumbale.Check(attackGauge);
        }
    }

    [System.Serializable]
    public class BattleCharacterBigBossReferenceData
    {
        /// <summary>
        /// All three indices start at -1 rather than 0.
        /// </summary>
        public int bigBossIndex = -1;
        public int bigBossModeIndex = -1;
        public int bigBossModeCount = -1;
    }

    [System.Serializable]
    public class BattleCharacterBigBossChildReferenceData
    {
        /// <summary>
        /// Like the parent reference, these start at -1 rather than 0.
        /// </summary>
        public int bigBossChildIndex = -1;
        public int bigBossTargetPhaseIndex = -1;
        public int bigBossTargetPhaseCount = -1;
    }


    [System.Serializable]
    public class BattleCharacterModelPartsData
    {
        public int modelIndex = -1;

        public List<string> resourceIds;

        public bool hideEar;

        public bool hideTail;

        public GameEnum.EnemyShader shaderType;

        public BattleCharacterModelPositionData offset;

        /// <summary>
        /// Sets up an empty resource list and a zero offset so neither is null, with the shader
        /// defaulting to NONE.
        /// </summary>
        public BattleCharacterModelPartsData()
        {
            resourceIds = new List<string>();
            shaderType = GameEnum.EnemyShader.NONE;
            offset = new BattleCharacterModelPositionData();
        }

        /// <summary>
        /// Chains to the parameterless constructor for the list, shader and offset, then sets only
        /// the model index.
        /// </summary>
        public BattleCharacterModelPartsData(int index) : this()
        {
            modelIndex = index;
        }
    }

    [System.Serializable]
    public class BattleCharacterModelPositionData
    {
        public float positionX;

        public float positionY;

        public float positionZ;
    }

    [System.Serializable]
    public class BattleCharacterInherenceData
    {
        public string name;

        public Game.AttachEffect.AttachEffectType type;

        public int value;

        public int probability;
    }

    /// <summary>
    /// Stat block for a character; mainParameter and each entry of subParameters are instances, and
    /// each carries its own checksum.
    /// </summary>
    [System.Serializable]
    public class BattleCharacterParameterData : SG2.IChecksumable,
        IParameterizedClonable<BattleCharacterParameterData>
    {
        readonly SG2.Checksumable _checksumable;

        public GameEnum.Attribute attribute;

        public GameEnum.WeaponType weapon;

        public int health;

        public int attack;

        public int defense;

        public int speed;

        public int dexterity;

        public int evasion;

        public float criticalProbability;

        public BattleCharacterParameterData()
        {
            _checksumable = new SG2.Checksumable(OnChecksumUpdate, GetType().Name);
        }

        /// <summary>
        /// The copy gets its own checksum object through the constructor and is refreshed right
        /// away, so the new instance passes CheckSum for the copied values.
        /// </summary>
        public BattleCharacterParameterData Clone()
        {
            var param = new BattleCharacterParameterData()
            {
                attribute = attribute,
                weapon = weapon,
                health = health,
                attack = attack,
                defense = defense,
                speed = speed,
                dexterity = dexterity,
                evasion = evasion,
                criticalProbability = criticalProbability,
            };
            param.UpdateCheckSum();
            return param;
        }

        public bool CheckSum()
        {
            return _checksumable.CheckSum();
        }

        public void UpdateCheckSum()
        {
            _checksumable.UpdateCheckSum();
        }

        /// <summary>
        /// Covers the seven numeric stats; attribute and weapon are not fed in, so changing them
        /// alone leaves the checksum unchanged.
        /// </summary>
        protected void OnChecksumUpdate(SG2.Checksumable checksumable)
        {
            checksumable.Check(health);
            checksumable.Check(attack);
            checksumable.Check(defense);
            checksumable.Check(speed);
            checksumable.Check(dexterity);
            checksumable.Check(evasion);
            checksumable.Check(criticalProbability);
        }
    }

    [System.Serializable]
    public class BattleCharacterChargeSkillHolderData
    {
        public List<BattleCharacterChargeSkillData> chargeSkills;

        /// <summary>
        /// Starts at 0, meaning the first entry of chargeSkills.
        /// </summary>
        public int currentIndex;

        public BattleCharacterChargeSkillHolderData()
        {
            chargeSkills = new List<BattleCharacterChargeSkillData>();
            currentIndex = 0;
        }
    }

    [System.Serializable]
    public class BattleCharacterChargeSkillData
    {
        public BattleCharacterSkillData skillData;

        public int chargeLimit;

        public int useLimit;

        public bool isDisplay;

        public int initialIndex;

        public int usedCount;

        public int chargeCount;

        /// <summary>
        /// A zero or negative useLimit means unlimited uses.
        /// </summary>
        public bool hasUseLimit
        {
            get
            {
                return useLimit > 0;
            }
        }

        /// <summary>
        /// Only limited skills can expire; for example, useLimit 3 with usedCount 3 is expired,
        /// while useLimit 0 never is, whatever usedCount is.
        /// </summary>
        public bool isExpired
        {
            get
            {
                if (!hasUseLimit)
                    return false;
                return usedCount >= useLimit;
            }
        }
    }

    [System.Serializable]
    public class BattleCharacterSkillEffectData : IParameterizedClonable<BattleCharacterSkillEffectData>
    {
        public string type;

        public int rank;

        public GameEnum.BattleTargetType target;

        public bool isMainGroup;

        public int value;

        public int value2;

        public GameEnum.SkillEffectValueType valueType;

        public int valueCap;

        public GameEnum.SkillEffectValueCapType valueCapType;

        public int probability;

        public int turn;

        public int useCount;

        public int registerLimit;

        public GameEnum.SkillTargetSkillEffectType targetSkillEffectCondition;

        /// <summary>
        /// MemberwiseClone gives a shallow copy, which is enough here because every field is a
        /// value type or an immutable string, so the copy shares no mutable state with the source.
        /// </summary>
        public BattleCharacterSkillEffectData Clone()
        {
            var dest = (BattleCharacterSkillEffectData)base.MemberwiseClone();
            return dest;
        }
    }

    [System.Serializable]
    public class BattleCharacterSpecialityData
    {
        public int antiStrongProbability;

        public int antiWeakeningProbability;

        public int antiStateProbability;

        public int antiStopProbability;

        public int antiPoisonProbability;

        public int antiDarknessProbability;

        public int antiConfusionProbability;

        public int antiSleepProbability;

        public int redMoonDefense;

        public int blueMoonDefense;

        public int greenMoonDefense;

        public int fullMoonDefense;

        public int newMoonDefense;
    }

    [System.Serializable]
    public class BattleCharacterAIData
    {
        public BattleCharacterAIHateData hateRate;

        public BattleCharacterAISkillData skillRate;

        /// <summary>
        /// Creates both rate objects so hateRate and skillRate are never null after construction.
        /// </summary>
        public BattleCharacterAIData()
        {
            hateRate = new BattleCharacterAIHateData();
            skillRate = new BattleCharacterAISkillData();
        }
    }
}
