/*
 * Keeps a set of looping battle sound-effect ids taken from characters' non-permanent attach
 * effects, loads each clip once, and replays every loaded clip back to back by rescheduling it
 * after each play. _seEntries is the wanted set, _loadedClips caches the loader and clip for each
 * id, and _loadingSeIds holds loads in flight so a second PlayAll does not request the same id
 * twice. _playingLayers and _delayCalls record what StopAll must stop and cancel. The expected
 * order is SetupByBattleCharacters or AddSeId, then PlayAll, then ReleaseUnuses, which
 * PlayByBattleCharacters performs in one call.
 */
namespace Game
{
    using TalsaRa;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class BattleLoopSEPlayer : MonoBehaviour
    {
        /// <summary>
        /// Ids wanted now; rebuilt by SetupByBattleCharacters and read by _PlayLoops and
        /// ReleaseUnuses.
        /// </summary>
        private readonly HashSet<string> _seEntries = new HashSet<string>();
        /// <summary>
        /// Loaded clips by id, each stored with the AssetLoader it came from; ReleaseUnuses
        /// destroys that loader once the id leaves the wanted set.
        /// </summary>
        private readonly Dictionary<string, Tuple<AssetLoader, AudioClip>> _loadedClips = new Dictionary<string, Tuple<AssetLoader, AudioClip>>();
        /// <summary>
        /// SoundManager layers currently playing a clip, kept so StopAll can stop them.
        /// </summary>
        private readonly HashSet<int> _playingLayers = new HashSet<int>();
        /// <summary>
        /// Ids of scheduled replays, cancelled by StopAll so a loop does not restart after
        /// stopping.
        /// </summary>
        private readonly HashSet<int> _delayCalls = new HashSet<int>();
        /// <summary>
        /// Ids whose load was requested but has not reported yet; a finishing load keeps its clip
        /// only if its id is still here.
        /// </summary>
        private readonly HashSet<string> _loadingSeIds = new HashSet<string>();

        public void PlayByBattleCharacters(ICollection<BattleCharacterInfo> characters)
        {
            // StartCoroutine runs _PlayLoops up to its first yield, so its new loads are already
            // in _loadingSeIds when ReleaseUnuses runs, and they survive because their ids are
            // wanted.
            this.SetupByBattleCharacters(characters);
            this.PlayAll();
            this.ReleaseUnuses();
        }

        public void SetupByBattleCharacters(ICollection<BattleCharacterInfo> characters)
        {
            // Clearing first drops ids from characters no longer passed in, which ReleaseUnuses
            // then uses to free their clips; null or empty input leaves the set empty.
            this._seEntries.Clear();
            if (global::Utility.IsNullOrEmpty<BattleCharacterInfo>(characters))
            {
                return;
            }
            using (IEnumerator<BattleCharacterInfo> enumerator = characters.GetEnumerator())
            {
                while (true)
                {
                    if (!enumerator.MoveNext())
                    {
                        break;
                    }
                    BattleCharacterInfo current = enumerator.Current;
                    using (IEnumerator<global::Game.AttachEffect.AttachEffectBase> effectEnumerator = current.attachEffects.GetEnumerator())
                    {
                        while (true)
                        {
                            if (!effectEnumerator.MoveNext())
                            {
                                break;
                            }
                            global::Game.AttachEffect.AttachEffectBase effect = effectEnumerator.Current;
                            // Permanent effects get no loop sound.
                            if (effect.isPermanent)
                            {
                                continue;
                            }
                            // Several effects can map to the same id, and the set keeps one copy.
                            string loopSeId = DalnomexResourceDefine.SE.Battle.GetLoopSeId(effect.sourceType, effect.unsignedRank, effect.signedEffectValue);
                            this._seEntries.Add(loopSeId);
                        }
                    }
                }
            }
            // Empty and null ids are removed after the loop, so neither reaches a load in
            // _PlayLoops.
            this._seEntries.Remove(string.Empty);
            this._seEntries.Remove(null);
        }

        /// <summary>
        /// Adds to the current set without clearing it; the next SetupByBattleCharacters discards
        /// the added id.
        /// </summary>
        public void AddSeId(string seId)
        {
            this._seEntries.Add(seId);
        }

        public void ReleaseUnuses()
        {
            // Keys are collected first because removing from _loadedClips while enumerating it
            // would throw.
            List<string> list = new List<string>();
            using (Dictionary<string, Tuple<AssetLoader, AudioClip>>.Enumerator enumerator = this._loadedClips.GetEnumerator())
            {
                KeyValuePair<string, Tuple<AssetLoader, AudioClip>> entry;
                while (enumerator.MoveNext())
                {
                    entry = enumerator.Current;
                    if (!this._seEntries.Contains(entry.Key))
                    {
                        list.Add(entry.Key);
                    }
                }
            }
            using (List<string>.Enumerator enumerator2 = list.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    string current = enumerator2.Current;
                    // Destroys the loader stored with the clip, then drops the entry.
                    UnityEngine.Object.Destroy(this._loadedClips[current].Item1);
                    this._loadedClips.Remove(current);
                }
            }
            // Dropping pending ids that are no longer wanted makes any such load still in flight
            // discard its result when it arrives, since its id is no longer found there.
            this._loadingSeIds.RemoveWhere(id => !this._seEntries.Contains(id));
        }

        public void PlayAll()
        {
            // Stopping first keeps a second PlayAll from running two loops of the same clip.
            this.StopAll();
            base.StartCoroutine(this._PlayLoops());
        }

        public void StopAll()
        {
            using (HashSet<int>.Enumerator enumerator = this._delayCalls.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int current = enumerator.Current;
                    DelayCaller.CancelCall(new int?(current));
                }
            }
            this._delayCalls.Clear();
            using (HashSet<int>.Enumerator enumerator2 = this._playingLayers.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    int current = enumerator2.Current;
                    SoundManager.StopSE(current);
                }
            }
            this._playingLayers.Clear();
        }

        private void _PlayLoop(Tuple<AssetLoader, AudioClip> audioTuple)
        {
            // A negative layer means nothing played; no replay is scheduled then, so that clip's
            // loop ends.
            int playedLayer = SoundManager.PlaySE(audioTuple.Item2);
            if (playedLayer < 0)
            {
                return;
            }
            this._playingLayers.Add(playedLayer);
            // The replay is scheduled one clip length later, so a 2.5-second clip restarts every
            // 2.5 seconds, possibly on a different layer each time.
            float time = audioTuple.Item2.length;
            int? delayCallId = DelayCaller.DelayCall(time, delegate {
                this._playingLayers.Remove(playedLayer);
                this._PlayLoop(audioTuple);
            });
            if (delayCallId != null)
            {
                this._delayCalls.Add(delayCallId.Value);
                // A second call with the same delay removes the id from _delayCalls after the
                // first has fired, so the set holds only pending calls.
                DelayCaller.DelayCall(time, delegate {
                    this._delayCalls.Remove(delayCallId.Value);
                });
            }
        }

        private IEnumerator _PlayLoops()
        {
            // Captured by the load callbacks and decremented in each, so the wait below ends once
            // as many callbacks have run as loads were requested.
            int loadingCount = 0;
            using (HashSet<string>.Enumerator enumerator = this._seEntries.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string se = enumerator.Current;
                    // Skips clips already loaded and loads still in flight; HashSet.Add returning
                    // false marks the latter.
                    if (this._loadedClips.ContainsKey(se))
                    {
                        continue;
                    }
                    if (!this._loadingSeIds.Add(se))
                    {
                        continue;
                    }
                    loadingCount++;
                    BattleUtility.LoadSE(this, se, delegate (global::Tuple<string, AssetLoader, AudioClip> loaded) {
                        loadingCount--;
                        // A failed load, or one whose id ReleaseUnuses removed while it was
                        // loading, is discarded and its loader destroyed.
                        if ((loaded.Item3 == null) || !this._loadingSeIds.Remove(loaded.Item1))
                        {
                            if (loaded.Item2 != null)
                            {
                                UnityEngine.Object.Destroy(loaded.Item2);
                            }
                            return;
                        }
                        this._loadedClips.Add(loaded.Item1, new Tuple<AssetLoader, AudioClip>(loaded.Item2, loaded.Item3));
                    });
                }
            }
            // WaitWhile checks every frame; with nothing to load it passes at once.
            yield return new WaitWhile(() => loadingCount > 0);
            // Plays every cached clip, including those loaded by earlier calls, not only the ones
            // loaded just now.
            using (Dictionary<string, Tuple<AssetLoader, AudioClip>>.ValueCollection.Enumerator enumerator2 = this._loadedClips.Values.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    Tuple<AssetLoader, AudioClip> audio = enumerator2.Current;
                    this._PlayLoop(audio);
                }
            }
        }
    }
}
