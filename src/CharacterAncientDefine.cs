/*
 * Asset holding the noise texture used by the Ancient shader override.
 */
using UnityEngine;

public class CharacterAncientDefine : ScriptableObject {
    public Texture2D noizeTex;
}
