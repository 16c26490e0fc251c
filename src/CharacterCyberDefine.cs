/*
 * Asset holding line and noise textures for a cyber-style effect.
 */
using UnityEngine;

public class CharacterCyberDefine : ScriptableObject {
    public Texture2D lineTexture;
    public Texture2D noiseTexture;
}
