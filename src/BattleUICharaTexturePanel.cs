/*
 * Holds the ally and enemy character textures for a battle and sends one character's info to the
 * side it belongs to, while the other side is cleared.
 */
using UnityEngine;
using Game;

public class BattleUICharaTexturePanel : MonoBehaviour
{
    public Game.BattleUICharaTexture AllyTexture
    {
        get
        {
            return _allyTexture;
        }
    }

    public Game.BattleUICharaTexture EnemyTexture
    {
        get
        {
            return _enemyTexture;
        }
    }

    public Vector3 AllyTexturePosition
    {
        get
        {
            // Unity's object truth test is false for an unassigned or destroyed texture, so these
            // position getters return Vector3.zero instead of throwing.
            return _allyTexture ? _allyTexture.transform.position : Vector3.zero;
        }
    }

    public Vector3 EnemyTexturePosition
    {
        get
        {
            return _enemyTexture ? _enemyTexture.transform.position : Vector3.zero;
        }
    }

    [SerializeField] Game.BattleUICharaTexture _allyTexture;
    [SerializeField] Game.BattleUICharaTexture _enemyTexture;

    public void SetVisibility(bool isVisible)
    {
        _allyTexture.SetVisibility(isVisible);
        _enemyTexture.SetVisibility(isVisible);
    }

    public void SetTexture(Game.BattleCharacterInfo info )
    {
        // A null info leaves both textures as they are.
        if (info == null) return;

        // Exactly one side gets the info and the other gets null, so the two textures never show
        // characters at the same time.
        if (info.isUser)
        {
            AllyTexture.SetTexture(info);
            EnemyTexture.SetTexture(null);
        }
        else
        {
            AllyTexture.SetTexture(null);
            EnemyTexture.SetTexture(info);
        }
    }
}
