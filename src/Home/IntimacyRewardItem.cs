/*
 * One reward row in a list, with a thumbnail, a name and optional extra text. It is placed by
 * vertical anchors at a fixed height of 70 and can be faded by alpha.
 */
using UnityEngine;
using TalsaRa;

namespace Home
{
	public class IntimacyRewardItem : MonoBehaviourExtend
	{
		public const int ITEM_CELL_HEIGHT = 70;
		
		// インスペクタ
		[SerializeField] private UIWidget _widget;
		[SerializeField] private UILabel _name;		// 報酬名
		[SerializeField] private UILabel _additional;		// 追加情報（注：現状、追加の説明がない報酬もあり、使っていない所あり）
		[SerializeField] private UIWidget _thumbnailBase;	// サムネイルベース

		// メンバ

		private DalnomexThumbnailController _thumb;	// サムネイル
		
		/// <summary>
		/// 親密度達成報酬欄の登録
		/// </summary>
		/// <param name="rewardInfo"></param>
		public void SetupCellParam( Network.RewardInfo rewardInfo )
		{
			// Each setup call creates a new thumbnail of size 64 under the base widget, with its
			// detail window enabled.
			_thumb = DalnomexThumbnailController.Create(_thumbnailBase.gameObject, 64);
			_thumb.SetDepthWithRoot(10);
			_thumb.ActiveDetailWindow(true);
			_thumb.UpdateReward(rewardInfo);
			_name.text = rewardInfo.detailInfo.name;
			_additional.text = rewardInfo.detailInfo.rewardText;
		}

		/// <summary>
		/// ミッション報酬の登録
		/// </summary>
		/// <param name="rewardInfo"></param>
		public void SetupGradeRewardCellParam( Network.RewardInfo rewardInfo )
		{
			_thumb = DalnomexThumbnailController.Create(_thumbnailBase.gameObject, 64);
			_thumb.SetDepthWithRoot(10);
			_thumb.ActiveDetailWindow(true);
			_thumb.UpdateReward(rewardInfo);
			// The grade version lowers the name and joins the reward text onto it with a space,
			// leaving _additional untouched; when the reward text is empty, only the name shows.
			_name.bottomAnchor.absolute = -26;
			if (string.IsNullOrEmpty(rewardInfo.detailInfo.rewardText))
			{
				_name.text = rewardInfo.detailInfo.name;
			}
			else
			{
				_name.text = string.Format("{0} {1}", rewardInfo.detailInfo.name, rewardInfo.detailInfo.rewardText);
			}
		}
		
		/// <summary>
		/// 垂直アンカーの登録
		/// </summary>
		/// <param name="trans"></param>
		public void SetVerticalAnchor(Transform trans, int pos)
		{
			// The top sits pos below the target's top edge and the bottom sits 70 lower: a pos of
			// 140 gives a top of -140 and a bottom of -210.
			float anchor = pos * -1;
			_widget.topAnchor.Set(trans, 1.0f, anchor);
			_widget.bottomAnchor.Set(trans, 1.0f, anchor - ITEM_CELL_HEIGHT);
		}
		
		/// <summary>
		/// アルファの登録
		/// </summary>
		/// <param name="alpha"></param>
		public void SetAlpha(float alpha)
		{
			_widget.alpha = alpha;
		}
	}
}
