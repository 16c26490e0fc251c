/*
 * Stacks one reward row per response, starting at y 0 and stepping down by each row's height of
 * 130. It also computes Height for the popup and sets the description text.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home.Training
{
	/// <summary>
	/// 報酬アイテムのコンテンツView.
	/// </summary>
	public class TrainingRewardItemContent : MonoBehaviourExtend
	{
		[SerializeField] private TrainingRewardItem _prefab;
		[SerializeField] private UIWidget _widget;
		[SerializeField] private UILabel _description;
		/// <summary>
		/// Height starts at 130, rows add to it, and the final subtraction removes that start, so
		/// three rows give 390; calling SetParamter again keeps adding to the current value.
		/// </summary>
		public int Height = 130;

		private const int basepos = 44;

		/// <summary>
		/// パラメータを設定.
		/// </summary>
		/// <param name="dtoList">受け取った結果のDTOのリスト</param>
		/// <param name="parent">親オブジェクト</param>
		public void SetParamter(List<Dalnomex.Api.TrainingMultiEndListResponseData> dtoList, GameObject parent)
		{
			int y = 0;
			foreach (var item in dtoList)
			{
				var reward = Instantiate<TrainingRewardItem>(_prefab);
				reward.SetParamter(item, _widget.gameObject, y);
				y -= reward.Height;
				Height += reward.Height;
			}

			Height -= 130;

			// コンテンツ下端
			_widget.bottomAnchor.absolute = y - 33;
			_description.text = Localization.Get("training.complete_reward");
		}
	}
}
