/*
 * Exposes a serialized child object as the attach point for the enhance animation's card.
 */
using UnityEngine;

namespace Home.Card
{
    public class CardEnhanceAnimationCardTarget: MonoBehaviour
    {
        [SerializeField]
        private GameObject _target;

        public GameObject target
        {
            get
            {
                return _target;
            }
        }
    }
}
