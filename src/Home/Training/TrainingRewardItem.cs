/*
 * Draws one reward row: a thumbnail of the training reward, a title containing the character's
 * name, and the reward name with its quantity. SetParamter stores the parent, reparents the row
 * and fills the views. It then anchors the row at topMargin with a fixed height of 130 and
 * stretches it past the parent's left and right edges.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Training
{
	/// <summary>
	/// 報酬アイテムビュー.
	/// </summary>
	public class TrainingRewardItem : MonoBehaviourExtend
	{
		public int Height { get { return 130; } }
		private GameObject _parent;


		[SerializeField] private UIWidget _widget;
		[SerializeField] private UILabel _title;
		[SerializeField] private UILabel _name;
		[SerializeField] private DalnomexThumbnailController _thumb;


		/// <summary>
		/// パラメータを設定.
		/// </summary>
		/// <param name="dto">受け取った結果のDTO.</param>
		/// <param name="parent">親オブジェクト.</param>
		/// <param name="y">縦の位置.</param>
		public void SetParamter(Dalnomex.Api.TrainingMultiEndListResponseData dto, GameObject parent, int y)
		{
			// _parent must be set before _SetContentsAnchor runs, because all four anchors use it.
			_parent = parent;
			transform.SetParent(parent.transform);
			var num = Network.RewardHelper.FindRewardQuantityByFirst(dto.rewards.training);
			var name = Network.RewardHelper.FindRewardNameByFirst(dto.rewards.training);

			_thumb.SetSize(DalnomexThumbnailController.ThumbSize.SIZE_M);
			_thumb.UpdateReward(dto.rewards.training);
			_thumb.SetDepth(5);

			// The character is looked up by the response's character_id, and its Japanese name is
			// used in the title.
			var chara = DalnomexDataManager.GetMaster().GetCharacterInfo(dto.character_id);

			_title.text = Localize.Get("training.complete_reward_title", chara.name.ja);
			_name.text = Localize.Get("training.complete_reward_name", name, num.ToString());
			_SetContentsAnchor(y);
		}

		#region private

		/// <summary>
		/// レイアウトを設定.
		/// </summary>
		/// <param name="topMargin">上からのマージン.</param>
		private void _SetContentsAnchor(int topMargin)
		{
			var widget = WeakAddComponent<UIWidget>(gameObject);
			// The left anchor sits 160 past the parent's left edge and the right anchor 160 past
			// its right edge, so the row is 320 wider than the parent; a topMargin of -130 gives
			// top -130 and bottom -260.
			widget.leftAnchor.Set(_parent.transform, 0, -160);
			widget.rightAnchor.Set(_parent.transform, 1, 160);
			widget.bottomAnchor.Set(_parent.transform, 1, topMargin - Height);
			widget.topAnchor.Set(_parent.transform, 1, topMargin);
			widget.ResetAndUpdateAnchors();
		}

		#endregion
	}
}
