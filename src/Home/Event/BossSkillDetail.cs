/*
 * Shows one boss skill as an icon, a name and a description, and sizes its container to fit the
 * wrapped description text. Create instantiates the prefab and runs Setup. The owner then anchors
 * it with SetVerticalAnchor using Height, which is only correct after Setup has resized the
 * container.
 */
using TalsaRa;
using UnityEngine;
using Dalnomex;

namespace Home.Event
{
	/// <summary>
	/// 大ボス情報のスキルについて詳しく表示するコンテンツ
	/// </summary>
	public class BossSkillDetail : MonoBehaviourExtend
	{
		const int MIN_HEIGHT = 114;

		#region serialize members

		[SerializeField]
		UIWidget container;
		[SerializeField]
		UIWidget thumb;
		[SerializeField]
		UILabel skillName;
		[SerializeField]
		UILabel detail;
		[SerializeField]
		UISprite topLine;

		#endregion

		DalnomexThumbnailController _thumbCon;

		/// <summary>
		/// 縦幅
		/// </summary>
		public int Height { get { return this.container.height; } }

		/// <summary>
		/// 作成.
		/// </summary>
		/// <param name="prefab">プレハブ</param>
		/// <param name="resourceId">アイコンのResourceId</param>
		/// <param name="name">スキル名</param>
		/// <param name="description">スキルの説明文</param>
		public static BossSkillDetail Create(BossSkillDetail prefab, string resourceId, string name, string description)
		{
			var skillDetail = Instantiate(prefab);
			skillDetail.Setup(resourceId, name, description);
			return skillDetail;
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		/// <param name="resourceId">アイコンのResourceId</param>
		/// <param name="name">スキル名</param>
		/// <param name="description">スキルの説明文</param>
		public void Setup(string resourceId, string name, string description)
		{
			// The thumbnail controller is made once and reused, so Setup can run again on the same
			// instance without stacking icons. Its button collider is turned off so the icon does
			// not take taps.
			if (this._thumbCon == null)
			{
				this._thumbCon = DalnomexThumbnailController.Create(thumb.gameObject, thumb.width);
				this._thumbCon.SetDepth(thumb.depth);
				this._thumbCon.button.enabledCollider = false;
			}

			this._thumbCon.UpdateSkillByAssetName(DalnomexResourceDefine.Image.GetSkillIcon(resourceId));

			this.skillName.text = name;
			this.skillName.MakePixelPerfect();
			this.detail.text = description;
			this.detail.MakePixelPerfect();

			var printed = this.detail.printedSize;
			// Example: a description printed 30 high gives 104, which is raised to the 114 floor;
			// one printed 60 high gives 134.
			this.container.height = Mathf.Max(74 + (int)printed.y, MIN_HEIGHT);
		}

		/// <summary>
		/// ボックスの表示位置を決めるためのアンカー設定
		/// </summary>
		/// <param name="trans">親</param>
		/// <param name="pos">Position.</param>
		public void SetVerticalAnchor(Transform trans, int pos)
		{
			float anchor = pos * -1f;
			container.topAnchor.Set(trans, 1, anchor);
			// The bottom edge is placed Height below the top, so the container's own height is
			// reasserted through its anchors.
			container.bottomAnchor.Set(trans, 1, anchor - Height);
		}

		/// <summary>
		/// ボックスの先頭につくレイン線を削除
		/// </summary>
		public void HideTopLine()
		{
			topLine.gameObject.SetActive(false);
		}
	}
}
