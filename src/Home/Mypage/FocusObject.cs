/*
 * Holds one focus candidate, either a character controller or a VR icon, with a dot value and a
 * position. Whichever constructor runs sets one of the two references and leaves the other null.
 */
using UnityEngine;

namespace Home.Mypage {
	public class FocusObject {
		public FocusObject(CharacterModelController chara, float dot, Vector3 position) {
			this.chara = chara;
			this.dot = dot;
			this.position = position;
		}

        public FocusObject(MypageVRIcon icon, float dot, Vector3 position) {
            this.icon = icon;
            this.dot = dot;
            this.position = position;
        }

		public CharacterModelController chara = null;
        public MypageVRIcon icon = null;
		public float dot = 0;
		public Vector3 position = Vector3.zero;
	}
}
