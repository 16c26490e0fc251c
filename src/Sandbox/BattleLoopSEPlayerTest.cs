/*
 * Attaches a BattleLoopSEPlayer to this object at startup, registers two battle sound IDs on it
 * and plays them all. After that, disabling the component stops every registered sound and
 * enabling it again plays them again.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Game;
using Game.AttachEffect;
using UnityEngine;

namespace Sandbox
{
    public class BattleLoopSEPlayerTest : MonoBehaviourExtend
    {
        BattleLoopSEPlayer _player;

        IEnumerator Start()
        {
            this._player = WeakAddComponent<BattleLoopSEPlayer>(this);

            this._player.AddSeId(DalnomexResourceDefine.SE.Battle.SELECTED);
            this._player.AddSeId(DalnomexResourceDefine.SE.Battle.GetLoopSeId(AttachEffectType.ATK_UP, 1, 10));

            this._player.PlayAll();

            yield break;
        }

        void OnEnable()
        {
            // Unity calls OnEnable before Start on first activation, so _player is still null at
            // that point and Start does the first PlayAll instead.
            if (this._player != null)
            {
                this._player.PlayAll();
            }
        }

        void OnDisable()
        {
            if (this._player != null)
            {
                this._player.StopAll();
            }
        }

        void Update()
        {
            
        }
    }
}
