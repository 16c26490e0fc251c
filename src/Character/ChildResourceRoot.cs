/*
 * Tracks the child resources attached to one merged character model, keyed by name, and rebuilds
 * flat lists of their renderers, skinned renderers, materials and swing bones. AddChildData
 * parents a child into the model and records it. RemoveIfNoExist prunes children whose names are
 * not in a given list. UpdateCollections then refreshes the combined lists and, in play mode,
 * re-registers the renderers with CSwingManager under the root's model index. Face, animal, body
 * and prop children are also kept in typed properties, where the latest one added of each kind
 * replaces the earlier one.
 */
using System.Collections.Generic;
using UnityEngine;
using CSwing;

namespace Character
{
    public class ChildResourceRoot
    {
        public ChildResourceRoot()
        {
            this._childMap = new Dictionary<string, ChildResourceData>();
        }

        public ChildResourceData root;

        public ChildBodyResourceData body { get; private set; }

        public ChildFaceResourceData face { get; private set; }

        public ChildAnimalResourceData animal { get; private set; }

        public ChildPropResourceData prop { get; private set; }

        public List<CSwingBone> cswings;

        public List<ChildResourceData> children;

        public List<Renderer> renderers;

        public List<SkinnedMeshRenderer> skinRenderers;

        public List<MaterialData> materials;

        private Dictionary<string, ChildResourceData> _childMap;

        public void SetRootData(ChildResourceData data)
        {
            root = data;
        }

        /// <summary>
        /// Parenting depends on the number of bone links. One link attaches the child under that
        /// link's target bone and resets its root bone. Several links attach it to the model
        /// directly. No links make it the root and attach it to the model. The method returns true
        /// on every path.
        /// </summary>
        public bool AddChildData(ChildResourceData data, CharacterMergedModel model)
        {
            var face = data as ChildFaceResourceData;
            var animal = data as ChildAnimalResourceData;
            var body = data as ChildBodyResourceData;
            var prop = data as ChildPropResourceData;
            if (face != null)
                this.face = face;
            else if (animal != null)
                this.animal = animal;
            else if (body != null)
                this.body = body;
            else if (prop != null)
                this.prop = prop;

            // A child with no bone links becomes root, and UpdateCollections later reads its
            // modelIndex.
            if (data.GetBoneLinkList().Count == 0)
                this.root = data;

            data.transform.localPosition = Vector3.zero;
            data.transform.localRotation = Quaternion.identity;

            float resetScale = 1f;
            var boneList = data.GetBoneLinkList();
            //set bone parents
            if (boneList.Count > 0)
            {
                if (boneList.Count == 1)
                {
                    var boneLink = boneList[0];

                    Transform target;

                    target = boneLink.targetBone;
                    model.AddChildWithLocalTransform(data.transform.gameObject, target.gameObject);

                    var rootBone = boneList[0].rootBone;
                    rootBone.localPosition = Vector3.zero;
                    rootBone.localRotation = Quaternion.identity;
                    rootBone.localScale = Vector3.one;

                    // A weapon gets the inverse of the character's height scale; for example, 1.25
                    // gives a local scale of 0.8.
                    if (data.type == ChildResourceType.WEAPON)
                    {
                        resetScale = 1f / model.characterData.heightScale;
                    }
                }
                else if (boneList.Count > 1)
                {
                    model.AddChildWithLocalTransform(data.transform.gameObject);
                }
            }
            else
            {
                model.AddChildWithLocalTransform(data.gameObject);
                // An unlinked child takes the height scale itself, so 1.1 becomes a uniform local
                // scale of 1.1. Multi-link children keep a scale of 1.
                resetScale = model.characterData.heightScale;
            }

            data.transform.localScale = Vector3.one * resetScale;

            // For a duplicate name the first entry is kept; the later child is parented and scaled
            // but not tracked.
            if (!this._childMap.ContainsKey(data.name))
                this._childMap.Add(data.name, data);

            return true;
        }

        /// <summary>
        /// Every tracked child is first unparented with worldPositionStays false, so its local
        /// values become world values. Then each child whose name matches no GameObject in
        /// resources is destroyed, and the rest move into a fresh map. Kept children are left
        /// without a parent by this method.
        /// </summary>
        public void RemoveIfNoExist(List<GameObject> resources)
        {
            var newMap = new Dictionary<string, ChildResourceData>();
            foreach (var pair in this._childMap)
            {
                pair.Value.transform.SetParent(null, false);
            }
            using (var enu = this._childMap.GetEnumerator())
            {
                while (enu.MoveNext())
                {
                    var pair = enu.Current;
                    if (!resources.Exists(g => g.name == pair.Key))
                    {
                        pair.Value.Destroy();
                        GameObject.DestroyImmediate(pair.Value.gameObject);
                    }
                    else
                    {
                        newMap.Add(pair.Key, pair.Value);
                    }
                }
            }
            this._childMap = newMap;
            
        }

        public bool TryGetValue(string key, out ChildResourceData data)
        {
            return this._childMap.TryGetValue(key, out data);
        }

        /// <summary>
        /// Calls Destroy on each non-null tracked child. The map itself keeps its entries.
        /// </summary>
        public void Clear()
        {
            using (var enu = this._childMap.GetEnumerator())
            {
                while (enu.MoveNext())
                {
                    var pair = enu.Current;
                    if (pair.Value != null)
                        pair.Value.Destroy();
                }
            }
        }

        /// <summary>
        /// Existing lists are cleared and refilled rather than replaced, so references held
        /// elsewhere see the new contents. The play-mode registration needs root to be set, because
        /// its modelIndex is read.
        /// </summary>
        public void UpdateCollections()
        {
            #region update collections
            if (this.renderers == null)
                this.renderers = new List<Renderer>();
            else
                this.renderers.Clear();

            if (this.skinRenderers == null)
                this.skinRenderers = new List<SkinnedMeshRenderer>();
            else
                this.skinRenderers.Clear();

            if (this.materials == null)
                this.materials = new List<MaterialData>();
            else
                this.materials.Clear();

            if (this.cswings == null)
                this.cswings = new List<CSwingBone>();
            else
                this.cswings.Clear();

            using (var enu = this._childMap.GetEnumerator())
            {
                while (enu.MoveNext())
                {
                    var pair = enu.Current;

                    this.renderers.AddRange(pair.Value.renderers);
                    this.skinRenderers.AddRange(pair.Value.skinRenderers);
                    this.materials.AddRange(pair.Value.materials);
                    this.cswings.AddRange(pair.Value.cswings);
                }
            }

            if (Application.isPlaying)
            {
                CSwingManager.Instance.ClearRenderers(this.root.modelIndex);
                CSwingManager.Instance.RegisterRenderers(this.renderers, this.root.modelIndex);
            }

            // children mirrors the map values in dictionary enumeration order.
            if (this.children == null)
                this.children = new List<ChildResourceData>(this._childMap.Values);
            else
            {
                this.children.Clear();
                this.children.AddRange(this._childMap.Values);
            }

            #endregion
        }
    }
}
