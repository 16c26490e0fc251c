/*
 * Serializable pair tying a bone Transform to an integer index, set by the constructor and exposed
 * only through read-only getters.
 */
using UnityEngine;

namespace Character
{
    /**
     * ------------------------------------------------------------
     * Bone Data ボーンデータクラス
     * ------------------------------------------------------------
     */
    [System.Serializable]
    public struct BoneData
    {
        /// <summary>
        /// SerializeField lets Unity store these private fields.
        /// </summary>
        [SerializeField] private int _index;
        [SerializeField] private Transform _transform;

        public BoneData(int index, Transform transform)
        {
            _index = index;
            _transform = transform;
        }

        public int index { get { return _index; } }
        public Transform transform { get { return _transform; } }
    }
}
