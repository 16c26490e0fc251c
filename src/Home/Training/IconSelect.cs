/*
 * Places four corner sprites around an icon at symmetric offsets from its centre. The offsets come
 * either from one of two fixed presets or from a pixel size that the caller passes in.
 */
using UnityEngine;

namespace Home.Training
{
	public class IconSelect : MonoBehaviour
	{
		/// <summary>
		/// アイコンサイズ
		/// </summary>
		public enum SIZE
		{
			S,
			L
		}

		[SerializeField]
		private UISprite _leftTop, _leftBottom, _rightTop, _rightBottom;

		/// <summary>
		/// Small preset: each corner sits 54 units from the centre on both axes.
		/// </summary>
		private readonly Vector3 LeftTopS = new Vector3(-54, 54);
		private readonly Vector3 LeftBottomS = new Vector3(-54, -54);
		private readonly Vector3 RightTopS = new Vector3(54, 54);
		private readonly Vector3 RightBottomS = new Vector3(54, -54);

		/// <summary>
		/// The large preset only defines bottom corners, so the top corners keep whatever positions
		/// they already had.
		/// </summary>
		private readonly Vector3 LeftBottomL = new Vector3(-58.5f, -95);
		private readonly Vector3 RightBottomL = new Vector3(61.5f, -95);


		/// <summary>
		/// 決まったサイズ
		/// </summary>
		/// <param name="size"></param>
		public void SetSize(SIZE size)
        {
			switch (size)
            {
				case SIZE.S:
					_leftTop.transform.localPosition = LeftTopS;
					_leftBottom.transform.localPosition = LeftBottomS;
					_rightTop.transform.localPosition = RightTopS;
					_rightBottom.transform.localPosition = RightBottomS;
					break;
				case SIZE.L:
					// Only the bottom pair moves here. After an earlier S call the top corners
					// stay at (±54, 54).
					_leftBottom.transform.localPosition = LeftBottomL;
					_rightBottom.transform.localPosition = RightBottomL;
					break;
			}
		}

        /// <summary>
        /// ピクセル指定のサイズ
        /// </summary>
        /// <param name="size"></param>
		public void SetSize(Vector2 size)
        {
			// 31はアイコン自体の大きさ
			float w = (size.x - 31) / 2.0f;
			// Example: size (200, 150) gives w = 84.5 and h = 59.5, so the corners land at (±84.5,
			// ±59.5). Sizes under 31 make the offsets negative and mirror each corner across the
			// centre.
			float h = (size.y - 31) / 2.0f;

			_leftTop.transform.localPosition = new Vector3(-w, h, 0);
            _leftBottom.transform.localPosition = new Vector3(-w, -h, 0);
            _rightTop.transform.localPosition = new Vector3(w, h, 0);
            _rightBottom.transform.localPosition = new Vector3(w, -h, 0);
        }
    }
}
