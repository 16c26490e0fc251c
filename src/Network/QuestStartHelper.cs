/*
 * Turns the server's quest-start and arena-start response data into the battle layer's data
 * objects: player deck and supporter characters, enemy waves, skills, parameters, rewards and the
 * stage background. Almost every builder looks up master data through
 * DalnomexDataManager.GetMaster () and fills a fresh Game object from it. Character appearance
 * goes through dress resolution (CreateCharacterModelIds, then
 * CreateCharacterSpecialSkillModelIds), which falls back to character defaults and checks that
 * asset bundles exist. For waves, order matters: big bosses are grouped first, big-boss children
 * are grouped only when bosses exist, and then each enemy is built with references into both
 * groupings. StartResponseCallbacks stores the resulting quest start info, builds the fixed battle
 * data and saves it.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace Network
{
	public static class QuestStartHelper
	{
		/// <summary>
		/// Builds a deck card's battle character. The card comes from the main slot's card id, then
		/// its character master record, then the user's owned copy of that character. The index
		/// fills index, positionIndex and the model index. Sub cards contribute only extra
		/// parameter sets. Voice scenes are copied one for one from the response.
		/// </summary>
		public static Game.BattleCharacterData CreateCharacterData (Dalnomex.Api.QuestStartDeckCardsResponseData data, int index)
		{
			var card = DalnomexDataManager.GetMaster ().GetCardInfo (data.main.card_id);
			var character = DalnomexDataManager.GetMaster ().GetCharacterInfo (card.characterId);
			var userCharacter = DalnomexDataManager.GetUser ().GetUserCharacter (character.characterId);
			// A character the user does not own yields null dresses, and CreateCharacterModelIds
			// then switches to the character's default dresses.
			var userCharacterDresses = userCharacter == null ? null : userCharacter.dresses;

			// The base fills the name, icons, rarity and both model parts sets. The fields below
			// add the per-deck state: level, skills, parameters and inherences.
			var characterData = CreateBattleCharacterDataBase (
				                    index,
				                    card,
				                    character,
				                    userCharacterDresses
			                    );
			characterData.index = index;
			characterData.positionIndex = index;
			// Gives skill0 at level 1 and skills 1 to 3 at the levels in the response; any skill
			// that cannot be resolved is dropped from the list.
			characterData.skills = CreatePlayerSkillData (data.main);
			characterData.leaderSkills = CreateLeaderSkillData (card);
			characterData.passiveSkills = new List<Game.BattleCharacterSkillData> ();
			characterData.level = data.main.level;
			characterData.mainParameter = CreateCharacterParameter (data.main);
			characterData.subParameters = new List<Game.BattleCharacterParameterData> ();
			// Inherences depend on the card's phase from the response, so two copies of the same
			// card at different phases can carry different inherences.
			characterData.inherences = CreateInherence (card.GetInherences (data.main.phase));
			// data.sub must be non-null here. Each sub card's parameter set uses its base values
			// only, without the ability bonuses that the main card gets.
			foreach (var v in data.sub) {
				characterData.subParameters.Add (CreateCharacterParameter (v));
			}
			characterData.voices = new List<Game.BattleCharacterVoiceListData> ();
			// A missing voice array leaves an empty voice list. A scene whose voices are null is
			// still added, with an empty list.
			if (data.main.voice != null) {
				foreach (var v in data.main.voice) {
					var voice1 = new Game.BattleCharacterVoiceListData ();
					voice1.scene = v.scene;
					voice1.voices = new List<Game.BattleCharacterVoiceData> ();
					if (v.voices != null) {
						foreach (var i in v.voices) {
							var voice2 = new Game.BattleCharacterVoiceData ();
							voice2.type = i.type;
							voice2.assetName = i.voice_id;
							voice1.voices.Add (voice2);
						}
					}
					characterData.voices.Add (voice1);
				}
			}
			// Runs after every field above has been assigned, so an assignment moved below this
			// call would not be in place when it runs.
			characterData.BuildCheckSumManager ();
			return characterData;
		}

		/// <summary>
		/// Builds a supporter's battle character. It follows the deck version, except that no user
		/// dresses are passed, so the base always starts from the character's default dresses.
		/// </summary>
		public static Game.BattleCharacterData CreateCharacterData (Dalnomex.Api.QuestStartSupporterResponseData data, int index)
		{
			var card = DalnomexDataManager.GetMaster ().GetCardInfo (data.main.card_id);
			var character = DalnomexDataManager.GetMaster ().GetCharacterInfo (card.characterId);

			var characterData = CreateBattleCharacterDataBase (
				                    index,
				                    card,
				                    character,
				                    null
			                    );
			// When the supporter response names its own dress ids, the default-dress model parts
			// built by the base are replaced wholesale. The dress ids are resolved to resource
			// ids, weapon and animal are appended, and hide flags come from those dresses.
			// specialModelPartsData keeps the card-based result.
			if (!Utility.IsNullOrEmpty(data.main.resource_ids)) {
				characterData.modelPartsData = CreateModelPartsData(
					index,
					data.main.resource_ids,
					character.characterId,
					data.main.card_id,
					card.rarity);
			}
			characterData.index = index;
			characterData.positionIndex = index;
			characterData.skills = CreatePlayerSkillData (data.main);
			characterData.leaderSkills = CreateLeaderSkillData (card);
			characterData.passiveSkills = new List<Game.BattleCharacterSkillData> ();
			characterData.level = data.main.level;
			characterData.mainParameter = CreateCharacterParameter (data.main);
			characterData.subParameters = new List<Game.BattleCharacterParameterData> ();
			characterData.inherences = CreateInherence (card.GetInherences (data.main.phase));
			foreach (var v in data.sub) {
				characterData.subParameters.Add (CreateCharacterParameter (v));
			}
			characterData.voices = new List<Game.BattleCharacterVoiceListData> ();
			if (data.main.voice != null) {
				foreach (var v in data.main.voice) {
					var voice1 = new Game.BattleCharacterVoiceListData ();
					voice1.scene = v.scene;
					voice1.voices = new List<Game.BattleCharacterVoiceData> ();
					if (v.voices != null) {
						foreach (var i in v.voices) {
							var voice2 = new Game.BattleCharacterVoiceData ();
							voice2.type = i.type;
							voice2.assetName = i.voice_id;
							voice1.voices.Add (voice2);
						}
					}
					characterData.voices.Add (voice1);
				}
			}
			characterData.BuildCheckSumManager ();
			return characterData;
		}

		/// <summary>
		/// Fills identity and display fields from the card and character master records, then
		/// builds two appearance sets. modelPartsData comes from resolved dresses plus animal and
		/// weapon. specialModelPartsData comes from the card's own dresses, with gaps filled from
		/// the same resolution. It relies on the new BattleCharacterData already holding a
		/// modelPartsData with a resourceIds list.
		/// </summary>
		public static Game.BattleCharacterData CreateBattleCharacterDataBase (int characterIndex, CardInfo card, CharacterInfo character, SortedDictionary<GameEnum.DressType, string>  userDresses)
		{
			var cbase = new Game.BattleCharacterData ();
			cbase.ai = null; 
			cbase.characterSetId = character.characterSetId; 
			cbase.characterFaceId = DalnomexResourceDefine.Image.GetCardFace (card.cardId); 
			cbase.motionSetId = character.characterId; 
			// Only the ja entry of the character's localized name is used.
			cbase.name = character.name.ja; 
			cbase.resourceIcon = DalnomexResourceDefine.Image.GetCardIcon (card.cardId); 
			cbase.weaponType = character.weaponType; 
			cbase.height = character.profile.measurements.height; 
			cbase.rarity = card.rarity;
			cbase.cardType = card.cardType;

			var modelpartsConfig = CreateCharacterModelIds (userDresses, character.dresses, card.characterId);

			cbase.modelPartsData.modelIndex = characterIndex;
			cbase.modelPartsData.hideEar = modelpartsConfig.hideEar;
			cbase.modelPartsData.hideTail = modelpartsConfig.hideTail;
			// Values of a SortedDictionary are enumerated in ascending key order, so the dress
			// resources are listed in DressType order rather than in the order they were resolved.
			cbase.modelPartsData.resourceIds.AddRange (modelpartsConfig.resourceIds.Values);
			// Animal and weapon come after the dresses. For example, dresses BODY, HAIR and FACE
			// give [body, hair, face, animal, weapon].
			cbase.modelPartsData.resourceIds.AddRange (
				CreateWeaponAndAnimals (card.characterId, card.cardId, card.rarity)
			);

			// The resolved DressConfig is passed in so that any BODY, HAIR or FACE missing from
			// the card's dress set can be taken from it.
			cbase.specialModelPartsData = CreateCharacterSpecialSkillModelIds (
				card.dresses, 
				modelpartsConfig, 
				card.characterId
			);
			// CreateWeaponAndAnimals is called again rather than sharing the earlier list, so each
			// appearance set appends its own copy of the animal and weapon ids.
			cbase.specialModelPartsData.resourceIds.AddRange (
				CreateWeaponAndAnimals (card.characterId, card.cardId, card.rarity)
			);

			return cbase;
		}

		/// <summary>
		/// Starts a parts set for the given model index. A null resourceIds leaves the new set's
		/// list empty instead of failing.
		/// </summary>
		static Game.BattleCharacterModelPartsData CreateModelPartsData (int modelIndex, IEnumerable<string> resourceIds)
		{
			var modelpart = new Game.BattleCharacterModelPartsData (modelIndex); 
			if (resourceIds != null) {
				modelpart.resourceIds.AddRange (resourceIds);
			}
			return modelpart;
		}

		/// <summary>
		/// Treats the input as dress ids, not resource ids. Example: dress ids [A, B] with B hiding
		/// the ear give resources [resA, resB, animal, weapon] and hideEar true. Unknown dress ids
		/// add no resource and no flag.
		/// </summary>
		public static Game.BattleCharacterModelPartsData CreateModelPartsData (int modelIndex, IEnumerable<string> dressIds, string characterId, string cardId, int rarity)
		{
			var modelpart = CreateModelPartsData (modelIndex, DressIdToResourceId (dressIds));
			modelpart.resourceIds.AddRange (CreateWeaponAndAnimals (characterId, cardId, rarity));
			SetHidePartsFlags (modelpart, dressIds);
			return modelpart;
		}

		/// <summary>
		/// Builds an enemy's parts set. Here resource_ids are used directly as resource ids, with
		/// no dress lookup and no weapon or animal added. A null enemy or model gives an empty set
		/// with only the model index.
		/// </summary>
		public static Game.BattleCharacterModelPartsData CreateModelPartsData (int modelIndex, Dalnomex.Api.QuestStartWavesEnemiesResponseData enemy)
		{
			if (enemy == null || enemy.model == null) {
				return new Game.BattleCharacterModelPartsData (modelIndex);
			}
			var modelpart = CreateModelPartsData (modelIndex, enemy.model.resource_ids);
			modelpart.shaderType = enemy.shader;
			// Hide flags and offset are taken only when their blocks are present; otherwise the
			// constructor's values are left as they are.
			if (enemy.model.hide_parts != null) {
				modelpart.hideEar = enemy.model.hide_parts.ear;
				modelpart.hideTail = enemy.model.hide_parts.tail;
			}
			if (enemy.model.position != null) {
				modelpart.offset = new Game.BattleCharacterModelPositionData {
					positionX = enemy.model.position.x,
					positionY = enemy.model.position.y,
					positionZ = enemy.model.position.z,
				};
			}
			return modelpart;
		}

		/// <summary>
		/// ドレスの非表示フラグを設定する
		/// </summary>
		/// <param name="modelPartsData">Model parts data.</param>
		/// <param name="dressIds">Dress identifiers.</param>
		static void SetHidePartsFlags (Game.BattleCharacterModelPartsData modelPartsData, IEnumerable<String> dressIds)
		{
			// Only ever sets the flags to true and never clears them. A flag that is already true
			// stays true, and one hiding dress among several is enough to hide the part.
			if (modelPartsData == null || dressIds == null) {
				return;
			}

			// Dress ids with no master record are skipped and leave the flags unchanged.
			foreach (var dressId in dressIds) {
				var dress = DalnomexDataManager.GetMaster ().GetDressInfo (dressId);
				if (dress == null) {
				
				} else {
					if (dress.hideEar) {
						modelPartsData.hideEar = true;
					}
					if (dress.hideTail) {
						modelPartsData.hideTail = true;
					}
				}
			}
		}

		/// <summary>
		/// Dresses Id => Resource List
		/// </summary>
		/// <returns>The ids to resource I.</returns>
		/// <param name="dressIds">Dress identifiers.</param>
		public static List<string> DressIdToResourceId (IEnumerable<string> dressIds)
		{
			// Keeps the input order and any duplicates, and drops ids with no master record. A
			// null input gives an empty list.
			var ret = new List<string> ();
			if (dressIds == null) {
				return ret;
			}
			foreach (var dressId in dressIds) {
				var dress = DalnomexDataManager.GetMaster ().GetDressInfo (dressId);

				if (dress != null) {
					ret.Add (dress.resourceId);
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns at most two ids, the animal first and then the weapon. An empty characterId
		/// returns an empty list.
		/// </summary>
		public static List<string> CreateWeaponAndAnimals (string characterId, string cardId, int rarity)
		{
			var ret = new List<string> ();
			if (string.IsNullOrEmpty (characterId)) {
				return ret;
			}

			var define = CharacterManager.Instance.GetCharacterDefine ();
			var character = define == null ? null : define.GetCharacterDataByID (characterId);
			var animal = character == null ? null : character.animal;

			// A missing define, character or animal is logged, but the method still goes on to add
			// the weapon. The result then has only the weapon entry.
			if (define == null || character == null || string.IsNullOrEmpty (animal)) {
				Debug.LogErrorFormat ("id:{0}, define:{1}, cDefine:{2}, animal:{3}", characterId, define, character, animal);
			}
			if (!string.IsNullOrEmpty (animal)) {
				ret.Add (animal);
			}

			// The weapon starts from the per-character, per-rarity default. It is replaced only
			// when the card exists and names a non-empty weaponResourceId of its own.
			var weaponId = DalnomexResourceDefine.CharacterModel.GetWeaponResourceId (characterId, rarity);
			if (!string.IsNullOrEmpty (cardId)) {
				var cardInfo = DalnomexDataManager.GetMaster ().GetCardInfo (cardId);
				if (cardInfo != null && !string.IsNullOrEmpty (cardInfo.weaponResourceId)) {
					weaponId = cardInfo.weaponResourceId;
				}
			}
			// The weapon id is appended whatever value it ends up with.
			ret.Add (weaponId);

			return ret;
		}

		/// <summary>
		/// Resolves one resource id per dress type. User-selected dresses win when the user
		/// dictionary exists; otherwise the character's defaults are used. Entries whose asset
		/// bundle is missing are then removed, and BODY, HAIR and FACE are always filled, from the
		/// character define if needed. The result is never null.
		/// </summary>
		private static DressConfig CreateCharacterModelIds (SortedDictionary<GameEnum.DressType, string> userCharacterDresses, CharacterDressesInfo characterDefaultDressInfo, string characterId)
		{
			var entry = new DressConfig ();

			// A non-null user dictionary takes this branch even if it is empty or none of its
			// dresses resolve. The defaults branch is then skipped, and the gaps are filled only
			// by the BODY, HAIR and FACE fallbacks below.
			if (userCharacterDresses != null) {
			
				foreach (var e in GameEnumExtend.DRESS_TYPES.Value) {
				
					string dressId;
					// Dress types the user has not set, set to an empty id, set to an unknown
					// dress, or set to a dress with no asset bundle are skipped one by one. The
					// rest of the loop continues.
					if (!userCharacterDresses.TryGetValue (e, out dressId))
						continue;

					if (string.IsNullOrEmpty (dressId))
						continue;
				
					var dressInfo = DalnomexDataManager.GetMaster ().GetDressInfo (dressId);
					if (dressInfo == null || !Game.BattleUtility.IsAssetBundleExists (dressInfo.resourceId))
						continue;
				
					// SortedDictionary.Add throws on a duplicate key, so each dress type has to
					// appear only once in DRESS_TYPES.
					entry.resourceIds.Add (e, dressInfo.resourceId);
					// OR-ing means any accepted dress that hides the ear or tail hides it for the
					// whole set.
					entry.hideEar |= dressInfo.hideEar;
					entry.hideTail |= dressInfo.hideTail;

				}
			} else if (characterDefaultDressInfo != null) {
			
				// With default dresses, the hide flags come from the default dress record as a
				// whole, not from each dress type.
				entry.hideEar |= characterDefaultDressInfo.hideEar;
				entry.hideTail |= characterDefaultDressInfo.hideTail;
			
				foreach (var e in GameEnumExtend.DRESS_TYPES.Value) {
				
					var resId = characterDefaultDressInfo.GetResourceId (e);
					if (string.IsNullOrEmpty (resId)) {
						continue;
					}
				
					entry.resourceIds.Add (e, resId);
				}
			} else {
				// Debug.Break pauses the Unity editor. Execution then continues with an empty
				// entry, which the BODY, HAIR and FACE fallbacks below fill.
				Debug.LogError ("userCharacterDresses == null && characterDefaultDressInfo == null");
				Debug.Break ();
			}
		
			// Loops over a copy, because removing keys from the dictionary while enumerating it
			// directly would throw.
			foreach (var pair in new List<KeyValuePair<GameEnum.DressType,string>> (entry.resourceIds)) {
			
				if (!Game.BattleUtility.IsAssetBundleExists (pair.Value)) {
				
					Debug.LogError ("NotExist: " + pair.Value);
					entry.resourceIds.Remove (pair.Key);
				
				}
			}
		
			// Fallback values come from the character define and are added without an asset bundle
			// check. The define lookup is dereferenced directly, so the character must exist there
			// whenever a fallback is needed.
			if (!entry.resourceIds.ContainsKey (GameEnum.DressType.BODY)) {
			
				TalsaRa.LoggerManager.logger.LogError ("QuestStartHelper", "FailbackDresssMode...!!!!!! " + characterDefaultDressInfo);
				entry.resourceIds.Add (GameEnum.DressType.BODY,
					CharacterManager.Instance.GetCharacterDefine ().GetCharacterDataByID (characterId).body);
			}
		
			if (!entry.resourceIds.ContainsKey (GameEnum.DressType.HAIR)) {
			
				entry.resourceIds.Add (GameEnum.DressType.HAIR, 
					CharacterManager.Instance.GetCharacterDefine ().GetCharacterDataByID (characterId).hair);
			}
		
			if (!entry.resourceIds.ContainsKey (GameEnum.DressType.FACE)) {
			
				entry.resourceIds.Add (GameEnum.DressType.FACE, 
					CharacterManager.Instance.GetCharacterDefine ().GetCharacterDataByID (characterId).face);
			}
		
			return entry;
		}

		/// <summary>
		/// Carries the per-type resource ids and the combined hide flags from
		/// CreateCharacterModelIds into the base builder and the special-skill builder.
		/// </summary>
		public class DressConfig
		{

			// 装着するドレスのリソースID
			public SortedDictionary<GameEnum.DressType, string> resourceIds;
			//本体と装着物のフラグ一致確認用にcopyレベルで非表示
			public bool hideEar;
			public bool hideTail;

			public DressConfig ()
			{
				resourceIds = new SortedDictionary<GameEnum.DressType, string> ();
				hideEar = false;
				hideTail = false;
			}
		}

		/// <summary>
		/// Builds the special-skill appearance. The card's own dress set is used when it exists,
		/// and its missing BODY, HAIR and FACE are filled from the character define if that asset
		/// exists, or else from the resolved user or default dresses. With no card dress set, the
		/// resolved dresses are copied as they are.
		/// </summary>
		private static Game.BattleCharacterModelPartsData CreateCharacterSpecialSkillModelIds (CardDressInfo cardDressInfo, DressConfig userDressSetting, string characterId)
		{

			// The model index is fixed at 5 whatever the character's slot, unlike modelPartsData,
			// which uses the slot index.
			var modelpartData = new Game.BattleCharacterModelPartsData (5);
		
			// With neither source available, the set stays empty apart from its model index.
			if (cardDressInfo == null && userDressSetting == null) {
				Debug.LogError ("(cardDressInfo == null) && (userDressEntry == null)");
				return modelpartData;
			}
		
		


			if (cardDressInfo == null) {

			
				Debug.LogError ("cardDressInfo == null");
			
				// Copies the resolved values, so this set matches modelPartsData apart from the
				// model index.
				modelpartData.hideEar = userDressSetting.hideEar;
				modelpartData.hideTail = userDressSetting.hideTail;
				modelpartData.resourceIds.AddRange (userDressSetting.resourceIds.Values);
			
				return modelpartData;
			} else {

                // Replaces the constructor's list with the list the card dress set returns. The
                // inserts and appends below then work on that list.
                modelpartData.resourceIds = cardDressInfo.GetResourceIdList ();
                modelpartData.hideEar = cardDressInfo.hideEar;
                modelpartData.hideTail = cardDressInfo.hideTail;

			}



			// Here the define lookup may return null; each fallback below checks characterInfo
			// before using it.
			var characterInfo = CharacterManager.Instance.GetCharacterDefine ().GetCharacterDataByID (characterId);

			// The fallback to userDressSetting dereferences it, so it must be non-null here.
			// CreateBattleCharacterDataBase always passes a new DressConfig.
			if (string.IsNullOrEmpty (cardDressInfo.GetResourceId (GameEnum.DressType.BODY))) {
			
				TalsaRa.LoggerManager.logger.LogError ("QuestStartHelper", "FailbackDresssMode...!!!!!! " + cardDressInfo);
			
				if (characterInfo != null && Game.BattleUtility.IsAssetBundleExists (characterInfo.body)) {
				
					// The body is inserted at the front, while hair and face below are appended at
					// the end.
					modelpartData.resourceIds.Insert (0, characterInfo.body);
				} else {
				
					string res;
					if (userDressSetting.resourceIds.TryGetValue (GameEnum.DressType.BODY, out res) && !string.IsNullOrEmpty (res)) {
						modelpartData.resourceIds.Insert (0, res);
					}
				}
			}
		
			if (string.IsNullOrEmpty (cardDressInfo.GetResourceId (GameEnum.DressType.HAIR))) {
			
				if (characterInfo != null && Game.BattleUtility.IsAssetBundleExists (characterInfo.hair)) {
				
					modelpartData.resourceIds.Add (characterInfo.hair);
				} else {
				
					string res;
					if (userDressSetting.resourceIds.TryGetValue (GameEnum.DressType.HAIR, out res) && !string.IsNullOrEmpty (res)) {
						modelpartData.resourceIds.Add (res);
					}
				}
			}
		
			if (string.IsNullOrEmpty (cardDressInfo.GetResourceId (GameEnum.DressType.FACE))) {
			
				if (characterInfo != null && Game.BattleUtility.IsAssetBundleExists (characterInfo.face)) {
				
					modelpartData.resourceIds.Add (characterInfo.face);
				} else {
				
					string res;
					if (userDressSetting.resourceIds.TryGetValue (GameEnum.DressType.FACE, out res) && !string.IsNullOrEmpty (res)) {
						modelpartData.resourceIds.Add (res);
					}
				}
			}
		
			return modelpartData;
		}

		/// <summary>
		/// Builds one wave. Big bosses come first, because the children grouping returns empty when
		/// there are no bosses, and both groupings must exist before the enemies are built, since
		/// each enemy looks itself up in them. Enemy array index i becomes battle index i + 10.
		/// </summary>
		public static Game.BattleWaveData CreateWaveData (Dalnomex.Api.QuestStartWavesResponseData data)
		{
			var wavedata = new Game.BattleWaveData ();
			wavedata.bgmId = data.bgm;
			wavedata.bigBosses = CreateBigBossesData (data);
			wavedata.bigBossChildren = CreateBigBossChildrenData (data, wavedata.bigBosses);
			// Yields null rather than an empty coordinate object when the wave has no ally
			// positions.
			wavedata.allyCoordinate = CreateBattleWaveAllyCoordinate (data.character_position_list);

			if (data.enemies != null) {
				var fromQuestData = new Dictionary<int, int> ();
				// ボスコース
				var bossData = new Dictionary<int, int> ();
				// ボスの子供コース
				var bossChildData = new Dictionary<int, int> ();

				for (int i = 0; i < data.enemies.Length; ++i) {
					// Position Index == game enemy character index == preview card resource
					var positionIndex = i + 10;

					// Boss statuses come from phase 1 or higher and child statuses from phase 0 or
					// lower, so an index matches at most one of the two lookups.
					var bossModeData = FindBigBossDataByCharacterIndex (wavedata.bigBosses, positionIndex);
					var bossChildModeData = FindBigBossChildDataByCharacterIndex (wavedata.bigBossChildren, positionIndex);

					// The path index counts the distinct groups seen so far. Example: enemies
					// normal, boss 0, boss 0, normal get indices 10 to 13 and path indices 0, 1,
					// 1, 2, because both modes of boss 0 share one path.
					var currentPathIndex = fromQuestData.Count + bossData.Count + bossChildData.Count;
					int assignWaveIndex;
					if (bossModeData.Key != null && bossModeData.Value != null) {
						if (!bossData.TryGetValue (bossModeData.Key.bigBossIndex, out assignWaveIndex)) {
							assignWaveIndex = currentPathIndex;
							bossData.Add (bossModeData.Key.bigBossIndex, assignWaveIndex);
						}
					} else if (bossChildModeData.Key != null && bossChildModeData.Value != null) {
						if (!bossChildData.TryGetValue (bossChildModeData.Key.bigBossChildIndex, out assignWaveIndex)) {
							assignWaveIndex = currentPathIndex;
							bossChildData.Add (bossChildModeData.Key.bigBossChildIndex, assignWaveIndex);
						}
					} else {
						// Keys here are positionIndex values, which are unique per enemy, so each
						// ordinary enemy always gets a new path index.
						if (!fromQuestData.TryGetValue (positionIndex, out assignWaveIndex)) {
							assignWaveIndex = currentPathIndex;
							fromQuestData.Add (positionIndex, assignWaveIndex);
						}
					}

					// The i + 10 value goes into CreateEnemyData's characterIndex and the path
					// index into its positionIndex.
					var enemy = CreateEnemyData (data.enemies [i], positionIndex, assignWaveIndex, bossModeData, bossChildModeData);

					wavedata.enemies.Add (enemy);
				}
			}
			return wavedata;
		}

		/// <summary>
		/// One position and rotation per list entry, at the same array index.
		/// </summary>
		private static Game.BattleWaveAllyCoordinate CreateBattleWaveAllyCoordinate (Dalnomex.Api.QuestStartWavesCharacterPositionListResponseData[] list)
		{
			if (list == null || list.Length == 0)
				return null;

			var coordinate = new Game.BattleWaveAllyCoordinate ();

			coordinate.positions = new Vector3[list.Length];
			coordinate.rotations = new Quaternion[list.Length];

			for (int i = 0; i < list.Length; i++) {
				Dalnomex.Api.QuestStartWavesCharacterPositionListResponseData e = list [i];
				// A missing position leaves Vector3.zero in that slot. A missing angle leaves
				// default(Quaternion), which is all zeros and not the identity rotation.
				if (e.position != null)
					coordinate.positions [i] = new Vector3 (e.position.x, e.position.y, e.position.z);
				if (e.angle != null)
					coordinate.rotations [i] = Quaternion.Euler (e.angle.x, e.angle.y, e.angle.z);
			}

			return coordinate;
		}

		/// <summary>
		/// Returns the first child group with a mode for this character index, paired with that
		/// mode. When nothing matches or the list is null, it returns a default pair with both
		/// members null, which callers test for.
		/// </summary>
		private static KeyValuePair<Game.BattleBigBossChildData, Game.BattleBigBossChildModeData> FindBigBossChildDataByCharacterIndex (List<Game.BattleBigBossChildData> list, int characterIndex)
		{
			if (list == null)
				return new KeyValuePair<Game.BattleBigBossChildData, Game.BattleBigBossChildModeData> ();

			foreach (var d in list) {
				var modedata = d.modeList.Find (m => m.statusIndex == characterIndex);
				if (modedata != null)
					return new KeyValuePair<Game.BattleBigBossChildData, Game.BattleBigBossChildModeData> (d, modedata);
			}

			return new KeyValuePair<Game.BattleBigBossChildData, Game.BattleBigBossChildModeData> ();
		}

		/// <summary>
		/// Same lookup as the child version, but over big bosses. List.Find gives the first mode in
		/// a boss whose statusIndex matches.
		/// </summary>
		private static KeyValuePair<Game.BattleBigBossData, Game.BattleBigBossModeData> FindBigBossDataByCharacterIndex (List<Game.BattleBigBossData> list, int characterIndex)
		{
			if (list == null)
				return new KeyValuePair<Game.BattleBigBossData, Game.BattleBigBossModeData> ();

			foreach (var d in list) {
				var modedata = d.modeList.Find (m => m.statusIndex == characterIndex);
				if (modedata != null)
					return new KeyValuePair<Game.BattleBigBossData, Game.BattleBigBossModeData> (d, modedata);
			}

			return new KeyValuePair<Game.BattleBigBossData, Game.BattleBigBossModeData> ();
		}

		/// <summary>
		/// Groups non-boss enemies that carry big_boss data with phase 0 or lower into child
		/// groups. Each child gets statusIndex enemyIndex + 10 and a target phase of mob_phase - 1;
		/// for example, mob_phase 1 targets phase 0. With no bosses, the result is empty.
		/// </summary>
		private static List<Game.BattleBigBossChildData> CreateBigBossChildrenData (Dalnomex.Api.QuestStartWavesResponseData data, List<Game.BattleBigBossData> bosses)
		{
			var ret = new List<Game.BattleBigBossChildData> ();
			if (data == null || data.enemies == null || bosses == null || bosses.Count == 0) {
				return ret;
			}

			var bigBossBattlePhaseList = new List<int> ();
			foreach (var bigBoss in bosses) {
				bigBoss.modeList.ForEach (mode => {
					// bb状態なら除外
					if (mode.mode == Game.BigBossMode.DOWN) {
						return;
					}
					// すでに登録済なら除外
					if (bigBossBattlePhaseList.Contains (mode.modeIndex)) {
						return;
					}
					// otherwise
					bigBossBattlePhaseList.Add (mode.modeIndex);
				});
			}
			bigBossBattlePhaseList.Sort ();

			for (int enemyIndex = 0; enemyIndex < data.enemies.Length; ++enemyIndex) {
				var enemyData = data.enemies [enemyIndex];
				if (enemyData == null || enemyData.big_boss == null) {
					continue;
				}
				// Enemies with phase above 0 are the bosses themselves and are handled by
				// CreateBigBossesData.
				if (enemyData.big_boss.phase > 0) {
					continue;
				}
				// phase -> bb_child_data.phase
				// mob_phase -> mode_data_phase
				var phase = enemyData.big_boss.mob_phase - 1;
				var data1 = FindOrAppendBBChildData (ret, phase);
				var modedata = new Game.BattleBigBossChildModeData ();
				modedata.statusIndex = enemyIndex + 10;
				modedata.targetBigBossPhase = phase;
				data1.modeList.Add (modedata);
			}

			return ret;
		}

		/// <summary>
		/// Returns the first group whose last target phase is below mobPhase, or a newly appended
		/// group. Each group therefore holds strictly rising target phases. Example: phases 0, 1,
		/// 0, 1 give group 0 = [0, 1] and group 1 = [0, 1]. A null list returns null.
		/// </summary>
		private static Game.BattleBigBossChildData FindOrAppendBBChildData (List<Game.BattleBigBossChildData> list, int mobPhase)
		{
			if (list == null) {
				return null;
			}

			foreach (var d in list) {
				var p = Utility.GetSafe (d.modeList, d.modeList.Count - 1);
				// A group whose last mode comes back null is reused as well.
				if (p == null || p.targetBigBossPhase < mobPhase) {
					return d;
				}
			}

			var data = new Game.BattleBigBossChildData ();
			// The child index equals the group's position in the list, because groups are only
			// ever appended.
			data.bigBossChildIndex = list.Count;
			data.modeList = new List<Game.BattleBigBossChildModeData> ();
			list.Add (data);
			return data;
		}

		/// <summary>
		/// ビックボスの情報を作成します。
		/// </summary>
		/// <returns>The big bosses data.</returns>
		/// <param name="data">Data.</param>
		private static List<Game.BattleBigBossData> CreateBigBossesData (Dalnomex.Api.QuestStartWavesResponseData data)
		{
			var ret = new List<Game.BattleBigBossData> ();
			if (data == null || data.enemies == null) {
				return ret;
			}

			Game.BattleBigBossData lastBossData = null;
			int lastBossModePhase = 0;
			for (int index = 0; index < data.enemies.Length; ++index) {
				var enemy = data.enemies [index];
				if (enemy.big_boss == null || enemy.big_boss.phase < 1) {
					continue;
				}

				// lastBossModePhase is not reset by the skipped non-boss enemies, so bosses
				// separated by ordinary enemies still join unless the phase drops.
				if (lastBossModePhase > enemy.big_boss.phase) {

					lastBossData = null;
				}
				lastBossModePhase = enemy.big_boss.phase;

				if (lastBossData == null) {
					lastBossData = new Game.BattleBigBossData ();
					lastBossData.bigBossIndex = ret.Count;
					lastBossData.modeList = new List<Game.BattleBigBossModeData> ();
					ret.Add (lastBossData);
				}

				var modeData = new Game.BattleBigBossModeData ();
				// The mode index is the mode's position within its boss, counting from 0, not the
				// server phase value.
				modeData.modeIndex = lastBossData.modeList.Count;
				modeData.maxModeTurn = enemy.big_boss.down_turn;
				modeData.remainModeTurn = enemy.big_boss.down_turn;
				modeData.statusIndex = index + 10;
				// A down_turn of 0 or less casts to mode value 0 and a positive one to 1. For
				// example, down_turn 3 gives mode 1 with three maximum and remaining turns.
				modeData.mode = (Game.BigBossMode)(enemy.big_boss.down_turn <= 0 ? 0 : 1);
				modeData.bgm = enemy.big_boss.bgm;
				lastBossData.modeList.Add (modeData);
			}

			return ret;
		}

		/// <summary>
		/// Creates the enemy data.
		/// </summary>
		/// <returns>The enemy data.</returns>
		/// <param name="characterIndex">Quest.enemies_position の配列index</param>
		/// <param name="positionIndex">Character.Instance.GetIndex (), 独自Indexend </param> 
		public static Game.BattleWaveEnemyData CreateEnemyData (Dalnomex.Api.QuestStartWavesEnemiesResponseData data, int characterIndex, int positionIndex, KeyValuePair<Game.BattleBigBossData, Game.BattleBigBossModeData> bigBoss, KeyValuePair<Game.BattleBigBossChildData, Game.BattleBigBossChildModeData> bigBossChild)
		{
			var enemy = new Game.BattleWaveEnemyData ();
			enemy.enemyId = data.enemy_id;
			enemy.character = CreateBattleEnemyData (data, characterIndex, positionIndex, bigBoss, bigBossChild);
			// Created before the isBoss override and the weaponCoefficients below are applied to
			// the character, so those later changes come after this point.
			enemy.characterBase = Game.BattleCharacterBaseData.CreateFromCharacterData (enemy.character);
			enemy.isBoss = data.is_boss;
			// Any enemy that this check treats as a big boss is marked as a boss on both the wave
			// entry and the character, even if the server's is_boss is false.
			if (Game.BattleUtility.IsBigBossIndex (enemy.character)) {
				//BigBossの条件を厳密にしないとbb子供を正しく計算できないので（bbの子供も問答無用でbb化している）
				enemy.isBoss = true;
				enemy.character.isBoss = true;
			}

			// A null list leaves weaponCoefficients as set when the character was built. Otherwise
			// every listed weapon type gets the same fixed weak coefficient.
			if (data.weak_weapon_types != null) {
				enemy.character.weaponCoefficients = new List<Game.BattleCharacterWeaponCoefficientData> ();
				foreach (int e in data.weak_weapon_types) {
					var c = new Game.BattleCharacterWeaponCoefficientData ();
					c.type = GameEnumExtend.Parse<GameEnum.WeaponType> (e);
					c.value = Game.BattleDefine.BattleParameter.WEAK_WEAPON_COEFFICIENT;
					enemy.character.weaponCoefficients.Add (c);
				
				}
			}
			enemy.rewards = CreateEnemyRewards (data, data.rewards);
			return enemy;
		}

		/// <summary>
		/// Builds the enemy's battle character. data.model is dereferenced directly, so it must be
		/// present. For big bosses and their children, the model index is the statusIndex of the
		/// group's first mode, so all modes share one model; for example, boss modes 12, 13 and 14
		/// all use 12.
		/// </summary>
		private static Game.BattleCharacterData CreateBattleEnemyData (Dalnomex.Api.QuestStartWavesEnemiesResponseData data, int characterIndex, int positionIndex, KeyValuePair<Game.BattleBigBossData, Game.BattleBigBossModeData> bigBoss, KeyValuePair<Game.BattleBigBossChildData, Game.BattleBigBossChildModeData> bigBossChild)
		{
			var character = new Game.BattleCharacterData ();
			character.ai = CreateEnemyAi (data.enemy_ai);
			character.characterSetId = data.model.character_set_id;
			character.motionSetId = data.model.motion_set_id;
			character.height = data.model.height;
			// Example: a non-boss enemy outside any big boss gets rarity 1. The same enemy with
			// is_boss set or in a big boss gets 3.
			character.rarity = !data.is_boss && bigBoss.Key == null ? 1 : 3;
			character.cardType = GameEnum.CardType.ATTACK;
			character.inherences = CreateInherence (data.inherences);
			character.leaderSkills = new List<Game.BattleCharacterSkillData> ();
			character.index = characterIndex;
			character.positionIndex = positionIndex;
			int previewCardResourceCharacterIndex = characterIndex;
			if (bigBoss.Key != null && bigBoss.Value != null) {
				character.bigBossReference.bigBossIndex = bigBoss.Key.bigBossIndex;
				character.bigBossReference.bigBossModeCount = bigBoss.Key.modeList.Count;
				character.bigBossReference.bigBossModeIndex = bigBoss.Value.modeIndex;
				previewCardResourceCharacterIndex = Utility.GetSafe (bigBoss.Key.modeList, 0).statusIndex;
			}
			if (bigBossChild.Key != null && bigBossChild.Value != null) {
				character.bigBossChildReference.bigBossChildIndex = bigBossChild.Key.bigBossChildIndex;
				character.bigBossChildReference.bigBossTargetPhaseCount = bigBossChild.Key.modeList.Count;
				character.bigBossChildReference.bigBossTargetPhaseIndex = bigBossChild.Value.targetBigBossPhase;
				previewCardResourceCharacterIndex = Utility.GetSafe (bigBossChild.Key.modeList, 0).statusIndex;
			}
			character.skills = CreateEnemySkillData (data.skills);
			character.chargeSkillHolder = CreateEnemyChargeSkillData (data.charge_skills);
			character.passiveSkills = new List<Game.BattleCharacterSkillData> ();
			character.level = data.level;
			character.mainParameter = CreateCharacterParameter (data);
			character.modelPartsData = CreateModelPartsData (previewCardResourceCharacterIndex, data);
			character.specialModelPartsData = new Game.BattleCharacterModelPartsData ();
			character.name = data.name;
			character.subParameters = new List<Game.BattleCharacterParameterData> ();
			// Enemies always use HAMMER, matching the weapon in their main parameter.
			character.weaponType = GameEnum.WeaponType.HAMMER;
			character.voices = new List<Game.BattleCharacterVoiceListData> ();
			// The icon is tried in order: enemy icon by resource_icon, then enemy icon by
			// character set id, then card icon by resource_icon. The last choice is kept without
			// an existence check.
			character.resourceIcon = DalnomexResourceDefine.Image.GetEnemyCharcterIcon (data.model.resource_icon);
			if (!Game.BattleUtility.IsAssetBundleExists (character.resourceIcon)) {
				character.resourceIcon = DalnomexResourceDefine.Image.GetEnemyCharcterIcon (data.model.character_set_id);
			}
			if (!Game.BattleUtility.IsAssetBundleExists (character.resourceIcon)) {
				character.resourceIcon = DalnomexResourceDefine.Image.GetCardIcon (data.model.resource_icon);
			}
			// The face follows the same three-step order, ending with the card face.
			character.characterFaceId = DalnomexResourceDefine.Image.GetCharacterFace (data.model.resource_icon);
			if (!Game.BattleUtility.IsAssetBundleExists (character.characterFaceId)) {
				character.characterFaceId = DalnomexResourceDefine.Image.GetCharacterFace (data.model.character_set_id);
			}
			if (!Game.BattleUtility.IsAssetBundleExists (character.characterFaceId)) {
				character.characterFaceId = DalnomexResourceDefine.Image.GetCardFace (data.model.resource_icon);
			}
			character.BuildCheckSumManager ();
			return character;
		}

		/// <summary>
		/// Without hate_rate data, this returns an AI object as its constructor leaves it.
		/// Otherwise the hate weights and the skill selection rate are copied from hate_rate.
		/// </summary>
		private static Game.BattleCharacterAIData CreateEnemyAi (Dalnomex.Api.QuestStartWavesEnemiesEnemyAiResponseData data)
		{
			var ai = new Game.BattleCharacterAIData ();
			if (data == null || data.hate_rate == null) {
				return ai;
			}
			if (data.hate_rate != null) {
				var hate = new Game.BattleCharacterAIHateData ();
				hate.advantageAttributeCharacterHate = data.hate_rate.advantage_attribute_character_hate;
				hate.dangerHealthCharacterHate = data.hate_rate.danger_health_character_hate;
				hate.disadvantageAttributeChracterHate = data.hate_rate.disadvantage_attribute_chracter_hate;
				hate.halfHealthCharacterHate = data.hate_rate.half_health_character_hate;
				hate.sleepingCharacterHate = data.hate_rate.sleeping_character_hate;
				hate.weakeningCharacterHate = data.hate_rate.weakening_character_hate;
				hate.cardTypeHateAttack = data.hate_rate.attack_card_hate;
				hate.cardTypeHateDefense = data.hate_rate.defense_card_hate;
				hate.cardTypeHateHealth = data.hate_rate.health_card_hate;
				hate.cardTypeHateSupport = data.hate_rate.support_card_hate;
				ai.hateRate = hate;
				var skill = new Game.BattleCharacterAISkillData ();
				skill.skillChooseRate = data.hate_rate.skill_select_rate;
				ai.skillRate = skill;
			}
			return ai;
		}

		/// <summary>
		/// Converts the server reward entries, then appends a luna reward when the enemy carries
		/// luna. Rarity starts at 0 and is replaced by a treasure box type from master data when
		/// the lookup succeeds.
		/// </summary>
		private static List<Game.BattleRewardData> CreateEnemyRewards (Dalnomex.Api.QuestStartWavesEnemiesResponseData enemy, Dalnomex.Api.QuestStartWavesEnemiesRewardsResponseData[] rewards)
		{
			var ret = new List<Game.BattleRewardData> ();

			if (rewards != null) {
				foreach (var d in rewards) {
					// Null entries and entries with an empty reward_type are skipped.
					if (d != null && !string.IsNullOrEmpty (d.reward_type)) {
						var drop = new Game.BattleRewardData ();
						drop.quantity = d.quantity;
						drop.rarity = 0;

					
						// get rewardType
						var type = GameEnumExtend.Parse<GameEnum.BattleDropType> (d.reward_type);

						// rewardTypeからドロップ情報を作成する
						switch (type) {
						case GameEnum.BattleDropType.card:
							drop.type = GameEnum.GiftOpenedType.CARD;
							drop.rewardId = d.card_id;
							var query = DalnomexDataManager.GetMaster ().GetCardInfo (d.card_id);
							if (query != null) {
								drop.rarity = (int)GameEnumExtend.GetTreasureBoxTypeByCardRarity (query.rarity);
							}
							ret.Add (drop);
							break;
						case GameEnum.BattleDropType.item:
							drop.type = GameEnum.GiftOpenedType.ITEM;
							drop.rewardId = d.item_id;
							var query1 = DalnomexDataManager.GetMaster ().GetItemInfo (d.item_id);
							if (query1 != null) {
								drop.rarity = (int)GameEnumExtend.GetTreasureBoxTypeByItemRarity (query1.rarity);
							}
							ret.Add (drop);
							break;
						case GameEnum.BattleDropType.key_item:
							drop.type = GameEnum.GiftOpenedType.KEY_ITEM;
							drop.rewardId = d.key_item_id;
							var query2 = DalnomexDataManager.GetMaster ().GetKeyItem (d.key_item_id);
							if (query2 != null) {
								drop.rarity = (int)GameEnumExtend.GetTreasureBoxTypeByKeyItemRarity (query2.rarity);
							}
							ret.Add (drop);
							break;
						// Ability rewards take their rarity from the reward's own rarity string.
						// They set no rewardId.
						case GameEnum.BattleDropType.ability:
							drop.type = GameEnum.GiftOpenedType.ABILITY;
							drop.rarity = (int)GameEnumExtend.GetTreasureBoxTypeByAbilityRarity (GameEnumExtend.Parse<GameEnum.AbilityRarity> (d.rarity));
							ret.Add (drop);
							break;
						// Exchange materials get no master lookup, so their rarity stays 0.
						case GameEnum.BattleDropType.exchange_material:
							drop.type = GameEnum.GiftOpenedType.EXCHANGE_MATERIAL;
							drop.rewardId = d.exchange_material_id;
							ret.Add (drop);
							break;
						// Unrecognized types are logged and not added to the result.
						default:
							Debug.LogError ("UnknownRewordType " + d.type);
							break;
						}
					}
				}
			}

			// Luna is always last and is added only for a positive amount.
			if (enemy != null && enemy.luna > 0) {
				var luna = new Game.BattleRewardData ();
				luna.quantity = enemy.luna;
				luna.type = GameEnum.GiftOpenedType.LUNA;
				luna.rarity = 0;
				luna.rewardId = string.Empty;
				ret.Add (luna);
			}

			return ret;
		}

		/// <summary>
		/// A leader skill is always built at level 1, with every effect marked as main group. The
		/// list has one entry, or none when the card has no resolvable leader skill.
		/// </summary>
		public static List<Game.BattleCharacterSkillData> CreateLeaderSkillData (CardInfo card)
		{
			var skill = CreateSkillDataBase (card.skills.leader, 1, GameEnum.BattleSkillType.LEADER);
			if (skill != null && skill.effects != null) {
				foreach (var effect in skill.effects) {
					effect.isMainGroup = true;
				}
			}
			return CreateSkillDataList (skill);
		}

		private static List<Game.BattleCharacterSkillData> CreatePlayerSkillData (Dalnomex.Api.QuestStartDeckCardsMainResponseData data)
		{
			return CreateActiveSkillData (data.card_id, data.skill_levels.skill1, data.skill_levels.skill2, data.skill_levels.skill3);
		}

		private static List<Game.BattleCharacterSkillData> CreatePlayerSkillData (Dalnomex.Api.QuestStartSupporterMainResponseData data)
		{
			return CreateActiveSkillData (data.card_id, data.skill_levels.skill1, data.skill_levels.skill2, data.skill_levels.skill3);
		}

		/// <summary>
		/// skill0 is always level 1. Null skills are dropped, so later skills move up; for example,
		/// a missing skill2 gives [s0, s1, s3]. The card must exist in master data.
		/// </summary>
		public static List<Game.BattleCharacterSkillData> CreateActiveSkillData (string cardId, int level1, int level2, int level3)
		{
			var query = DalnomexDataManager.GetMaster ().GetCardInfo (cardId);
			return CreateSkillDataList (
				CreateSkillDataBase (query.skills.skill0, 1, GameEnum.BattleSkillType.ACTIVE),
				CreateSkillDataBase (query.skills.skill1, level1, GameEnum.BattleSkillType.ACTIVE),
				CreateSkillDataBase (query.skills.skill2, level2, GameEnum.BattleSkillType.ACTIVE),
				CreateSkillDataBase (query.skills.skill3, level3, GameEnum.BattleSkillType.ACTIVE)
			);
		}

		/// <summary>
		/// Null entries are skipped, but initialIndex keeps the original array position; for
		/// example, [a, null, b] gives initial indices 0 and 2.
		/// </summary>
		private static Game.BattleCharacterChargeSkillHolderData CreateEnemyChargeSkillData (Dalnomex.Api.QuestStartWavesEnemiesChargeSkillsResponseData[] skills)
		{
			var list = new List<Game.BattleCharacterChargeSkillData> ();
			if (skills != null) {
				for (int i = 0; i < skills.Length; ++i) {
					if (skills [i] != null) {
						list.Add (CreateEnemyChargeSkillDataBase (skills [i], i));
					}
				}
			}
			var chargeSkillHolderData = new Game.BattleCharacterChargeSkillHolderData ();
			chargeSkillHolderData.chargeSkills = list;
			return chargeSkillHolderData;
		}

		private static Game.BattleCharacterChargeSkillData CreateEnemyChargeSkillDataBase (Dalnomex.Api.QuestStartWavesEnemiesChargeSkillsResponseData data, int index)
		{
			var skill = new Game.BattleCharacterChargeSkillData ();
			skill.initialIndex = index;
			skill.chargeLimit = data.charge_turn;
			skill.useLimit = data.use_limit;
			// The skill's cooldown from its level data is overwritten with the charge turn count.
			skill.skillData = CreateSkillDataBase (new SkillInfo (data.skill), 1, GameEnum.BattleSkillType.ACTIVE);
			if (skill.skillData != null) {
				skill.skillData.coolDown = data.charge_turn;
			}
			skill.isDisplay = data.is_display;
			skill.usedCount = 0;
			skill.chargeCount = 0;
			return skill;
		}

		/// <summary>
		/// Unlike CreateSkillDataList, nulls from CreateSkillDataBase are kept here, so the list
		/// has one slot for each server skill.
		/// </summary>
		private static List<Game.BattleCharacterSkillData> CreateEnemySkillData (Dalnomex.Api.QuestStartWavesEnemiesSkillsResponseData[] skills)
		{
			var list = new List<Game.BattleCharacterSkillData> ();

			if (skills != null) {
				for (int i = 0; i < skills.Length; ++i) {
					list.Add (CreateSkillDataBase (new SkillInfo (skills [i]), 1, GameEnum.BattleSkillType.ACTIVE));
				}
			}

			return list;
		}

		/// <summary>
		/// Drops null skills. A null params array, which only comes from an explicit null argument,
		/// gives an empty list.
		/// </summary>
		private static List<Game.BattleCharacterSkillData> CreateSkillDataList (params Game.BattleCharacterSkillData[] skills)
		{
			if (skills == null) {
				return new List<Game.BattleCharacterSkillData> ();
			}
			var ret = new List<Game.BattleCharacterSkillData> ();
			foreach (var skill in skills) {
				if (skill != null) {
					ret.Add (skill);
				}
			}
			return ret;
		}

		/// <summary>
		/// An empty id returns null without logging. An id missing from master data is logged, and
		/// null is returned.
		/// </summary>
		private static Game.BattleCharacterSkillData CreateSkillDataBase (string skillId, int level, GameEnum.BattleSkillType type)
		{
			if (string.IsNullOrEmpty (skillId)) {
				return null;
			}
			var query = DalnomexDataManager.GetMaster ().GetSkillInfo (skillId);
			if (query == null) {
				Debug.LogError ("null SkillInfo " + skillId);
				return null;
			}
			return CreateSkillDataBase (query, level, type);
		}

		/// <summary>
		/// Returns null when the skill has no effect data for this level. Icon and motion resource
		/// ids come from the skill's master ids.
		/// </summary>
		private static Game.BattleCharacterSkillData CreateSkillDataBase (SkillInfo skill, int level, GameEnum.BattleSkillType type)
		{
			var effects = skill.GetEffectByLevel (level);
			if (effects == null) {
				return null;
			}
			var skillData = new Game.BattleCharacterSkillData ();
			skillData.skillId = skill.skillId;
			skillData.coolDown = effects.cooldown;
			skillData.description = skill.description;
			skillData.effects = CreateSkillEffectDatas (effects);
			skillData.iconResourceId = DalnomexResourceDefine.Image.GetSkillIcon (skill.iconResourceId);
			skillData.level = level;
			skillData.name = skill.name;
			skillData.resourceId = DalnomexResourceDefine.Motion.GetBattleSkill (skill.resourceId);
			skillData.target = skill.battleTarget;
			skillData.type = type;
			return skillData;
		}

		private static System.Collections.Generic.List<Game.BattleCharacterSkillEffectData> CreateSkillEffectDatas (SkillLevelEffectInfo effects)
		{
			var ret = new List<Game.BattleCharacterSkillEffectData> ();
			if (effects == null || Utility.IsNullOrEmpty (effects.effectList)) {
				return ret;
			}
			foreach (var ef in effects.effectList) {
				if (ef == null) {
					continue;
				}
				var data = new Game.BattleCharacterSkillEffectData ();
				data.isMainGroup = ef.isMainGroup;
				data.probability = ef.probability;
				data.rank = ef.rank;
				data.target = ef.target;
				data.turn = ef.detail.turn;
				data.useCount = ef.detail.effectCount;
				data.registerLimit = ef.targetNum;
				data.useCount = -1;

				data.value = ef.detail.value;
				data.value2 = ef.detail.value2;

				data.valueCap = ef.detail.valueCap;
				// The effect type is kept as the enum's name string.
				data.type = ef.detail.effectType.ToString ();
				data.valueType = ef.detail.valueType;
				data.valueCapType = ef.detail.valueCapType;
				data.targetSkillEffectCondition = ef.detail.targetSkillEffectType;

				ret.Add (data);
			}
			return ret;
		}

		/// <summary>
		/// A null array becomes an empty list, so the result is never null.
		/// </summary>
		public static List<Game.BattleCharacterInherenceData> CreateInherence (string[] inherecens)
		{
			if (inherecens == null) {
				return CreateInherence (new List<string> ());
			}
			return CreateInherence (new List<string> (inherecens));
		}

		/// <summary>
		/// Ids missing from master data are dropped silently. The remaining records are converted
		/// in order.
		/// </summary>
		public static List<Game.BattleCharacterInherenceData> CreateInherence (List<string> inherecens)
		{
			var ret = new List<Game.BattleCharacterInherenceData> ();
			if (inherecens == null || inherecens.Count == 0) {
				return ret;
			}

			var inherences = new List<InherenceInfo> ();
			foreach (var ingerenceId in inherecens) {
				var inh = DalnomexDataManager.GetMaster ().GetInherence (ingerenceId);
				if (inh == null) {
					continue;
				}
				inherences.Add (inh);
			}
			return CreateInherence (inherences);
		}

		/// <summary>
		/// Every record must carry a detail block, because its type and value are read from it.
		/// </summary>
		public static List<Game.BattleCharacterInherenceData> CreateInherence (List<InherenceInfo> inherecens)
		{
			var ret = new List<Game.BattleCharacterInherenceData> ();
			if (inherecens == null || inherecens.Count == 0) {
				return ret;
			}

			foreach (var inherence in inherecens) {
				var d = new Game.BattleCharacterInherenceData ();
				d.name = inherence.name;
				d.probability = inherence.probability;
				d.type = inherence.detail.type;
				d.value = inherence.detail.value;
				ret.Add (d);
			}

			return ret;
		}

		/// <summary>
		/// The main card's parameters are its base values plus its ability bonuses. The ability
		/// critical rate is divided by 10 first, so base 5 and ability 25 give 7.5. The card must
		/// exist in master data.
		/// </summary>
		private static Game.BattleCharacterParameterData CreateCharacterParameter (Dalnomex.Api.QuestStartDeckCardsMainResponseData data)
		{
			var param = data.parameter;
			var abiparam = data.ability_parameter;
			var card = DalnomexDataManager.GetMaster ().GetCardInfo (data.card_id);
			return CreateCharacterParameter (param.attack + abiparam.attack,
				param.defense + abiparam.defense,
				param.accuracy + abiparam.accuracy,
				param.agility + abiparam.agility,
				param.health + abiparam.health,
				param.speed + abiparam.speed,
				param.critical_rate + (abiparam.critical_rate / 10f),
				card.attribute,
				card.character.weaponType);
		}

		/// <summary>
		/// Sub cards use only their base values, with no ability bonus.
		/// </summary>
		private static Game.BattleCharacterParameterData CreateCharacterParameter (Dalnomex.Api.QuestStartDeckCardsSubResponseData data)
		{
			var param = data.parameter;
			var card = DalnomexDataManager.GetMaster ().GetCardInfo (data.card_id);
			return CreateCharacterParameter (param.attack,
				param.defense,
				param.accuracy,
				param.agility,
				param.health,
				param.speed,
				param.critical_rate,
				card.attribute,
				card.character.weaponType);
		}

		private static Game.BattleCharacterParameterData CreateCharacterParameter (Dalnomex.Api.QuestStartSupporterMainResponseData data)
		{
			var param = data.parameter;
			var abiparam = data.ability_parameter;
			var card = DalnomexDataManager.GetMaster ().GetCardInfo (data.card_id);
			// サポート時はAbility, Suub Abiのすべてで計算される。
			return CreateCharacterParameter (param.attack + abiparam.attack,
				param.defense + abiparam.defense,
				param.accuracy + abiparam.accuracy,
				param.agility + abiparam.agility,
				param.health + abiparam.health,
				param.speed + abiparam.speed,
				param.critical_rate + (abiparam.critical_rate / 10f),
				card.attribute,
				card.character.weaponType);
		}

		private static Game.BattleCharacterParameterData CreateCharacterParameter (Dalnomex.Api.QuestStartSupporterSubResponseData data)
		{
			var param = data.parameter;
			var card = DalnomexDataManager.GetMaster ().GetCardInfo (data.card_id);
			return CreateCharacterParameter (param.attack,
				param.defense,
				param.accuracy,
				param.agility,
				param.health,
				param.speed,
				param.critical_rate,
				card.attribute,
				card.character.weaponType);
		}

		/// <summary>
		/// An enemy's attribute is parsed from its string, and its weapon is fixed at HAMMER.
		/// </summary>
		private static Game.BattleCharacterParameterData CreateCharacterParameter (Dalnomex.Api.QuestStartWavesEnemiesResponseData data)
		{
			var param = data.parameter;
			return CreateCharacterParameter (param.attack,
				param.defense,
				param.accuracy,
				param.agility,
				param.health,
				param.speed,
				param.critical_rate,
				GameEnumExtend.Parse<GameEnum.Attribute> (data.attribute),
				GameEnum.WeaponType.HAMMER);
		}

		/// <summary>
		/// Response names are mapped onto battle names: accuracy becomes dexterity and agility
		/// becomes evasion.
		/// </summary>
		private static Game.BattleCharacterParameterData CreateCharacterParameter (int attack, int defense, int accuracy, int agility, int health, int speed, float criticalProbability, GameEnum.Attribute attr, GameEnum.WeaponType weapon)
		{
			var param = new Game.BattleCharacterParameterData ();
			param.attribute = attr;
			param.weapon = weapon;
			param.attack = attack;
			param.defense = defense;
			param.dexterity = accuracy;
			param.evasion = agility;
			param.health = health;
			param.speed = speed;
			param.criticalProbability = criticalProbability;
			return param;
		}

		/// <summary>
		/// Without stage data, the default background is returned and everything else is left as
		/// the constructor sets it. Motion angle and position use the animation values only when
		/// present and not all near zero; otherwise they copy the static angle and center. So (0,
		/// 0, 0) means "same as static", while (0, 90, 0) is used as given.
		/// </summary>
		public static Game.BattleBackgroundData CreateBackgroundData (Dalnomex.Api.QuestStartStageModelResponseData data)
		{
			var backData = new Game.BattleBackgroundData ();
			// 未指定の場合は固定asetを指定する
			backData.backgroundResourceId = DalnomexResourceDefine.Stage.YAJUHANSHO;

			if (data == null) {
				return backData;
			}

			if (data.angle != null) {
				backData.angleX = data.angle.x;
				backData.angleY = data.angle.y;
				backData.angleZ = data.angle.z;
			}
			if (data.position != null) {
				backData.centerPositionX = data.position.x;
				backData.centerPositionY = data.position.y;
				backData.centerPositionZ = data.position.z;
			}

			// animation anble
			bool enableMotionAngle = data.animation_angle != null && !IsZero (data.animation_angle.x, data.animation_angle.y, data.animation_angle.z);
			backData.motionAngleX = !enableMotionAngle ? backData.angleX : data.animation_angle.x;
			backData.motionAngleY = !enableMotionAngle ? backData.angleY : data.animation_angle.y;
			backData.motionAngleZ = !enableMotionAngle ? backData.angleZ : data.animation_angle.z;

			// animation position
			bool enableMotionPosition = data.animation_position != null && !IsZero (data.animation_position.x, data.animation_position.y, data.animation_position.z);
			backData.motionPositionX = !enableMotionPosition ? backData.centerPositionX : data.animation_position.x;
			backData.motionPositionY = !enableMotionPosition ? backData.centerPositionY : data.animation_position.y;
			backData.motionPositionZ = !enableMotionPosition ? backData.centerPositionZ : data.animation_position.z;


			// resource id
			if (!string.IsNullOrEmpty (data.resource_id)) {
				backData.backgroundResourceId = data.resource_id;
			}
			return backData;
		}

		/// <summary>
		/// Mathf.Approximately compares within a small tolerance, so tiny float noise still counts
		/// as zero.
		/// </summary>
		public static bool IsZero (float f)
		{
			return Mathf.Approximately (f, 0.0f);
		}

		public static bool IsZero (float f1, float f2, float f3)
		{
			return IsZero (f1) && IsZero (f2) && IsZero (f3);
		}

		/// <summary>
		/// Handlers that turn a start response into stored battle data. Each returns false on a
		/// null response, a failed save, or a missing resume data check after the save.
		/// </summary>
		public class StartResponseCallbacks
		{
			public static bool OnQuestStart (Dalnomex.Api.QuestStartResponseDto dto)
			{
				if (dto == null) {
					return false;
				}

				// The stage id comes first, and then the rest of the response fills the info.
				var questStartInfo = new QuestStartInfo (dto.stage_id);
				questStartInfo.SetByResponse (dto);

				// 未チュートリアルなら強制的にチュートリアル戦闘にする
				if (!DalnomexDataManager.GetUser ().IsClearTutorial ()) {
					questStartInfo.situation.battleType = GameEnum.BattleType.TUTORIAL;
				}
				DalnomexDataManager.Instance.UpdateQuestStart (questStartInfo);

				var builder = new Game.BattleDataBuilder ();

				if (!DalnomexDataManager.SaveBattleFixedData (builder.Build (questStartInfo))) {
					TalsaRa.LoggerManager.logger.Log (LogType.Error, "DalnomexDataManager.SaveBattleFixedData (new Game.BattleDataBuilder ().Build (questStartInfo)) == false");
					return false;
				}
				// Passing the save is not enough on its own; resume data must also exist afterward
				// for the start to count as successful.
				if (!DalnomexDataManager.HasBattleResumeData ()) {
					TalsaRa.LoggerManager.logger.Log (LogType.Error, "DalnomexDataManager.HasBattleResumeData () == false");
					return false;
				}
				return true;
			}

			public static bool OnArenaStart (Dalnomex.Api.ArenaStartResponseDto dto)
			{
				if (dto == null) {
					return false;
				}
				// Arena starts are keyed by rival id and get no tutorial override.
				var questStartInfo = QuestStartInfo.CreateByRivalId (dto.rival_id).SetByResponse (dto);
				DalnomexDataManager.Instance.UpdateQuestStart (questStartInfo);

				var builder = new Game.BattleDataBuilder ();

				if (!DalnomexDataManager.SaveBattleFixedData (builder.Build (questStartInfo))) {
					TalsaRa.LoggerManager.logger.Log (LogType.Error, "DalnomexDataManager.SaveBattleFixedData (new Game.BattleDataBuilder ().Build (questStartInfo)) == false");
					return false;
				}
				if (!DalnomexDataManager.HasBattleResumeData ()) {
					TalsaRa.LoggerManager.logger.Log (LogType.Error, "DalnomexDataManager.HasBattleResumeData () == false");
					return false;
				}
				return true;
			}

			/// <summary>
			/// A null key is replaced with a new one. In both cases the key is updated with
			/// keyString and returned, so a passed-in key is modified in place.
			/// </summary>
			public static TalsaRa.Proteus.XCacheKey SimpleCacheKeyHandler (TalsaRa.Proteus.XCacheKey key, string keyString)
			{
				key = key ?? new TalsaRa.Proteus.XCacheKey ();
				key.UpdateKey (keyString);
				return key;
			}
		}
	}
}
