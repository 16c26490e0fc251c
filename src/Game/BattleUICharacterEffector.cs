/*
 * Keeps scaled visual effects on one battle character in step with a registered set of effect ids.
 * Callers register ids, PlayAll starts each registered id that is not already running, and
 * StopUnregistered stops running effects whose ids were unregistered. _effectIdSet is the wanted
 * set and _idleEffects the running effects by id. Effects arrive asynchronously, so the play
 * callback checks both collections again before keeping one.
 */
namespace Game
{
    using TalsaRa;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class BattleUICharacterEffector : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize; PlayAll does nothing while it is null.
        /// </summary>
        private BattleCharacterInfo _characterInfo;
        private readonly HashSet<string> _effectIdSet = new HashSet<string>();
        /// <summary>
        /// Effects that have started, keyed by id; an id is added only after its effect exists.
        /// </summary>
        private readonly Dictionary<string, CachingEffect> _idleEffects = new Dictionary<string, CachingEffect>();

        private void OnDestroy()
        {
            this._characterInfo = null;
            this._effectIdSet.Clear();
            using (Dictionary<string, CachingEffect>.ValueCollection.Enumerator enumerator = this._idleEffects.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CachingEffect current = enumerator.Current;
                    // Stops every running effect so none outlives this component.
                    current.Stop(true);
                }
            }
        }

        public void Initialize(BattleCharacterInfo characterInfo)
        {
            this._characterInfo = characterInfo;
        }

        public void RegisterEffects(ICollection<string> effectNames)
        {
            if (global::Utility.IsNullOrEmpty<string>(effectNames))
            {
                return;
            }
            using (IEnumerator<string> enumerator = effectNames.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    this.RegisterEffect(enumerator.Current);
                }
            }
        }

        public void RegisterEffect(string effectName)
        {
            this._effectIdSet.Add(effectName);
        }

        public void UnregisterAllEffects()
        {
            this._effectIdSet.Clear();
        }

        public void PlayAll()
        {
            // A dead character gets no new effects.
            if ((this._characterInfo == null) || this._characterInfo.isDie)
            {
                return;
            }
            using (HashSet<string>.Enumerator enumerator = this._effectIdSet.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string current = enumerator.Current;
                    // Running ids are skipped, but a play that was requested and has not reported
                    // yet is not tracked, so a second PlayAll requests it again and the callback
                    // stops the extra one.
                    if (!this._idleEffects.ContainsKey(current))
                    {
                        this._PlayEffect(current);
                    }
                }
            }
        }

        private void _PlayEffect(string effectId)
        {
            BattleUtility.PlayScaledEffect(this._characterInfo, effectId, delegate (bool isSuccess, CachingEffect effect) {
                if (isSuccess)
                {
                    // The id may have been unregistered while the effect loaded; the effect is
                    // then stopped instead of kept.
                    if (!this._effectIdSet.Contains(effectId))
                    {
                        effect.Stop(true);
                    }
                    else if (this._idleEffects.ContainsKey(effectId))
                    {
                        // Another play of the same id finished first, so this duplicate is
                        // stopped.
                        effect.Stop(true);
                    }
                    else
                    {
                        this._idleEffects.Add(effectId, effect);
                    }
                }
            }, 1f);
        }

        public void StopUnregistered()
        {
            // Created only when something must be removed; removal waits until after enumeration,
            // since changing the dictionary during it would throw.
            List<string> list = null;
            using (Dictionary<string, CachingEffect>.Enumerator enumerator = this._idleEffects.GetEnumerator())
            {
                while (true)
                {
                    if (!enumerator.MoveNext())
                    {
                        break;
                    }
                    KeyValuePair<string, CachingEffect> entry = enumerator.Current;
                    if (!this._effectIdSet.Contains(entry.Key))
                    {
                        list = list ?? new List<string>();
                        list.Add(entry.Key);
                        entry.Value.Stop(true);
                    }
                }
            }
            if (list != null)
            {
                list.ForEach(delegate (string id) {
                    this._idleEffects.Remove(id);
                });
            }
        }

        /// <summary>
        /// Stops everything but leaves the registered ids, so a later PlayAll starts them again.
        /// </summary>
        public void StopAll()
        {
            using (Dictionary<string, CachingEffect>.Enumerator enumerator = this._idleEffects.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, CachingEffect> current = enumerator.Current;
                    current.Value.Stop(true);
                }
            }
            this._idleEffects.Clear();
        }
    }
}
