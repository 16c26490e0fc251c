/*
 * Fills the intimacy reward list for one character. The header shows the name, the intimacy level
 * and the face image. The list below has one virtual cell per reward, shown through a fixed set of
 * six real cells. One overload lists the rewards looked up from a starting level without marking
 * any as obtained; the other lists every reward and marks those the user has reached.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;

namespace Home
{
	public class IntimacyListContent : RewardListContent
	{
		protected const int CELL_COUNT = 6;	// 表示されるセル数

		[SerializeField] protected GameObject _container;	// コンテンツのコンテナ
		[SerializeField] private IntimacyRewardRealCell _cellPrefab;	// リストのセルのプレハブ
		[SerializeField] private UILabel _charaName;	// キャラ名
		[SerializeField] private UILabel _intimacyLv;	// 親密度のレベル
		[SerializeField] private UILabel _message;		// メッセージ
		[SerializeField] private TextureAssetLoader _loader;	// キャラ顔画像

		protected string characterId;

		public void SetupIntimacyList(string charaId, int beforeLv, int afterLv)
		{ 
			_SetupCharacterInfo(charaId);
			List<Network.IntimacyRewardInfo> list = DalnomexDataManager.GetMaster().GetIntimacyRewards(charaId, beforeLv);
			_SetupIntimacyList(list, false);
		}

		public void SetupIntimacyList(string charaId)
		{
			_SetupCharacterInfo(charaId);
			List<Network.IntimacyRewardInfo> list = DalnomexDataManager.GetMaster().GetIntimacyRewardList(charaId);
			_SetupIntimacyList(list, true);
		}

		/// <summary>
		/// キャラクター情報の登録
		/// </summary>
		/// <param name="charaId"></param>
		private void _SetupCharacterInfo(string charaId)
		{
			this.characterId = charaId;
			Network.CharacterInfo charaData = DalnomexDataManager.GetMaster().GetCharacterInfo(charaId);
			_charaName.text = charaData.name.ja;
			// Stretches the right anchor to the printed text width: a left anchor of 10 and a
			// printed width of 123.4 give 10 + 124 = 134.
			_charaName.rightAnchor.absolute = Mathf.CeilToInt(_charaName.printedSize.x) + _charaName.leftAnchor.absolute;

			var userCharaData = DalnomexDataManager.GetUser().GetUserCharacter(charaId);
			_intimacyLv.text = Localize.Get("storymap.intimacy_level", userCharaData.intimacy.level);

			_loader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(charaData.assetId));
		}

		/// <summary>
		/// リストの構築
		/// </summary>
		/// <param name="rewardList"></param>
		/// <param name="hasObtainedItems"></param>
		private void _SetupIntimacyList( List<Network.IntimacyRewardInfo> rewardList, bool hasObtainedItems )
		{
			//リストを初期化
			_listArea.ListClear();
			_listArea.ScrollEnable = false;
			_startIndex = -1;
			
			// リール生成
			for (int i = 0; i < CELL_COUNT; ++i)
			{			
				// Only six real cells exist; the list area reuses them for however many virtual
				// entries there are.
				var cell = IntimacyRewardRealCell.Create(_cellPrefab);
				_listArea.CellAdd(cell);
			}
			
			// The user's current level decides which rewards count as reached.
			int userLv = DalnomexDataManager.GetUser().GetUserCharacter(characterId).intimacy.level;

			// _virtualRewardsに報酬を登録していく
			_virtualRewards = new List<ListVirtualCellBase>();	// これを使ってセルをコントロールする
			for ( int i = 0 ; i < rewardList.Count ; i++)
			{
				_virtualRewards.Add(new IntimacyRewardVirtualCell(i, rewardList[i], hasObtainedItems));
				// Keeps the last index whose level is at or below the user's level: reward levels
				// 1, 3 and 5 with user level 4 end with index 1. It stays -1 when nothing has been
				// reached or when obtained rewards are not marked.
				if(hasObtainedItems && rewardList[i].intimacyLevel <= userLv)
				{
					_startIndex = i;
				}
			}
			
			// The virtual entries are handed over after all real cells are added, and the list is
			// then sorted and initialized.
			_listArea.SetVirtualCellList(_virtualRewards);
			
			_listArea.SortUpdate();
			_listArea.SetInitialize();
		}

		public void SetMessage(string msg)
		{
			if(_message != null)
			{
				_message.text = msg;
			}
		}
	}
}
