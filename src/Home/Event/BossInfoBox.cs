/*
 * Builds a titled panel that stacks child content from the top down. Create resets the running
 * bottom to CONTENT_START_Y, and each AddChildContent pushes it down by the child's height.
 * SetVerticalAnchor then sizes the panel from BoxHight. Callers must anchor each child at
 * ContentBottom before adding it. They must anchor the box only after all its children are in,
 * because BoxHight is read at that moment.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Event
{
	/// <summary>
	/// 大ボス情報ボックス.
	/// スキル、報酬、負け表示で使う共通コンポーネント
	/// </summary>
	public class BossInfoBox : MonoBehaviourExtend
	{
		public const int CONTENT_START_Y = 44;
		public const int CONTENT_BOTTOM_MARGIN = 10;

		#region serialize members

		[SerializeField]
		protected UISprite baseSprite;
		[SerializeField]
		protected UILabel title;

		#endregion

		protected int contentBottom;
		/// <summary>
		/// コンテンツ表示用の下限値
		/// </summary>
		public int ContentBottom
		{
			get { return contentBottom; }
		}
		/// <summary>
		/// ボックス自身の高さ
		/// </summary>
		public int BoxHight
		{
			// Example: children of 114 and 80 give contentBottom 44+114+80=238 and a box height of
			// 248.
			get { return contentBottom + CONTENT_BOTTOM_MARGIN; }
		}

		/// <summary>
		/// 作成.
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="prefab">プレハブ</param>
		/// <param name="titleStr">タイトル文字列</param>
		public static BossInfoBox Create(GameObject parent, BossInfoBox prefab, string titleStr)
		{
			BossInfoBox result = Instantiate(prefab);
			result.MoveParentWithLocalTransform(parent);
			result.SetLayer(parent.layer);

			result.contentBottom = CONTENT_START_Y;

			result.title.text = titleStr;

			return result;
		}
		/// <summary>
		/// 子供（コンテンツ）を追加
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="height">Height.</param>
		public void AddChildContent(MonoBehaviourExtend child, int height)
		{
			child.MoveParentWithLocalTransform(this.gameObject);
			child.SetLayer(this.gameObject.layer);

			contentBottom += height;
		}
		/// <summary>
		/// ボックスの表示位置を決めるためのアンカー設定
		/// </summary>
		/// <param name="trans">親</param>
		/// <param name="pos">Position.</param>
		public void SetVerticalAnchor(Transform trans, int pos)
		{
			float anchor = pos * -1f;
			baseSprite.topAnchor.Set(trans, 1, anchor);
			// Both edges hang from the top of trans (relative 1), so pos 246 with a BoxHight of
			// 248 spans from -246 down to -494.
			baseSprite.bottomAnchor.Set(trans, 1, anchor - BoxHight);
		}
	}
}
