/*
 * Shows the arena challenge count as a row of icons: the first power entries of _iconList get the
 * active sprite and the rest get the inactive one.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

/// <summary>右上のアリーナ挑戦可能状態が格納されたオブジェクト</summary>
public class ArenaEnergyBox : MonoBehaviourExtend {

    [SerializeField] private List<UISprite> _iconList;

    /// <summary>アリーナ挑戦可能状態を反映</summary>
    public void SetArenaEnergy(int power)
    {
        for (int i = 0; i < _iconList.Count; i++)
        {
            // Power 2 over four icons lights indices 0 and 1; power 0 or less dims every icon.
            if (i < power)
            {
                _iconList[i].spriteName = "ico_header_arena_genki_active";
            }
            else
            {
                _iconList[i].spriteName = "ico_header_arena_genki_inactive";
            }
        }
    }
}
