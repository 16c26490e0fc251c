/*
 * A tips text block whose height is its printed text height plus 14-unit margins above and below.
 */
using UnityEngine;

namespace Home.Event
{
	public class LoseTips : TalsaRa.MonoBehaviourExtend {
		private const int TOP_MARGIN = 14;
		private const int BOTTOM_MARGIN = 14;

		[SerializeField]
		protected UILabel textBox = null;

		[SerializeField]
		protected DalnomexLabelColor colorCon = null;

		public int Height {
			get {
				// A printed height of 40.3 rounds up to 41, giving 41 + 28 = 69.
				return Mathf.CeilToInt(textBox.printedSize.y) + TOP_MARGIN + BOTTOM_MARGIN;
			}
		}

		public static LoseTips Create(LoseTips prefab, string tipsStr) {
			var inst = LoseTips.Instantiate(prefab);
			inst.textBox.text = tipsStr;

			return inst;
		}

		public void SetVerticalAnchor(Transform trans, int pos) {
			float newPos = pos * -1f;
			// The text starts 14 below pos and ends at pos plus Height, which leaves the bottom
			// margin; pos 100 with height 69 gives -114 and -169.
			textBox.topAnchor.Set(trans, 1f, newPos - TOP_MARGIN);
			textBox.bottomAnchor.Set(trans, 1f, newPos - Height);
		}
	}
}
