/*
 * Swaps every configured part between its original and LOD mesh on demand. Each entry in the
 * serialized _meshes list names a renderer and two meshes. SwitchMesh gives one of the two to the
 * entry's SkinnedMeshRenderer, or, for other renderers, to a MeshFilter on the same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterPartsController : MonoBehaviour
{
    [SerializeField]
    private List<CharacterPartsMeshData> _meshes;

    public void SwitchMesh(CharacterPartsMeshType type)
    {
        if (_meshes != null && _meshes.Count > 0)
        {
            for (int i = 0; i < _meshes.Count; i++)
            {
                var data = _meshes[i];
                var skin = data.renderer as SkinnedMeshRenderer;
                if (skin != null)
                {
                    // Assigning sharedMesh swaps the asset reference for this renderer without
                    // copying the mesh. A null original or lod field is assigned as it is.
                    switch (type)
                    {
                        case CharacterPartsMeshType.ORIGINAL:
                            skin.sharedMesh = data.original;
                            break;
                        case CharacterPartsMeshType.LOD:
                            skin.sharedMesh = data.lod;
                            break;
                    }
                }
                else
                {
                    // A renderer that is neither skinned nor paired with a MeshFilter is left
                    // unchanged.
                    var mesh = data.renderer.GetComponent<MeshFilter>();
                    if (mesh != null)
                    {
                        switch (type)
                        {
                            case CharacterPartsMeshType.ORIGINAL:
                                mesh.sharedMesh = data.original;
                                break;
                            case CharacterPartsMeshType.LOD:
                                mesh.sharedMesh = data.lod;
                                break;
                        }
                    }
                }
            }
        }
    }
}
