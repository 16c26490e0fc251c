/*
 * Loads battle assets into LoadedSet records, each owning an AssetLoader component added to this
 * object, and serves them through Get methods that return null until their load has finished. The
 * public load methods start coroutines, and callers can yield on the YieldInstruction they return.
 * A key that is already present is never loaded twice, and a set's isLoading flag is the only
 * thing waiters poll. Character and camera motions come from one bundle each and are read asset by
 * asset in enum order, while skill motions and textures are single main assets. The PreDownload
 * methods only fetch catalogue bundles one at a time without loading them, and OnDestroy releases
 * everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Loads and keeps the battle's assets: character motions (one motion set bundle per character,
	/// one MotionDefine per motion type named after it in lower case), camera motions, skill motions,
	/// face / SD / skill icon textures; and downloads ahead what the coming waves will need.
	/// </summary>
	public class BattleResourceManager : MonoBehaviourExtendSingleton<BattleResourceManager>
	{
		/// <summary>
		/// Each member name, lower-cased, is an asset name inside a motion set bundle, so DAMAGE_SP
		/// is looked up as "damage_sp". Every member is requested on each load, so adding a member
		/// adds one asset request per set.
		/// </summary>
		public enum CharacterMotionType
		{
			IDLE,
			APPROACH,
			DAMAGE,
			DAMAGE_SP,
			DAMAGE_FULL,
			DAMAGE_DOWN,
			DAMAGE_DOWN_SP,
			DEAD,
			DOWN,
			SICK,
			BREAK,
			CHANGE,
			REBIRTH,
			WAKE_UP,
			SKILL_ATTACK,
			SKILL_SUPPORT,
			SOULLINK_ATTACK,
			SOUNLINK_CHEER,
		}

		/// <summary>
		/// Lower-cased like the character types: IDLE becomes "idle" in the camera set bundle.
		/// </summary>
		public enum CameraMotionType
		{
			IDLE,
			APPROACH,
		}

		/// <summary>
		/// A loaded bundle and the assets taken from it.
		/// </summary>
		private class LoadedSet<T> where T : UnityEngine.Object
		{
			/// <summary>
			/// Owned by the set and destroyed by _Release. It is null before the first load and
			/// after a release, and LoadCameraMotions uses that to decide whether to start a load.
			/// </summary>
			public AssetLoader loader;
			/// <summary>
			/// True from the start of a load until the completion callback, or until every asset
			/// has been tried. Waiters poll it each frame, and it is also cleared on failure, which
			/// leaves assets empty.
			/// </summary>
			public bool isLoading;
			/// <summary>
			/// Keyed by lower-cased motion name for motion sets, and by the resource id or texture
			/// name itself for single-asset sets.
			/// </summary>
			public readonly Dictionary<string, T> assets = new Dictionary<string, T>();
		}

		// motion set id -> motions by type
		private readonly Dictionary<string, LoadedSet<MotionDefine>> _characterMotions = new Dictionary<string, LoadedSet<MotionDefine>>();
		/// <summary>
		/// The only set kept outside a dictionary. After _Release its loader is null, so the next
		/// LoadCameraMotions loads it again.
		/// </summary>
		private readonly LoadedSet<MotionDefine> _cameraMotions = new LoadedSet<MotionDefine>();
		// skill motion resource id -> motion
		private readonly Dictionary<string, LoadedSet<MotionDefine>> _skillMotions = new Dictionary<string, LoadedSet<MotionDefine>>();
		// texture asset name -> texture
		private readonly Dictionary<string, LoadedSet<Texture2D>> _textures = new Dictionary<string, LoadedSet<Texture2D>>();

		#region motions

		public MotionDefine GetMotionDefine(BattleCharacterInfo character, CharacterMotionType motionType)
		{
			// A missing set, a missing type or a set still loading also yields null, so callers
			// must wait on ReloadRequiredMotions first.
			if (character == null || string.IsNullOrEmpty(character.motionSetId))
			{
				return null;
			}
			LoadedSet<MotionDefine> set;
			MotionDefine motion;
			if (_characterMotions.TryGetValue(character.motionSetId, out set) && set.assets.TryGetValue(_MotionName(motionType), out motion))
			{
				return motion;
			}
			return null;
		}

		public MotionDefine GetMotionDefine(CameraMotionType motionType)
		{
			MotionDefine motion;
			return _cameraMotions.assets.TryGetValue(_MotionName(motionType), out motion) ? motion : null;
		}

		/// <summary>
		/// A skill motion loaded by LoadSkillMotion, by the skill's resource id.
		/// </summary>
		public MotionDefine GetMotionDefine(string resourceId)
		{
			LoadedSet<MotionDefine> set;
			MotionDefine motion;
			// Both lookups use resourceId because _LoadSkillMotion stores the main asset under
			// that same id.
			if (!string.IsNullOrEmpty(resourceId) && _skillMotions.TryGetValue(resourceId, out set) && set.assets.TryGetValue(resourceId, out motion))
			{
				return motion;
			}
			return null;
		}

		/// <summary>
		/// Loads the motion sets of these characters that are not loaded yet, and drops the sets no
		/// character of them uses any more.
		/// </summary>
		public YieldInstruction ReloadRequiredMotions(IEnumerable<BattleCharacterInfo> characters)
		{
			// The hash set merges duplicates, so two characters sharing a motion set id cause one
			// load.
			var required = new HashSet<string>();
			if (characters != null)
			{
				foreach (var character in characters)
				{
					if (character != null && !string.IsNullOrEmpty(character.motionSetId))
					{
						required.Add(character.motionSetId);
					}
				}
			}

			// The keys are copied first because removing from the dictionary while enumerating
			// Keys would throw InvalidOperationException.
			foreach (var motionSetId in new List<string>(_characterMotions.Keys))
			{
				if (!required.Contains(motionSetId))
				{
					_Release(_characterMotions[motionSetId]);
					_characterMotions.Remove(motionSetId);
				}
			}

			// Sets still required are kept untouched and skipped by _LoadCharacterMotions. For
			// example, with {a, b} loaded and {b, c} required, a is released, b is kept and only c
			// is loaded.
			return StartCoroutine(_LoadCharacterMotions(required));
		}

		private IEnumerator _LoadCharacterMotions(IEnumerable<string> motionSetIds)
		{
			var loading = new List<LoadedSet<MotionDefine>>();
			foreach (var motionSetId in motionSetIds)
			{
				if (_characterMotions.ContainsKey(motionSetId))
				{
					continue;
				}
				var set = new LoadedSet<MotionDefine>();
				// The set is added before loading starts, so a second call made during the load
				// sees the key and does not start another load.
				_characterMotions.Add(motionSetId, set);
				// Enum.GetNames gives upper-case names, and _LoadAssets lower-cases each one.
				_LoadAll(set, DalnomexResourceDefine.Motion.GetBattleCharacterMotionSet(motionSetId), Enum.GetNames(typeof(CharacterMotionType)));
				loading.Add(set);
			}
			// All new sets are already loading in parallel, so waiting on them in turn ends when
			// the slowest one finishes.
			foreach (var set in loading)
			{
				while (set.isLoading)
				{
					yield return null;
				}
			}
		}

		public YieldInstruction LoadCameraMotions()
		{
			// When the loader already exists, nothing is started and the returned coroutine only
			// waits on isLoading, ending at once if the set is loaded.
			if (_cameraMotions.loader == null)
			{
				_LoadAll(_cameraMotions, DalnomexResourceDefine.Motion.BATTLE_CAMERA_SET, Enum.GetNames(typeof(CameraMotionType)));
			}
			return StartCoroutine(_WaitLoaded(_cameraMotions));
		}

		/// <summary>
		/// Loads the skill's motion (a bundle named by its resource id holding one MotionDefine of the
		/// same name); onLoaded gets it, or null when there is none.
		/// </summary>
		public YieldInstruction LoadSkillMotion(BattleCharacterSkillInfo skill, Action<MotionDefine> onLoaded)
		{
			return StartCoroutine(_LoadSkillMotion(skill, onLoaded));
		}

		private IEnumerator _LoadSkillMotion(BattleCharacterSkillInfo skill, Action<MotionDefine> onLoaded)
		{
			string resourceId = skill != null ? skill.resourceId : null;
			if (string.IsNullOrEmpty(resourceId))
			{
				// With no skill or no resource id, the callback gets null at once.
				if (onLoaded != null) onLoaded(null);
				yield break;
			}

			LoadedSet<MotionDefine> set;
			// Only the first request for an id creates a loader. Later requests share the same set
			// and wait on its flag.
			if (!_skillMotions.TryGetValue(resourceId, out set))
			{
				set = new LoadedSet<MotionDefine>();
				_skillMotions.Add(resourceId, set);
				set.isLoading = true;
				set.loader = gameObject.AddComponent<AssetLoader>();
				// On failure or a null asset the set stays empty but isLoading is cleared, so
				// waiters resume and onLoaded gets null.
				set.loader.LoadMainAsset<MotionDefine>(resourceId, (isSuccess, motion) =>
				{
					if (isSuccess && motion != null)
					{
						set.assets[resourceId] = motion;
					}
					set.isLoading = false;
				});
			}
			// Unity runs the nested enumerator inside this coroutine until isLoading is false.
			yield return _WaitLoaded(set);

			// The motion is looked up again rather than captured, so a set released during the
			// wait has empty assets and yields null.
			if (onLoaded != null) onLoaded(GetMotionDefine(resourceId));
		}

		public void ReleaseSkillMotion(BattleCharacterSkillInfo skill)
		{
			LoadedSet<MotionDefine> set;
			if (skill != null && !string.IsNullOrEmpty(skill.resourceId) && _skillMotions.TryGetValue(skill.resourceId, out set))
			{
				_Release(set);
				_skillMotions.Remove(skill.resourceId);
			}
		}

		public void ReleaseAllSkillMotions()
		{
			foreach (var set in _skillMotions.Values)
			{
				_Release(set);
			}
			// The dictionary is cleared after the loop, because removing entries inside the
			// foreach would throw.
			_skillMotions.Clear();
		}

		#endregion

		#region textures

		/// <summary>
		/// Loads the faces, SD icons and skill icons of the allies and of the enemies of every wave.
		/// </summary>
		public YieldInstruction LoadAllTexture(BattleFixedInfo fixedInfo)
		{
			// An end of int.MaxValue covers every wave, because _CollectCharacters also stops at
			// the wave count.
			return StartCoroutine(_LoadTextures(_CollectTextureNames(fixedInfo, 0, int.MaxValue)));
		}

		/// <summary>
		/// Loads the faces, SD icons and skill icons of the allies and of the enemies of this wave.
		/// </summary>
		public YieldInstruction LoadAllTexture(BattleFixedInfo fixedInfo, int waveIndex)
		{
			// The exclusive end waveIndex + 1 selects that single wave, and allies are always
			// included.
			return StartCoroutine(_LoadTextures(_CollectTextureNames(fixedInfo, waveIndex, waveIndex + 1)));
		}

		public Texture2D GetCharaFace(BattleCharacterInfo character)
		{
			return character == null ? null : _GetTexture(character.characterFaceId);
		}

		public Texture2D GetCharaSDIcon(BattleFixedInfo fixedInfo, BattleCharacterInfo character)
		{
			return character == null ? null : _GetTexture(character.resourceIcon);
		}

		public Texture2D GetSkillIcon(BattleCharacterSkillInfo skill)
		{
			return skill == null ? null : _GetTexture(skill.resourceIconId);
		}

		private Texture2D _GetTexture(string name)
		{
			LoadedSet<Texture2D> set;
			Texture2D texture;
			if (!string.IsNullOrEmpty(name) && _textures.TryGetValue(name, out set) && set.assets.TryGetValue(name, out texture))
			{
				return texture;
			}
			return null;
		}

		private IEnumerator _LoadTextures(IEnumerable<string> names)
		{
			var loading = new List<LoadedSet<Texture2D>>();
			foreach (var name in names)
			{
				// Each name is requested at most once per manager; an existing entry, even an
				// empty one, is skipped.
				if (_textures.ContainsKey(name))
				{
					continue;
				}
				var set = new LoadedSet<Texture2D>();
				_textures.Add(name, set);
				set.isLoading = true;
				set.loader = gameObject.AddComponent<AssetLoader>();
				// Copied so that each callback stores its texture under its own name.
				string assetName = name;
				set.loader.LoadMainAsset<Texture2D>(assetName, (isSuccess, texture) =>
				{
					if (isSuccess && texture != null)
					{
						set.assets[assetName] = texture;
					}
					set.isLoading = false;
				});
				loading.Add(set);
			}
			foreach (var set in loading)
			{
				yield return _WaitLoaded(set);
			}
		}

		private static HashSet<string> _CollectTextureNames(BattleFixedInfo fixedInfo, int fromWave, int toWave)
		{
			// The hash set merges names, so a face id shared by two characters is loaded once.
			var names = new HashSet<string>();
			foreach (var character in _CollectCharacters(fixedInfo, fromWave, toWave))
			{
				_AddName(names, character.characterFaceId);
				_AddName(names, character.resourceIcon);
				// _CollectSkills adds charge skills, so their icons are loaded too.
				foreach (var skill in _CollectSkills(character))
				{
					_AddName(names, skill.resourceIconId);
				}
			}
			return names;
		}

		#endregion

		#region pre-download

		public YieldInstruction PreDownload3DModels(BattleFixedInfo fixedInfo, int fromWave, int toWave)
		{
			var names = new HashSet<string>();
			// The range is fromWave to toWave - 1; allies are always included.
			foreach (var character in _CollectCharacters(fixedInfo, fromWave, toWave))
			{
				var parts = character.GetModelPartIds();
				if (parts != null)
				{
					foreach (var part in parts)
					{
						_AddName(names, part);
					}
				}
			}
			return StartCoroutine(_PreDownload(names));
		}

		public YieldInstruction PreDownloadMotions(BattleFixedInfo fixedInfo, int fromWave)
		{
			return PreDownloadMotions(fixedInfo, fromWave, true);
		}

		/// <summary>
		/// Downloads the motion sets of the allies and of the enemies from this wave on, and with
		/// includeSkillMotions their skill motions too.
		/// </summary>
		public YieldInstruction PreDownloadMotions(BattleFixedInfo fixedInfo, int fromWave, bool includeSkillMotions)
		{
			var names = new HashSet<string>();
			foreach (var character in _CollectCharacters(fixedInfo, fromWave, int.MaxValue))
			{
				if (!string.IsNullOrEmpty(character.motionSetId))
				{
					// This is the same bundle name _LoadCharacterMotions passes to _LoadAll.
					names.Add(DalnomexResourceDefine.Motion.GetBattleCharacterMotionSet(character.motionSetId));
				}
				if (includeSkillMotions)
				{
					foreach (var skill in _CollectSkills(character))
					{
						// Skill resource ids double as bundle names, since _LoadSkillMotion loads
						// by that id.
						_AddName(names, skill.resourceId);
					}
				}
			}
			// The camera set is always added, even when there are no characters.
			names.Add(DalnomexResourceDefine.Motion.BATTLE_CAMERA_SET);
			return StartCoroutine(_PreDownload(names));
		}

		public YieldInstruction PreDownloadVoices(BattleFixedInfo fixedInfo)
		{
			var names = new HashSet<string>();
			foreach (var character in _CollectCharacters(fixedInfo, 0, int.MaxValue))
			{
				if (character.voice == null)
				{
					continue;
				}
				// Every BattleVoiceScene value is visited, and empty voice entries are skipped.
				foreach (GameEnum.BattleVoiceScene scene in Enum.GetValues(typeof(GameEnum.BattleVoiceScene)))
				{
					foreach (var voice in character.voice.GetVoiceGroup(scene))
					{
						if (!string.IsNullOrEmpty(voice))
						{
							names.Add(DalnomexResourceDefine.Voice.GetAssetName(voice));
						}
					}
				}
			}
			return StartCoroutine(_PreDownload(names));
		}

		public YieldInstruction PreDownloadEffectsAndSes(BattleFixedInfo fixedInfo)
		{
			var names = new HashSet<string>();
			names.Add(DalnomexResourceDefine.Effect.Battle.BATTLE_EFFECT_SET_NAME);
			return StartCoroutine(_PreDownload(names));
		}

		public YieldInstruction PreDownloadTextures(BattleFixedInfo fixedInfo)
		{
			return StartCoroutine(_PreDownload(_CollectTextureNames(fixedInfo, 0, int.MaxValue)));
		}

		public YieldInstruction PreDownloadBgm(BattleFixedInfo fixedInfo)
		{
			var names = new HashSet<string>();
			// The normal battle BGM is always included. A wave's bgmId counts only when hasBgm is
			// set, while bigBossBgm counts whenever it is non-empty.
			names.Add(DalnomexResourceDefine.BGM.Battle.BATTLE_NORMAL01);
			if (fixedInfo != null && fixedInfo.waves != null)
			{
				foreach (var wave in fixedInfo.waves)
				{
					if (wave == null)
					{
						continue;
					}
					if (wave.hasBgm)
					{
						_AddName(names, wave.bgmId);
					}
					_AddName(names, wave.bigBossBgm);
				}
			}
			return StartCoroutine(_PreDownload(names));
		}

		public YieldInstruction PreDownloadSpecialAttackModels(BattleFixedInfo fixedInfo)
		{
			return PreDownloadSpecialAttackModels(_CollectCharacters(fixedInfo, 0, int.MaxValue));
		}

		/// <summary>
		/// Downloads the models these characters change into for their special skill.
		/// </summary>
		public YieldInstruction PreDownloadSpecialAttackModels(IEnumerable<BattleCharacterInfo> characters)
		{
			var names = new HashSet<string>();
			if (characters != null)
			{
				foreach (var character in characters)
				{
					// Null characters and characters with no special skill parts add nothing.
					var parts = character == null ? null : character.GetSpecialSkillModelPartIds();
					if (parts != null)
					{
						foreach (var part in parts)
						{
							_AddName(names, part);
						}
					}
				}
			}
			return StartCoroutine(_PreDownload(names));
		}

		/// <summary>
		/// Downloads the bundles that exist in the catalogue, one after another.
		/// </summary>
		private IEnumerator _PreDownload(IEnumerable<string> names)
		{
			foreach (var name in names)
			{
				// Names missing from the catalogue are skipped, so callers can pass every
				// candidate name.
				if (!BattleUtility.IsAssetBundleExists(name))
				{
					continue;
				}
				bool isDone = false;
				Network.EvviviaConnectionManager.Instance.PreDownloadAssetbundle(name, isSuccess => isDone = true);
				// The next download starts only after this one's callback, so bundles are fetched
				// one at a time.
				while (!isDone)
				{
					yield return null;
				}
			}
		}

		#endregion

		protected override void OnDestroy()
		{
			// Releases skill, character and camera motions and then textures, destroying every
			// loader component before the base class runs its OnDestroy.
			ReleaseAllSkillMotions();
			foreach (var set in _characterMotions.Values)
			{
				_Release(set);
			}
			_characterMotions.Clear();
			_Release(_cameraMotions);
			foreach (var set in _textures.Values)
			{
				_Release(set);
			}
			_textures.Clear();
			base.OnDestroy();
		}

		private static string _MotionName(CharacterMotionType motionType)
		{
			// ToString gives the member name, so DAMAGE_DOWN_SP becomes "damage_down_sp", the same
			// key _LoadAssets stores.
			return motionType.ToString().ToLower();
		}

		private static string _MotionName(CameraMotionType motionType)
		{
			return motionType.ToString().ToLower();
		}

		/// <summary>
		/// Loads a bundle and, from it, the MotionDefine of each name (in lower case).
		/// </summary>
		private void _LoadAll(LoadedSet<MotionDefine> set, string bundleName, string[] names)
		{
			// The flag is set before the loader starts, so a waiter started right after this call
			// already sees true.
			set.isLoading = true;
			set.loader = gameObject.AddComponent<AssetLoader>();
			set.loader.Load(bundleName, isSuccess =>
			{
				// When the bundle fails, the flag is cleared with no assets, so the Get methods
				// return null.
				if (!isSuccess)
				{
					set.isLoading = false;
					return;
				}
				// The assets are loaded in a separate coroutine because the callback itself cannot
				// yield.
				StartCoroutine(_LoadAssets(set, names));
			});
		}

		private IEnumerator _LoadAssets(LoadedSet<MotionDefine> set, string[] names)
		{
			foreach (var each in names)
			{
				string name = each.ToLower();
				bool isDone = false;
				// One asset is loaded at a time. A missing asset is skipped and the remaining
				// names are still tried.
				set.loader.LoadASyncFromAssetBundle<MotionDefine>(name, (isSuccess, motion) =>
				{
					if (isSuccess && motion != null)
					{
						set.assets[name] = motion;
					}
					isDone = true;
				});
				while (!isDone)
				{
					yield return null;
				}
			}
			// The flag is cleared only after every name has been tried.
			set.isLoading = false;
		}

		private static IEnumerator _WaitLoaded<T>(LoadedSet<T> set) where T : UnityEngine.Object
		{
			while (set.isLoading)
			{
				yield return null;
			}
		}

		private void _Release<T>(LoadedSet<T> set) where T : UnityEngine.Object
		{
			// The null check means a second release only clears assets and the flag.
			if (set.loader != null)
			{
				Destroy(set.loader);
				set.loader = null;
			}
			set.assets.Clear();
			// Cleared so that any waiter polling this set resumes.
			set.isLoading = false;
		}

		private static void _AddName(HashSet<string> names, string name)
		{
			if (!string.IsNullOrEmpty(name))
			{
				names.Add(name);
			}
		}

		/// <summary>
		/// The allies and the enemies of waves fromWave .. toWave - 1.
		/// </summary>
		private static List<BattleCharacterInfo> _CollectCharacters(BattleFixedInfo fixedInfo, int fromWave, int toWave)
		{
			var result = new List<BattleCharacterInfo>();
			if (fixedInfo == null)
			{
				return result;
			}
			// Allies are added whatever the wave range.
			if (fixedInfo.characters != null)
			{
				foreach (var character in fixedInfo.characters)
				{
					if (character != null)
					{
						result.Add(character);
					}
				}
			}
			if (fixedInfo.waves != null)
			{
				// The start is clamped to 0 and the end is the smaller of the wave count and
				// toWave. With 3 waves, fromWave 1 and toWave int.MaxValue, waves 1 and 2 are
				// read.
				for (int i = Mathf.Max(fromWave, 0); i < fixedInfo.waves.Count && i < toWave; ++i)
				{
					var wave = fixedInfo.waves[i];
					if (wave == null || wave.enemies == null)
					{
						continue;
					}
					foreach (var enemy in wave.enemies)
					{
						if (enemy != null && enemy.character != null)
						{
							result.Add(enemy.character);
						}
					}
				}
			}
			return result;
		}

		private static List<BattleCharacterSkillInfo> _CollectSkills(BattleCharacterInfo character)
		{
			var result = new List<BattleCharacterSkillInfo>();
			if (character.skills != null)
			{
				result.AddRange(character.skills);
			}
			if (character.chargeSkillHolder != null && character.chargeSkillHolder.chargeSkills != null)
			{
				// Charge skills are unwrapped, and null holders or entries are skipped.
				foreach (var chargeSkill in character.chargeSkillHolder.chargeSkills)
				{
					if (chargeSkill != null && chargeSkill.skill != null)
					{
						result.Add(chargeSkill.skill);
					}
				}
			}
			return result;
		}
	}
}
