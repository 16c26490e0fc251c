/*
 * Pairs one renderer with its original and LOD meshes for CharacterPartsController's list.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterPartsMeshData
{
    public Renderer renderer;
    public Mesh original;
    public Mesh lod;    
}
