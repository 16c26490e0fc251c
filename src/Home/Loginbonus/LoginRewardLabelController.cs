/*
 * Centres a reward message between side labels: the message goes into both middle labels, and the
 * side labels move out symmetrically by half of how far its printed width exceeds 296.
 */
using UnityEngine;

namespace Home.Loginbonus{
	public class LoginRewardLabelController : MonoBehaviour {
		
		private const float BASE_WIDTH = 296;

		[SerializeField]
		private UILabel _ui2_1 = null;

		[SerializeField]
		private UILabel _ui2_2 = null;
		
		[SerializeField]
		private UILabel _ui2_3 = null;

		[SerializeField]
		private UILabel _ui2_1_2 = null;

		[SerializeField]
		private UILabel _ui2_2_2 = null;
		
		[SerializeField]
		private UILabel _ui2_3_2 = null;


		public void SetData(string reward){
			_ui2_2.text = reward;
			_ui2_2_2.text = reward;

			Vector2 rewardPrintedSize = _ui2_2.printedSize;

			// E.g. a printed width of 356 gives 30, putting the left labels at x = -30 and the
			// right at x = 30; a narrower message gives a negative offset and pulls them inward.
			float offsetX = (rewardPrintedSize.x - BASE_WIDTH) / 2;

			__SetOffset (_ui2_1.transform, -offsetX);
			__SetOffset (_ui2_1_2.transform, -offsetX);

			__SetOffset (_ui2_3.transform, offsetX);
			__SetOffset (_ui2_3_2.transform, offsetX);
		}

		private void __SetOffset(Transform transform, float offset){
			Vector3 vector3 = transform.localPosition;
			vector3.x = offset;
			transform.localPosition = vector3;
		}
	}
}
