/*
 * Base for stage-transition effects: the object stays inactive except while Switch runs, which
 * activates it and starts the subclass's _StartSwitch coroutine, returning it so callers can wait
 * on it.
 */
using System.Collections;
using UnityEngine;

using TalsaRa;

namespace Game
{
    public abstract class StageSwicthLogicBase : MonoBehaviourExtend
    {
        protected virtual void Awake()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Activation must come first because Unity cannot start a coroutine on an inactive object;
        /// a destroyed instance returns null instead.
        /// </summary>
        public YieldInstruction Switch(BattleStage.StageEntity from, BattleStage.StageEntity to)
        {
            if (this == null)
            {
                return null;
            }
            gameObject.SetActive(true);
            return StartCoroutine(_StartSwitch(from, to));
        }

        protected abstract IEnumerator _StartSwitch(BattleStage.StageEntity from, BattleStage.StageEntity to);

        public virtual void Abort()
        {
            if (this == null)
            {
                return;
            }
            gameObject.SetActive(false);
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
