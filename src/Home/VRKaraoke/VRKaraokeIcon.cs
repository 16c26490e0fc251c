/*
 * Runs every LateUpdate, also in the editor, and styles a karaoke jacket by how far it sits
 * horizontally from the point where its x plus its parent's x equals zero. The distance divided by
 * screen width drives its scale, brightness, depth and texture shift. Example: with a screen width
 * of 1000 and a summed x of 200, blurValue is 0.2. Scale becomes 1/1.23 ≈ 0.81, color 1 − 0.3048 ≈
 * 0.70, depth 100 − 2 = 98 with the NEW badge at 99, and the texture shifts to −(4^1.532) ≈ −8.4.
 */
using UnityEngine;
using TalsaRa;

namespace Home.VRKaraoke
{
	[ExecuteInEditMode]
	public class VRKaraokeIcon : MonoBehaviour
	{
		private const float DEFAULT_POSITION	= 0.0f;
		private const float SCALE_RATE			= 1.15f;
		private const float DEPTH_RATE			= 11.5f;
		private const float MOVE_RATE			= 7.66f;
		private const float COLOR_RATE			= 1.524f;
		private const float MOVE_DISTANCE		= 4.0f;
		private const int MAX_DEPTH				= 100;

		[SerializeField] private TextureAssetLoader _loader;
		[SerializeField] private UISprite _new;

		public string karaokeId		{ get; private set; }

		private Transform _parent;
		/// <summary>
		/// The parent is looked up once and then cached.
		/// </summary>
		private Transform parent
		{
			get {
				if(this._parent == null) {
					this._parent = this.transform.parent;
				}
				return this._parent;
			}
		}

		public void Setup(string karaokeId, string textureName, bool isNew)
		{
			// Returns early on an empty id or texture name, leaving any previous karaokeId
			// unchanged.
			if(string.IsNullOrEmpty(karaokeId) == true || string.IsNullOrEmpty(textureName) == true) { return; }

			this.karaokeId = karaokeId;

			this._loader.LoadAsset(textureName);
			this._loader.tweenEnable = false;

			_new.gameObject.SetActive(isNew);
		}

		void LateUpdate()
		{
			this.CalcStatusByPosition();
		}

		private void CalcStatusByPosition()
		{
			var localPos = this.transform.localPosition;
			var sumPosX	= localPos.x + this.parent.localPosition.x;
			var offsetX = DEFAULT_POSITION - sumPosX;
			var blurValue = Mathf.Abs(offsetX) / ScreenManager.ScreenSize.x;
			this.transform.localScale = Vector3.one * (1 / (blurValue * SCALE_RATE + 1.0f));

			if (this._loader != null)
			{
				var posX = (offsetX / ScreenManager.ScreenSize.x) * MOVE_RATE;
				// Raising MOVE_DISTANCE to the scaled offset makes the shift grow rapidly with
				// distance while keeping the sign of the offset.
				posX = (Mathf.Sign(posX) * Mathf.Pow(MOVE_DISTANCE, Mathf.Abs(posX)));
				this._loader.texture.transform.localPosition = new Vector3(posX, 0, 0);

				// カラー設定
				var val = 1.0f - (blurValue * COLOR_RATE);
				Color color = new Color(val, val, val);
				this._loader.texture.color = color;
				_new.color = color;

				// 深度設定
				var depth = MAX_DEPTH - (int)(blurValue * DEPTH_RATE);
				_loader.texture.depth = depth;
				// The badge is placed one depth above the jacket so it always draws on top of it.
				_new.depth = depth + 1;
			}
		}
	}
}
