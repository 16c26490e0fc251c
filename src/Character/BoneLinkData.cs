/*
 * Pair of a root bone and a target bone Transform; the constructor chains to this() so the
 * auto-property backing fields are assigned before the setters run.
 */
using UnityEngine;

namespace Character
{
    /**
     * ------------------------------------------------------------
     * Bone Link Data ボーンリンクデータ
     * ------------------------------------------------------------
     */
    public struct BoneLinkData
    {
        public BoneLinkData(Transform rootBone, Transform targetBone) : this()
        {
            this.rootBone = rootBone;
            this.targetBone = targetBone;
        }

        public Transform rootBone { get; private set; }
        public Transform targetBone { get; private set; }
    }
}
