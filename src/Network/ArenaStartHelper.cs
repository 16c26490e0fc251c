/*
 * Converts an arena start response into battle-ready data. CreateWaveData builds the enemy wave
 * from the rival cards and the ally placement list, and CreateCharacterData builds one of the
 * player's own deck characters. Both character builders follow the same sequence: look up the card
 * and character masters, get base data from QuestStartHelper, then fill skills, main and sub
 * parameters, inherences and voices, and call BuildCheckSumManager last. CreateBackgroundData maps
 * the stage model, falling back to a default stage and to the static transform where motion values
 * are absent or zero.
 */
using Game;
using Dalnomex.Api;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    public static class ArenaStartHelper
    {
        public static BattleWaveData CreateWaveData(ArenaStartResponseDto dto)
        {
            ArenaStartRivalCardsResponseData[] dtoArr = dto.rival_cards;
            BattleWaveData res = new BattleWaveData();
            // A null rival list yields a wave with no enemies, but the ally coordinates are still
            // set.
            if (dtoArr != null)
            {
                for (int index = 0; index < dtoArr.Length; ++index)
                {
                    // The array position is passed as the index, and it becomes both the enemy's
                    // position slot and the basis of its character index.
                    res.enemies.Add(CreateEnemyData(dtoArr[index], index));
                }
            }
            res.allyCoordinate = CreateBattleWaveAllyCoordinate(dto.character_position_list);
            return res;
        }

        public static BattleWaveEnemyData CreateEnemyData(ArenaStartRivalCardsResponseData data, int index)
        {
            BattleWaveEnemyData res = new BattleWaveEnemyData();
            res.enemyId = data.main.user_card_id;
            res.character = CreateBattleEnemyData(data, index);
            // characterBase is derived from the finished character, so it must come after
            // CreateBattleEnemyData.
            res.characterBase = BattleCharacterBaseData.CreateFromCharacterData(res.character);
            res.isBoss = false;
            // Arena enemies are never bosses and give no rewards, so an empty list with zero
            // capacity is used.
            res.rewards = new List<BattleRewardData>(0);
            return res;
        }

        public static BattleCharacterData CreateBattleEnemyData(ArenaStartRivalCardsResponseData data, int index)
        {
            CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(data.main.card_id);
            CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(cardInfo.characterId);
            // Rivals are numbered from 10. For example, rival 0 gets index 10 and rival 2 gets 12,
            // while CreateCharacterData uses the deck index unchanged.
            int charIndex = index + 10;
            // No dresses are passed for rivals, unlike the player's own characters.
            var res = QuestStartHelper.CreateBattleCharacterDataBase(charIndex, cardInfo, characterInfo, null);
            // Model parts are built only when the rival card lists resource ids; otherwise the
            // base data's model is kept.
            if (!Utility.IsNullOrEmpty(data.main.resource_ids))
            {
                res.modelPartsData = QuestStartHelper.CreateModelPartsData(charIndex, data.main.resource_ids, characterInfo.characterId, data.main.card_id, cardInfo.rarity);
            }
            res.index = charIndex;
            // positionIndex keeps the raw rival slot, while index carries the +10 offset.
            res.positionIndex = index;
            res.skills = CreateActiveSkillData(data.main);
            res.leaderSkills = QuestStartHelper.CreateLeaderSkillData(cardInfo);
            // Passive skills are left empty for arena characters.
            res.passiveSkills = new List<BattleCharacterSkillData>();
            res.level = data.main.level;
            res.mainParameter = CreateCharacterParameter(data.main);
            res.subParameters = new List<BattleCharacterParameterData>();
            // Inherences are taken from the card master for the card's current phase.
            res.inherences = QuestStartHelper.CreateInherence(cardInfo.GetInherences(data.main.phase));
            foreach (ArenaStartRivalCardsSubResponseData subData in data.sub)
            {
                res.subParameters.Add(CreateCharacterParameter(subData));
            }
            res.voices = new List<BattleCharacterVoiceListData>();
            // A missing voice list leaves voices empty. A scene whose own voice list is null is
            // still added, with no entries.
            if (data.main.voice != null)
            {
                foreach (ArenaStartRivalCardsMainVoiceResponseData voiceData in data.main.voice)
                {
                    BattleCharacterVoiceListData ret = new BattleCharacterVoiceListData();
                    ret.scene = voiceData.scene;
                    ret.voices = new List<BattleCharacterVoiceData>();
                    if (voiceData.voices != null)
                    {
                        foreach (ArenaStartRivalCardsMainVoiceVoicesResponseData voices in voiceData.voices)
                        {
                            BattleCharacterVoiceData setVoices = new BattleCharacterVoiceData();
                            setVoices.type = voices.type;
                            setVoices.assetName = voices.voice_id;
                            ret.voices.Add(setVoices);
                        }
                    }
                    res.voices.Add(ret);
                }
            }
            // BuildCheckSumManager is the final step, once every skill, parameter and voice has
            // been assigned.
            res.BuildCheckSumManager();
            return res;
        }

        public static BattleCharacterData CreateCharacterData(ArenaStartDeckCardsResponseData data, int index)
        {
            CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(data.main.card_id);
            CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(cardInfo.characterId);
            // Dresses come from the user's own copy of the character; if the user has none, null
            // is passed.
            UserCharacterInfo userChari = DalnomexDataManager.GetUser().GetUserCharacter(characterInfo.characterId);
            System.Collections.Generic.SortedDictionary<GameEnum.DressType, string> dresses = userChari == null ? null : userChari.dresses;
            var res = QuestStartHelper.CreateBattleCharacterDataBase(index, cardInfo, characterInfo, dresses);

            // Deck characters use the raw index for both index and positionIndex, with no offset.
            res.index = index;
            res.positionIndex = index;
            res.skills = CreateActiveSkillData(data.main);
            res.leaderSkills = QuestStartHelper.CreateLeaderSkillData(cardInfo);
            res.passiveSkills = new List<BattleCharacterSkillData>();
            res.level = data.main.level;
            res.mainParameter = CreateCharacterParameter(data.main);
            res.subParameters = new List<BattleCharacterParameterData>();
            res.inherences = QuestStartHelper.CreateInherence(cardInfo.GetInherences(data.main.phase));
            foreach (ArenaStartDeckCardsSubResponseData subData in data.sub)
            {
                res.subParameters.Add(CreateCharacterParameter(subData));
            }
            res.voices = new List<BattleCharacterVoiceListData>();
            if (data.main.voice != null)
            {
                foreach (ArenaStartDeckCardsMainVoiceResponseData voiceData in data.main.voice)
                {
                    BattleCharacterVoiceListData ret = new BattleCharacterVoiceListData();
                    ret.scene = voiceData.scene;
                    ret.voices = new List<BattleCharacterVoiceData>();
                    if (voiceData.voices != null)
                    {
                        foreach (ArenaStartDeckCardsMainVoiceVoicesResponseData voices in voiceData.voices)
                        {
                            BattleCharacterVoiceData setVoices = new BattleCharacterVoiceData();
                            setVoices.type = voices.type;
                            setVoices.assetName = voices.voice_id;
                            ret.voices.Add(setVoices);
                        }
                    }
                    res.voices.Add(ret);
                }
            }
            res.BuildCheckSumManager();
            return res;
        }

        /// <summary>
        /// Both overloads pass the card id and its three skill levels to QuestStartHelper,
        /// differing only in the response type they read.
        /// </summary>
        static List<BattleCharacterSkillData> CreateActiveSkillData(ArenaStartDeckCardsMainResponseData data)
        {
            return QuestStartHelper.CreateActiveSkillData(data.card_id,
                data.skill_levels.skill1,
                data.skill_levels.skill2,
                data.skill_levels.skill3);
        }

        static List<BattleCharacterSkillData> CreateActiveSkillData(ArenaStartRivalCardsMainResponseData data)
        {
            return QuestStartHelper.CreateActiveSkillData(data.card_id,
                data.skill_levels.skill1,
                data.skill_levels.skill2,
                data.skill_levels.skill3);
        }

        /// <summary>
        /// Each stat of a main card is the sum of its base parameter and its ability parameter. The
        /// attribute comes from the card master.
        /// </summary>
        static BattleCharacterParameterData CreateCharacterParameter(ArenaStartDeckCardsMainResponseData data)
        {
            ArenaStartDeckCardsMainParameterResponseData paramData = data.parameter;
            ArenaStartDeckCardsMainAbilityParameterResponseData abilityParamData = data.ability_parameter;
            GameEnum.Attribute attr = DalnomexDataManager.GetMaster().GetCardInfo(data.card_id).attribute;
            return CreateCharacterParameter(
                paramData.attack + abilityParamData.attack,
                paramData.defense + abilityParamData.defense,
                paramData.accuracy + abilityParamData.accuracy,
                paramData.agility + abilityParamData.agility,
                paramData.health + abilityParamData.health,
                paramData.speed + abilityParamData.speed,
                paramData.critical_rate + abilityParamData.critical_rate / 10f,
                attr);
        }

        /// <summary>
        /// Sub cards have no ability parameter, so their stats, including critical rate, are passed
        /// through unchanged.
        /// </summary>
        static BattleCharacterParameterData CreateCharacterParameter(ArenaStartDeckCardsSubResponseData data)
        {
            ArenaStartDeckCardsSubParameterResponseData paramData = data.parameter;
            GameEnum.Attribute attr = DalnomexDataManager.GetMaster().GetCardInfo(data.card_id).attribute;
            return CreateCharacterParameter(
                paramData.attack,
                paramData.defense,
                paramData.accuracy,
                paramData.agility,
                paramData.health,
                paramData.speed,
                paramData.critical_rate,
                attr);
        }

        /// <summary>
        /// Same summing as the deck main overload, including dividing only the ability critical
        /// rate by 10.
        /// </summary>
        static BattleCharacterParameterData CreateCharacterParameter(ArenaStartRivalCardsMainResponseData data)
        {
            ArenaStartRivalCardsMainParameterResponseData paramData = data.parameter;
            ArenaStartRivalCardsMainAbilityParameterResponseData abilityParamData = data.ability_parameter;
            GameEnum.Attribute attr = DalnomexDataManager.GetMaster().GetCardInfo(data.card_id).attribute;
            return CreateCharacterParameter(
                paramData.attack + abilityParamData.attack,
                paramData.defense + abilityParamData.defense,
                paramData.accuracy + abilityParamData.accuracy,
                paramData.agility + abilityParamData.agility,
                paramData.health + abilityParamData.health,
                paramData.speed + abilityParamData.speed,
                paramData.critical_rate + abilityParamData.critical_rate / 10f,
                attr);
        }
        /// <summary>
        /// Same pass-through as the deck sub overload, for rival subs.
        /// </summary>
        static BattleCharacterParameterData CreateCharacterParameter(ArenaStartRivalCardsSubResponseData data)
        {
            ArenaStartRivalCardsSubParameterResponseData paramData = data.parameter;
            GameEnum.Attribute attr = DalnomexDataManager.GetMaster().GetCardInfo(data.card_id).attribute;
            return CreateCharacterParameter(
                paramData.attack,
                paramData.defense,
                paramData.accuracy,
                paramData.agility,
                paramData.health,
                paramData.speed,
                paramData.critical_rate,
                attr);
        }
        /// <summary>
        /// Renames fields on the way in: accuracy becomes dexterity and agility becomes evasion.
        /// </summary>
        static BattleCharacterParameterData CreateCharacterParameter(int attack, int defense, int accuracy, int agility, int health, int speed, float criticalProbability, GameEnum.Attribute attr)
        {
            BattleCharacterParameterData res = new BattleCharacterParameterData();
            res.attribute = attr;
            res.attack = attack;
            res.defense = defense;
            res.dexterity = accuracy;
            res.evasion = agility;
            res.health = health;
            res.speed = speed;
            res.criticalProbability = criticalProbability;
            return res;
        }

        public static Game.BattleBackgroundData CreateBackgroundData(Dalnomex.Api.ArenaStartStageModelResponseData data)
        {
            var res = new Game.BattleBackgroundData();
            // The default stage is set first, so a null model or an empty resource_id still yields
            // a usable background.
            res.backgroundResourceId = DalnomexResourceDefine.Stage.YAJUHANSHO;
            if (data == null)
            {
                // With no model data, the angle, position and motion fields all keep their default
                // values.
                return res;
            }
            if (data.angle != null)
            {
                res.angleX = data.angle.x;
                res.angleY = data.angle.y;
                res.angleZ = data.angle.z;
            }
            if (data.position != null)
            {
                res.centerPositionX = data.position.x;
                res.centerPositionY = data.position.y;
                res.centerPositionZ = data.position.z;
            }
            // This flag is true when a nonzero animation angle is present.
            // Otherwise the motion angle falls back to the static angle, so an absent or all-zero
            // value means "no separate motion".
            bool enableMotionAngle = data.animation_angle != null && !QuestStartHelper.IsZero(data.animation_angle.x, data.animation_angle.y, data.animation_angle.z);
            // For example, an animation angle of (0, 0, 0) makes the motion angle equal the static
            // angle read above.
            res.motionAngleX = !enableMotionAngle ? res.angleX : data.animation_angle.x;
            res.motionAngleY = !enableMotionAngle ? res.angleY : data.animation_angle.y;
            res.motionAngleZ = !enableMotionAngle ? res.angleZ : data.animation_angle.z;
            // The motion position follows the same rule as the motion angle, falling back to the
            // center position.
            bool enableMotionPosition = data.animation_position != null && !QuestStartHelper.IsZero(data.animation_position.x, data.animation_position.y, data.animation_position.z);
            res.motionPositionX = !enableMotionPosition ? res.centerPositionX : data.animation_position.x;
            res.motionPositionY = !enableMotionPosition ? res.centerPositionY : data.animation_position.y;
            res.motionPositionZ = !enableMotionPosition ? res.centerPositionZ : data.animation_position.z;
            if (!string.IsNullOrEmpty(data.resource_id))
            {
                res.backgroundResourceId = data.resource_id;
            }
            return res;
        }

        /// <summary>
        /// Returns null for a null or empty list, so callers get no placement data rather than
        /// empty arrays.
        /// </summary>
        static BattleWaveAllyCoordinate CreateBattleWaveAllyCoordinate(ArenaStartCharacterPositionListResponseData[] list)
        {
            if (list == null || list.Length == 0)
            {
                return null;
            }
            BattleWaveAllyCoordinate res = new BattleWaveAllyCoordinate();
            // The arrays match the list length, so slot i always maps to list entry i.
            res.positions = new Vector3[list.Length];
            res.rotations = new Quaternion[list.Length];
            for (int i = 0; i < list.Length; ++i)
            {
                ArenaStartCharacterPositionListResponseData data = list[i];
                // A missing position leaves Vector3.zero at that slot.
                if (data.position != null)
                {
                    res.positions[i] = new Vector3(data.position.x, data.position.y, data.position.z);
                }
                // A missing angle leaves the default Quaternion, which is all zeros, not identity.
                // Present angles are Euler angles in degrees.
                if (data.angle != null)
                {
                    res.rotations[i] = Quaternion.Euler(data.angle.x, data.angle.y, data.angle.z);
                }
            }
            return res;
        }
    }
}
