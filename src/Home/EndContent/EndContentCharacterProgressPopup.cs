/*
 * Shows which stages of an unlocked end content are cleared by toggling a clear mark per stage
 * over a row of map icons.
 */
using UnityEngine;
using TalsaRa;
using Dalnomex;
using Network;
using System.Collections.Generic;

namespace Home.EndContent
{
	public class EndContentCharacterProgressPopup : MonoBehaviour
	{
		[SerializeField]
		private GameObject container;

		[SerializeField]
		private List<TextureAssetLoader> mapIcons;

		[SerializeField]
		private List<UISprite> clearIcons;

		void Start()
		{
			for (int i = 0; i < mapIcons.Count; i++)
			{
				mapIcons[i].LoadAsset(string.Format("img_ui_piece_ec-0{0}", i + 1));
				clearIcons[i].enabled = false;
			}
		}

		public void Enable(EndContentTopDetailInfo topInfo)
		{
			container.SetActive(true);

			clearIcons.ForEach(_i => _i.enabled = false);
      
			var userEC = DalnomexDataManager.GetEndContentData();
			var stages = DalnomexDataManager.GetMaster().GetEndContentStages(topInfo.id);

			// Stage i drives clearIcons[i], so the stage list must not be longer than clearIcons;
			// marks are reset first so stages without a record stay hidden.
			for (int i = 0; i < stages.Count; i++)
			{
				var userMission = userEC.GetStage(stages[i].ecStageId);
				clearIcons[i].enabled = userMission != null && userMission.isCleared;
			}
		}

		public void Disable()
		{
			container.SetActive(false);
		}
	}
}
