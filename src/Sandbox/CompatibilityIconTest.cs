/*
 * After a 0.2 second delay, sets each of four CompatibilityIcon references to a different
 * compatibility value (GOOD, BAD, NORMAL, NONE), all with false as the second argument, so the
 * icons can be compared side by side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sandbox
{
    [RequireComponent(typeof(UIGrid))]
    public class CompatibilityIconTest : MonoBehaviour
    {
        public UIAtlas atlas;

        public Game.CompatibilityIcon goodIcon;
        public Game.CompatibilityIcon badIcon;
        public Game.CompatibilityIcon normalIcon;
        public Game.CompatibilityIcon noneIcon;

        protected virtual IEnumerator Start()
        {
            yield return new WaitForSeconds(0.2f);

            goodIcon.SetCompatibility(GameEnum.Compatibility.GOOD, false);
            badIcon.SetCompatibility(GameEnum.Compatibility.BAD, false);
            normalIcon.SetCompatibility(GameEnum.Compatibility.NORMAL, false);
            noneIcon.SetCompatibility(GameEnum.Compatibility.NONE, false);
        }
    }
}
