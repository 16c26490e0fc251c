/*
 * Turns on a CharacterOverdraw of blueTexture while the anchor's local Y is below minY. It scrolls
 * the texture's vertical offset from blueMinY toward blueMaxY as the anchor moves from minY down
 * to maxY, and turns the overdraw off otherwise. The check runs every LateUpdate.
 */
using UnityEngine;
using TalsaRa;

namespace Character
{
	public class CharacterFaceBlue : MonoBehaviourExtend
	{
		[Header("通常はctrl_BlueMaskを指定してください")]
		public Transform anchor;
		[Header("青ざめ用Texture")]
		public Texture2D blueTexture;
		public Vector2 tiling = new Vector2(1, 2);
		public CharacterOverdraw.Data[] data;
		public float minY = 0.15f;
		public float maxY;
		public float blueMinY;
		public float blueMaxY;

		private CharacterOverdraw _overdraw;

		void Awake()
		{
			_overdraw = WeakAddComponent<CharacterOverdraw>(gameObject);
		}


		void LateUpdate()
		{
			if (_overdraw == null || anchor == null || blueTexture == null) return;

			Vector3 pos = anchor.localPosition;
			// The small epsilon keeps a Y equal to minY in the off branch.
			if (pos.y < minY - 0.00001f) {
				_overdraw.EnableOverdraw(blueTexture, data);
				// maxY is the lower clamp bound, so it is expected to be below minY.
				pos.y = Mathf.Clamp(pos.y, maxY, minY);
				// 0-1に変換
				float delta = (minY - pos.y) / (minY - maxY);
				// e.g. minY 0.15, maxY 0.05 and y 0.10 give delta (0.15 - 0.10) / 0.10 = 0.5,
				// halfway between blueMinY and blueMaxY.
				_overdraw.offset = new Vector2(0, Mathf.Lerp(blueMinY, blueMaxY, delta));
				_overdraw.tiling = tiling;
			} else {
				_overdraw.DisableOverdraw(blueTexture);
			}
		}
	}
}
