/*
 * Wraps battle data records in runtime views for character voices, skills, skill effects and the
 * running battle. Voice entries are grouped by scene and then by voice type. A draw first picks a
 * type by weight and then a random clip of that type. Skill views read through to their data, work
 * out whether they may target alive or dead characters, and run the cooldown by writing the
 * remaining count back into the data. BattleExecuteInfo holds the per-battle state: InitializeWave
 * must run before any character list exists, and each call restores a saved wave, starts the first
 * one or moves on to the next, then rebuilds characters, big bosses and their children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Game.AttachEffect;
using GameEnum;

namespace Game
{
    /// <summary>
    /// Maps each BattleVoiceScene to a single group that holds every voice listed for that scene.
    /// </summary>
    public class BattleCharacterVoiceListInfo
    {
        /// <summary>
        /// Only the constructor fills this. A scene listed with no voices still gets a group, which
        /// stays empty.
        /// </summary>
        private Dictionary<BattleVoiceScene, BattleCharacterVoiceGroupInfo> _voices; // <シーン, 周りの」リスト>

        public BattleCharacterVoiceListInfo(List<BattleCharacterVoiceListData> data)
        {
            _voices = new Dictionary<BattleVoiceScene, BattleCharacterVoiceGroupInfo>();
            // Entries that share a scene are merged into the same group, so a scene may appear in
            // several data entries.
            foreach (var voiceData in data) {
                BattleCharacterVoiceGroupInfo group;
                if (!_voices.TryGetValue(voiceData.scene, out group)) {
                    group = new BattleCharacterVoiceGroupInfo();
                    _voices.Add(voiceData.scene, group);
                }

                // A null voice list still leaves the scene's group registered, with length 0.
                if (voiceData.voices != null) {
                    foreach (var voice in voiceData.voices) {
                        group.Add(voice);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the scene is missing or its group has no weight. Otherwise
        /// it returns one weighted random pick. A length above 0 means at least one type is
        /// present, so DrawVoice has something to choose from.
        /// </summary>
        public string GetVoice(BattleVoiceScene scene)
        {
            BattleCharacterVoiceGroupInfo info;
            if (_voices.TryGetValue(scene, out info) && info.length > 0) {
                return info.DrawVoice();
            }
            else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a read-only view of every asset name for the scene in the order added, or a new
        /// empty read-only list when the scene is absent.
        /// </summary>
        public ReadOnlyCollection<string> GetVoiceGroup(BattleVoiceScene scene)
        {
            BattleCharacterVoiceGroupInfo info;
            if (_voices.TryGetValue(scene, out info) && info != null) {
                return info.allVoices;
            }
            else {
                return new List<string>(0).AsReadOnly();
            }
        }
    }

    /// <summary>
    /// Holds one scene's voices split by type. A type's TYPE_TABLE weight counts once for each
    /// distinct type present, not once per clip. A group with SPECIAL and OTHER voices has length
    /// 7, so SPECIAL is picked 5 times in 7 however many clips each type holds.
    /// </summary>
    public class BattleCharacterVoiceGroupInfo
    {
        // <種類, 出る確率>
        private static readonly Dictionary<BattleVoiceType, int> TYPE_TABLE = new Dictionary<BattleVoiceType, int>() {
			{ BattleVoiceType.CRITICAL, 1 },
			{ BattleVoiceType.SPECIAL, 5 },
			{ BattleVoiceType.INTIMACY, 3 },
			{ BattleVoiceType.OTHER, 2 },
		};

        /// <summary>
        /// Every asset name in the order added, duplicates kept. It backs allVoices.
        /// </summary>
        private List<string> _allVoices = new List<string>();

        public BattleCharacterVoiceGroupInfo()
        {
            length = 0;
            voices = new Dictionary<BattleVoiceType, List<string>>();
        }

        /// <summary>
        /// Sum of the TYPE_TABLE weights of the types present. It is the top of the range DrawVoice
        /// draws from.
        /// </summary>
        public int length { get; private set; } // 周りの集合の長さ
        private Dictionary<BattleVoiceType, List<string>> voices { get; set; }
        /// <summary>
        /// AsReadOnly wraps the live list, so a view handed out earlier also shows voices added
        /// later.
        /// </summary>
        public ReadOnlyCollection<string> allVoices { get { return _allVoices.AsReadOnly(); } }

        /// <summary>
        /// The first voice of a type creates that type's list and adds the type's weight once. A
        /// type missing from TYPE_TABLE makes the indexer throw KeyNotFoundException after its list
        /// has already been stored.
        /// </summary>
        public void Add(BattleCharacterVoiceData voice)
        {
            List<string> list;
            if (!voices.TryGetValue(voice.type, out list)) {
                list = new List<string>();
                voices.Add(voice.type, list);
                length += TYPE_TABLE[voice.type];
            }

            list.Add(voice.assetName);
            _allVoices.Add(voice.assetName);
        }

        public string DrawVoice()
        {
            // Unity's integer Range excludes its upper bound, so r falls in 1..length.
            int r = UnityEngine.Random.Range(1, length + 1);
            BattleVoiceType type = BattleVoiceType.OTHER;
            int range = 0;
            bool isFound = false;
            // Walks the types in the dictionary's enumeration order and adds up their weights. The
            // last type entered before the running total reaches r wins. Example with SPECIAL then
            // OTHER (length 7): r = 3 enters SPECIAL (range 5) and stops at the next check because
            // 3 <= 5. r = 6 passes 5, enters OTHER (range 7), and the loop ends on OTHER.
            foreach (var pair in voices) {
                if (r <= range)
                    break;

                type = pair.Key;
                isFound = true;
                range += TYPE_TABLE[pair.Key];
            }

            // isFound stays false only when no type has been added yet. In that case the result is
            // an empty string.
            if (isFound) {
                var voice = voices[type];
                // Every list in voices has at least one entry, because lists are created only
                // inside Add. So the index range 0..Count-1 is never empty.
                return voice[UnityEngine.Random.Range(0, voice.Count)];
            }
            else {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Runtime view over one skill's data and its owning character. Most properties read straight
    /// through to the data, and the cooldown methods write into that same data object.
    /// </summary>
    public class BattleCharacterSkillInfo
    {
        private BattleCharacterSkillData _data;
        /// <summary>
        /// Built once in the constructor. It is empty when the data has no effect list.
        /// </summary>
        private ReadOnlyCollection<BattleCharacterSkillEffectInfo> _effects;

        public BattleCharacterSkillInfo(BattleCharacterSkillData data, BattleCharacterInfo character)
        {
            _data = data;
            List<BattleCharacterSkillEffectInfo> skillEffects = new List<BattleCharacterSkillEffectInfo>();

            if (_data.effects != null) {
                for (int i = 0; i < _data.effects.Count; ++i) {
                    skillEffects.Add(new BattleCharacterSkillEffectInfo(_data.effects[i]));
                }

                // allowAliveTarget is true when at least one effect is not a dead-target effect,
                // and allowDeadTarget (below) is true when at least one is. A mixed skill sets
                // both flags.
                allowAliveTarget = false;
                for (int i = 0; i < skillEffects.Count; ++i) {
                    if (!Game.AttachEffect.EffectTypeManager.IsDeadTargetEffect(skillEffects[i].type)) {
                        allowAliveTarget = true;
                        break;
                    }
                }

                allowDeadTarget = false;
                for (int i = 0; i < skillEffects.Count; ++i) {
                    if (Game.AttachEffect.EffectTypeManager.IsDeadTargetEffect(skillEffects[i].type)) {
                        allowDeadTarget = true;
                        break;
                    }
                }
            }
            else {
                // With a null effect list both flags keep their default of false and effects is
                // empty.
                Debug.LogWarning("Effect not found.");
            }
            this.character = character;
            _effects = skillEffects.AsReadOnly();
        }

        public BattleCharacterInfo character { get; private set; }
        public string skillId { get { return _data.skillId; } }
        public string name { get { return _data.name; } }
        public string description { get { return _data.description; } }
        public int level { get { return _data.level; } }
        public BattleSkillType type { get { return _data.type; } }
        public bool isActiveSkill { get { return type == BattleSkillType.ACTIVE; } }
        public BattleTargetGroup target { get { return _data.target; } }
        public ReadOnlyCollection<BattleCharacterSkillEffectInfo> effects { get { return _effects; } }
        public bool allowDeadTarget { get; private set; }
        public bool allowAliveTarget { get; private set; }
        public string resourceId { get { return _data.resourceId; } }
        public string resourceIconId { get { return _data.iconResourceId; } }
        public int coolDown { get { return _data.coolDown; } }
        public int remainCoolDown { get { return _data.remainCoolDown; } }
        public bool canUseSkill { get { return _data.remainCoolDown <= 0; } }
        /// <summary>
        /// Fraction of the cooldown still remaining, clamped to 0..1. With coolDown 4 and 1
        /// remaining it gives 0.25, and a negative remainder gives 0.
        /// </summary>
        public float coolDownRatio { get { return Mathf.Clamp01((float)remainCoolDown / coolDown); } }

        /// <summary>
        /// Lowers the remaining count and floors it at 0, so canUseSkill turns true once the
        /// cooldown has passed. For example, 3 remaining and CoolDown(5) leaves 0.
        /// </summary>
        public void CoolDown(int count)
        {
            _data.remainCoolDown -= count;
            if (_data.remainCoolDown < 0) {
                _data.remainCoolDown = 0;
            }
        }

        /// <summary>
        /// Passing int.MaxValue brings any non-negative remainder to 0 in one call.
        /// </summary>
        public void CoolDownImmediate()
        {
            CoolDown(int.MaxValue);
        }

        /// <summary>
        /// Restarts the full cooldown. It does not check canUseSkill itself.
        /// </summary>
        public void Execute()
        {
            _data.remainCoolDown = _data.coolDown;
        }

        /// <summary>
        /// True when any effect's type counts as an attack type according to EffectTypeManager.
        /// False when there are no effects.
        /// </summary>
        public bool IsAttackSkill()
        {
            foreach (var effect in _effects) {
                if (Game.AttachEffect.EffectTypeManager.IsAttackType(effect.type)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns what _data.Clone() produces instead of the data object this view holds.
        /// </summary>
        public BattleCharacterSkillData CreateCopiedSkillData()
        {
            return _data.Clone();
        }

        /// <summary>
        /// 保持しているエフェクトを全サーチして、引数に当てはまるエフェクトが一つでもあればTrueを返します。
        /// </summary>
        public bool HasEffect(Func<BattleCharacterSkillEffectInfo, bool> func)
        {
            // A null predicate gives false instead of throwing.
            if (_effects == null || func == null)
                return false;

            var len2 = _effects.Count;

            for (var j = 0; j < len2; ++j) {
                if (func(_effects[j]))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Effect view that turns the type string into its enum and its implementing Type once, at
    /// construction. The other fields read through to the data.
    /// </summary>
    public class BattleCharacterSkillEffectInfo
    {
        private BattleCharacterSkillEffectData _data;

        public BattleCharacterSkillEffectInfo(BattleCharacterSkillEffectData data)
        {
            _data = data;
            type = Game.AttachEffect.EffectTypeManager.ConvertStringToEffectEnum(data.type);
            effectClass = Game.AttachEffect.EffectTypeManager.ConvertEffectEnumToSystemType(type);
            // A rank of 0 becomes 1 by writing into the data object itself, so anyone else holding
            // the same data also sees 1.
            if (_data.rank == 0) {
                _data.rank = 1;
            }
        }

        public string typeString { get { return _data.type; } }
        public AttachEffectType type { get; private set; }
        public int rank { get { return _data.rank; } }
        public Type effectClass { get; private set; }
        public BattleTargetType target { get { return _data.target; } }
        public int value { get { return _data.value; } }
        public int value2 { get { return _data.value2; } }
        public SkillEffectValueType valueType { get { return _data.valueType; } }
        public int valueCap
        {
            // Only the sign of value decides the result when the cap is 0, and valueCapType is not
            // read here. Value -30 with cap 0 gives int.MinValue, value 30 gives int.MaxValue, and
            // any nonzero cap is returned as is.
            get
            {
                // valueの符号 --> capの状態 --> capの数値
                // - + 0 = int.MinValue
                // - + n = n
                // - - 0 = int.MinValue
                // - - n = n
                // + + 0 = int.MaxValue
                // + + n = n
                // + - 0 = int.MaxValue
                // + - n = n

                if (_data.valueCap == 0) {
                    return _data.value >= 0 ? int.MaxValue : int.MinValue;
                }
                else {
                    return _data.valueCap;
                }
            }
        }
        public SkillEffectValueCapType valueCapType { get { return _data.valueCapType; } }
        public int probability { get { return _data.probability; } }
        public int turn { get { return _data.turn; } }
        public int useCount { get { return _data.useCount; } }
        public bool isMainGroup { get { return _data.isMainGroup; } }
        public int registerLimit { get { return _data.registerLimit; } }
        public SkillTargetSkillEffectType targetSkillEffectCondition { get { return _data.targetSkillEffectCondition; } }
    }

    /// <summary>
    /// Per-battle state. It wraps the saved execute data and the fixed battle data, and builds
    /// views over rewards, wave characters, big bosses and their children.
    /// </summary>
    public class BattleExecuteInfo
    {
        private BattleExecuteData _data;
        private BattleRecorderInfo _recorder;
        private BattleFixedData _fixedData;
        private BattleApiCacheInfo _apiCacheInfo;
        private BattleUserPlayingInfo _userPlayingInfo;
        private BattleCurrentWaveInfo _waveInfo;
        private List<BattleRewardInfo> _foundRewards;
        private BattleUnstableAttachEffectsInfo _unstableAttachEffectsInfo;
        /// <summary>
        /// _bigBosses, _bigBossChildren and _waveCharacters are null until the first
        /// InitializeWave, and all three are replaced together for each wave.
        /// </summary>
        private ReadOnlyCollection<BattleBigBossInfo> _bigBosses;
        private ReadOnlyCollection<BattleBigBossChildInfo> _bigBossChildren;

        /// <summary>
        /// Every character of the current wave, including the entries for every big-boss and child
        /// mode.
        /// </summary>
        private ReadOnlyCollection<BattleCharacterInfo> _waveCharacters;

        public BattleExecuteInfo(BattleExecuteData data, BattleFixedData fixedData)
        {
            _data = data;
            _fixedData = fixedData;

            _recorder = new BattleRecorderInfo(_data.recorder);
            _apiCacheInfo = new BattleApiCacheInfo(data.apiCache);
            _userPlayingInfo = new BattleUserPlayingInfo(data.userPlayingData);
            _foundRewards = _data.foundRewards.ConvertList(reward => new BattleRewardInfo(reward), true, true);
            _unstableAttachEffectsInfo = new BattleUnstableAttachEffectsInfo(data.unstableAttachEffectData);
        }

        /// <summary>
        /// Active characters, built as a new list on every read. Ordinary characters come first.
        /// Then each big boss and each child adds only the wave character whose index matches its
        /// current mode's statusIndex. A boss whose current mode has statusIndex 21 shows only
        /// character 21, and its other mode characters stay hidden. Entries with no current mode
        /// add nothing. Returns null before the first wave.
        /// </summary>
        private ReadOnlyCollection<BattleCharacterInfo> _characters
        {
            get
            {
                if (_waveCharacters == null) {
                    return null;
                }

                List<BattleCharacterInfo> result = new List<BattleCharacterInfo>();

                foreach (var character in _waveCharacters) {
                    if (character.isBigBoss || character.isBigBossChild) {
                        continue;
                    }

                    result.Add(character);
                }

                foreach (var boss in _bigBosses) {
                    if (boss.currentMode == null) {
                        continue;
                    }

                    foreach (var character in _waveCharacters) {
                        if (character.index == boss.currentMode.statusIndex) {
                            result.Add(character);
                        }
                    }
                }

                foreach (var child in _bigBossChildren) {
                    var mode = child.currentMode;
                    if (mode == null) {
                        continue;
                    }

                    foreach (var character in _waveCharacters) {
                        if (character.index == mode.statusIndex) {
                            result.Add(character);
                        }
                    }
                }

                return result.AsReadOnly();
            }
        }

        public int dataHash { get { return _data.dataHash; } }
        public BattleState battleState { get { return _data.battleState; } }
        public BattleRecorderInfo recorder { get { return _recorder; } }
        public BattleApiCacheInfo apiCacheInfo { get { return _apiCacheInfo; } }
        public BattleUserPlayingInfo userPlayingInfo { get { return _userPlayingInfo; } }
        public BattleCurrentWaveInfo waveInfo { get { return _waveInfo; } }
        public int turnCount { get { return _data.turnCount; } }
        /// <summary>
        /// Reports 0 both before any wave exists and during the first wave.
        /// </summary>
        public int currentWaveIndex { get { return _data.currentWave == null ? 0 : _data.currentWave.currentWave; } }
        public BattleUnstableAttachEffectsInfo unstableAttachEffectsInfo { get { return _unstableAttachEffectsInfo; } }
        /// <summary>
        /// Each read hands back a freshly built list from _characters.
        /// </summary>
        public ReadOnlyCollection<BattleCharacterInfo> characters { get { return _characters; } }
        public ReadOnlyCollection<BattleCharacterInfo> waveCharacters { get { return _waveCharacters; } }
        public ReadOnlyCollection<BattleBigBossInfo> bigBosses { get { return _bigBosses; } }
        public ReadOnlyCollection<BattleBigBossChildInfo> bigBossChildren { get { return _bigBossChildren; } }
        /// <summary>
        /// Live view over the reward list, so it also shows rewards added later by DropReward.
        /// </summary>
        public ReadOnlyCollection<BattleRewardInfo> foundRewards { get { return _foundRewards.AsReadOnly(); } }
        public bool hasBigBoss { get { return _bigBosses != null && _bigBosses.Count > 0; } }

        /// <summary>
        /// Clones the reward's core data and appends the clone both to the saved data and to the
        /// view list, which keeps the two lists in step. A null reward is ignored.
        /// </summary>
        public void DropReward(BattleRewardInfo reward)
        {
            if (reward == null)
                return;

            var copiedReward = reward.CloneCoreData();
            _data.foundRewards.Add(copiedReward);
            _foundRewards.Add(new BattleRewardInfo(copiedReward));
        }

        /// <summary>
        /// A null list is ignored. Each element goes through the single-reward overload, so null
        /// elements are skipped.
        /// </summary>
        public void DropReward(List<BattleRewardInfo> rewards)
        {
            if (rewards != null) {
                rewards.ForEach(DropReward);
            }
        }

        /// <summary>
        /// Searches only the active set, so a boss-mode character that is not current is not found.
        /// On a miss it logs an error and returns null.
        /// </summary>
        public BattleCharacterInfo GetCharacterInfo(int index)
        {
            foreach (var character in _characters) {
                if (character.index == index) {
                    return character;
                }
            }
            Debug.LogError("Invalid Character Index.");
            return null;
        }

        /// <summary>
        /// Linear search by bigBossIndex. Returns null when nothing matches.
        /// </summary>
        public BattleBigBossInfo GetBigBossInfo(int bigBossIndex)
        {
            foreach (var e in _bigBosses) {
                if (e.bigBossIndex == bigBossIndex) {
                    return e;
                }
            }

            return null;
        }

        /// <summary>
        /// Null when the boss index is unknown. Otherwise it returns whatever modeList.GetSafe
        /// gives for the mode index.
        /// </summary>
        public BattleBigBossModeInfo GetBigBossModeInfo(int bigBossIndex, int bigBossModeIndex)
        {
            var bigBoss = GetBigBossInfo(bigBossIndex);

            return bigBoss == null ? null : bigBoss.modeList.GetSafe(bigBossModeIndex);
        }

        /// <summary>
        /// For each child bound to the given big boss, adds that child's mode for the given phase,
        /// giving one entry per matching child. Null children and children with no target boss are
        /// skipped.
        /// </summary>
        public List<BattleBigBossChildModeInfo> GetBigBossChildModeInfos(int bigBossIndex, int bigBossPhase)
        {
            List<BattleBigBossChildModeInfo> result = new List<BattleBigBossChildModeInfo>();

            foreach (var bigBossChild in _bigBossChildren) {
                if (bigBossChild == null || bigBossChild.targetBigBoss == null) {
                    continue;
                }

                if (bigBossChild.targetBigBoss.bigBossIndex != bigBossIndex) {
                    continue;
                }

                result.Add(bigBossChild.modeList.Find(m => m.targetBigBossPhase == bigBossPhase));
            }

            return result;
        }

        public List<BattleCharacterInfo> GetBigBossChildCharacters(int bigBossIndex, int bigBossPhase)
        {
            return GetBigBossChildModeInfos(bigBossIndex, bigBossPhase).ConvertList(b => GetBigBossChildCharacter(b), true, true);
        }

        /// <summary>
        /// Searches the wave characters rather than the active set, so a child mode that is not
        /// current is still found. It takes the first match.
        /// </summary>
        public BattleCharacterInfo GetBigBossChildCharacter(BattleBigBossChildModeInfo mode)
        {
            return GetCharacter(c => c.index == mode.statusIndex, true).GetSafe(0);
        }

        public void SetBattleState(BattleState state)
        {
            _data.battleState = state;
        }

        /// <summary>
        /// Runs _data.CheckSum before any change. Every path, including the out-of-range wave path,
        /// reaches RebuildCheckSumManager at its end.
        /// </summary>
        public void InitializeWave()
        {
            _data.CheckSum();
            // Resume case: the saved data has a current wave but this object has no wave view yet,
            // meaning InitializeWave has not run on it. The saved wave is rebuilt without
            // advancing and without rerolling speeds.
            if (_data.currentWave != null && _waveInfo == null) {
                _waveInfo = new BattleCurrentWaveInfo(_data.currentWave, _fixedData.waves.Count);
                UpdateCharacterInfo(_data.currentWave.currentWave, true);
                _data.RebuildCheckSumManager();
                return;
            }
            //waveを最初からやり直すのか、次のwaveに移動するのか決める
            if (_data.currentWave == null) {
                // With no saved wave, new wave data is created. Otherwise the wave counter moves
                // up by one.
                _data.currentWave = new BattleCurrentWaveData();
                _waveInfo = new BattleCurrentWaveInfo(_data.currentWave, _fixedData.waves.Count);
            }
            else {
                _data.currentWave.currentWave++;
            }

            // State and turn count are reset for both a newly started wave and an advanced one.
            _waveInfo.SetWaveState(BattleState.START);
            _waveInfo.ResetTurnCount();
            // Wave 0 loads all fixed characters. Later waves keep only characters whose index
            // divided by 10 (integer division) is 0. Index 3 is kept, and 12 is removed, as is
            // anything else with a tens digit other than 0.
            if (_data.currentWave.currentWave == 0) {
                //最初の1回はゲスト界隈と助っ人界隈すべて戦場に投入
                _data.characters = new List<BattleCharacterData>();
                foreach (var data in _fixedData.characters) {
                    _data.characters.Add(data);
                }
            }
            else {
                //2回目以降はゲスト界隈のみを戦場に投入
                _data.characters.RemoveAll(obj => !(obj.index / 10 == 0)); //戦場のキャラをゲストに絞る(indexの10の位が0ならゲスト、サポートは1)
            }
            // When the wave index is in range, this wave's enemies are appended. When it is not,
            // the code logs, returns to the title scene and clears resume data, and the rest of
            // the method still runs.
            if (_data.currentWave.currentWave < _fixedData.waves.Count) {
                foreach (var data in _fixedData.waves[_data.currentWave.currentWave].enemies) {
                    _data.characters.Add(data.character);
                }
            }
            else {
                Debug.LogErrorFormat("_data.currentWave.currentWave({0}) < _fixedData.waves.Count({1})", _data.currentWave.currentWave, _fixedData.waves.Count);
                DalnomexErrorUtility.ReturnToTitleScene(null);
                DalnomexDataManager.ClearBattleResumeData();
            }

            UpdateCharacterInfo(_data.currentWave.currentWave, false);
            _data.RebuildCheckSumManager();
        }

        /// <summary>
        /// With fromWaveCharacters false it filters the active set. With true it filters every wave
        /// character, including hidden boss modes.
        /// </summary>
        public List<BattleCharacterInfo> GetCharacter(Func<BattleCharacterInfo, bool> matcher, bool fromWaveCharacters = false)
        {
            if (fromWaveCharacters) {
                return Utility.Select(_waveCharacters, matcher);
            }
            else {
                return Utility.Select(_characters, matcher);
            }
        }

        /// <summary>
        /// An ally shares the playerIndex (default 0). Only the active set is searched.
        /// </summary>
        public List<BattleCharacterInfo> GetAllyCharacter(int playerIndex = 0)
        {
            return GetCharacter(character => character.playerIndex == playerIndex);
        }

        public List<BattleCharacterInfo> GetEnemyCharacter(int playerIndex, bool fromWaveCharacters = false)
        {
            return GetCharacter(character => character.playerIndex != playerIndex, fromWaveCharacters);
        }

        public List<BattleCharacterInfo> GetAllyCharacter(int playerIndex, Func<BattleCharacterInfo, bool> selector)
        {
            // A null selector gives an empty list instead of matching everything.
            if (selector == null) {
                return new List<BattleCharacterInfo>(0);
            }

            return GetCharacter(character => character.playerIndex == playerIndex && selector(character));
        }

        public List<BattleCharacterInfo> GetEnemyCharacter(int playerIndex, Func<BattleCharacterInfo, bool> selector, bool fromWaveCharacters = false)
        {
            // A null selector gives an empty list here too.
            if (selector == null) {
                return new List<BattleCharacterInfo>(0);
            }

            return GetCharacter(character => character.playerIndex != playerIndex && selector(character), fromWaveCharacters);
        }

        /// <summary>
        /// Allies are checked in the active set.
        /// </summary>
        public bool HasAliveAlly(int playerIndex = 0)
        {
            return GetAllyCharacter(playerIndex, character => !character.isDie).Count > 0;
        }

        /// <summary>
        /// Enemies are checked across all wave characters, so a living hidden boss-mode character
        /// counts as an alive enemy.
        /// </summary>
        public bool HasAliveEnemy(int playerIndex = 0)
        {
            return GetEnemyCharacter(playerIndex, character => !IsDie(character), true).Count > 0;
        }

        public bool IsDie(BattleCharacterInfo character)
        {
            return character.isDie;
        }

        /// <summary>
        /// ウェーブ毎に初期化
        /// </summary>
        private void UpdateCharacterInfo(int waveCount, bool isResume)
        {
            // Missing data or a missing character list only logs, leaving the previous views
            // unchanged.
            if (_data == null || _data.characters == null) {
                Debug.LogError("Data not found!");
                return;
            }

            BattleWaveData waveData;

            // resumeかそうでないかで分岐して別々に処理を見たほうがまだ読みやすいなと思うので多少コピペ気味
            if (isResume) {
                waveData = _fixedData.waves.GetSafe(waveCount);

                // Bosses and children are rebuilt from what was saved in _data, and speeds stay as
                // saved. _bigBosses must exist first, because children and characters both read
                // it. Each child receives _bigBosses.GetSafe(0), the first big boss entry.
                _bigBosses = _data.bigBosses.ConvertList(b => new BattleBigBossInfo(b), true, true).AsReadOnly();

                _bigBossChildren = _data.bigBossChildren.ConvertList(e => new BattleBigBossChildInfo(e, _bigBosses.GetSafe(0)), true, true).AsReadOnly();

                _waveCharacters = _data.characters.ConvertList(c => {
                    var info = new BattleCharacterInfo(c);

                    info.SupplyBigBossInfo(_bigBosses, _bigBossChildren);
                    return info;
                }, true, true).AsReadOnly();

                return;
            }

            List<BattleCharacterInfo> result = new List<BattleCharacterInfo>();

            // 基礎情報の辞書を作る
            var bases = new Dictionary<int, BattleCharacterBaseData>();
            // Base data keyed by characterIndex. Null entries are skipped, and a later duplicate
            // overwrites an earlier one.
            if (_fixedData.characterBases != null) {
                foreach (var b in _fixedData.characterBases) {
                    if (b == null)
                        continue;

                    bases[b.characterIndex] = b;
                }
            }

            //敵のデータを取り出して上書き
            waveData = _fixedData.waves.GetSafe(waveCount);

            // With no wave data at this index, the boss lists in _data and the boss views keep
            // their previous values.
            if (waveData != null) {
                _data.bigBosses = waveData.bigBosses; // resumeの場合は退避しておいたbig bossの情報で埋める
                _data.bigBossChildren = waveData.bigBossChildren;

                _bigBosses = _data.bigBosses.ConvertList(b => new BattleBigBossInfo(b), true, true).AsReadOnly();

                _bigBossChildren = _data.bigBossChildren.ConvertList(e => new BattleBigBossChildInfo(e, _bigBosses.GetSafe(0)), true, true).AsReadOnly();

                foreach (var e in waveData.enemies) {
                    if (e == null || e.characterBase == null)
                        continue;

                    // Enemy base data overwrites any fixed base that has the same characterIndex.
                    bases[e.characterBase.characterIndex] = e.characterBase;
                }
            }

            var speedRange = BattleDefine.BattleParameter.SPEED_RANDOM_RANGE;
            // Tutorialの場合は、乱数での素早さ補正は行わない
            if (_fixedData.situation.battleType == BattleType.TUTORIAL) {
                // A range of 0 makes the roll below Range(0, 1), which is always 0, so tutorial
                // speeds equal the base exactly.
                speedRange = 0;
            }

            //素早さをランダムで変更
            foreach (var c in _data.characters) {
                // Characters with no entry in bases keep their current speed.
                if (c == null)
                    continue;

                BattleCharacterBaseData b;
                if (bases.TryGetValue(c.index, out b)) {
                    // The upper bound is exclusive, hence the +1. With a range of 5 and a base
                    // speed of 100, the result falls in 95..105.
                    c.mainParameter.speed = b.mainParameter.speed + UnityEngine.Random.Range(-speedRange, speedRange + 1);
                }

                var i = new BattleCharacterInfo(c);

                // Runs after this wave's boss views are set, so each character sees the current
                // bosses and children.
                i.SupplyBigBossInfo(_bigBosses, _bigBossChildren);

                result.Add(i);
            }

            // Replacing this also changes everything _characters derives from it.
            _waveCharacters = result.AsReadOnly();
        }

        /// <summary>
        /// Raises both the battle-wide and the wave-local turn count. The wave count is skipped
        /// before the first wave.
        /// </summary>
        public void CountUpTurn()
        {
            _data.turnCount++;
            if (_waveInfo != null) {
                _waveInfo.CountUpTurn();
            }
        }

        /// <summary>
        /// Checks only the active set, and each _characters access in the loop rebuilds that list.
        /// </summary>
        public bool HasBoss()
        {
            if (_characters == null)
                return false;

            for (int i = 0; i < _characters.Count; ++i) {
                if (_characters[i].isBoss) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null unless BattleUtility.IsBigBossIndex accepts the character. Otherwise it
        /// resolves the boss through bigBossReference.
        /// </summary>
        public BattleBigBossInfo FindBigBossInfo(BattleCharacterInfo character)
        {
            if (!BattleUtility.IsBigBossIndex(character))
                return null;

            return FindBigBossInfoByBigBossIndex(character.bigBossReference.bigBossIndex);
        }

        public BattleBigBossInfo FindBigBossInfoByBigBossIndex(int index)
        {
            // A negative index returns null without searching.
            if (index < 0)
                return null;

            foreach (var boss in bigBosses) {
                if (boss.bigBossIndex == index) {
                    return boss;
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the first active character with the index and returns its boss, which may be null.
        /// Returns null if no active character has the index.
        /// </summary>
        public BattleBigBossInfo FindBigBossInfoByCharacterIndex(int index)
        {
            foreach (var c in characters) {
                if (c.index == index) {
                    return FindBigBossInfo(c);
                }
            }

            return null;
        }
    }
}
