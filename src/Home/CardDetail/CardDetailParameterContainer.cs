/*
 * Fills the parameter page of the card detail view with the overview, stats, inherences and
 * skills. ALBUM cards show stats at the max level for their rarity and max phase. Other types use
 * the level and phase passed in.
 */
using UnityEngine;
using TalsaRa;
using Network;
using DG.Tweening;
using static DalnomexCommonAnimation;

namespace Home.CardDetail
{
	public class CardDetailParameterContainer : CardDetailUIContainerBase
	{
		[SerializeField]
		private CardDetailParameterOverview overview;
		[SerializeField]
		private CardDetailParameterParams parameters;
		[SerializeField]
		private CardDetailParameterInherences inherences;
		[SerializeField]
		private CardDetailParameterSkills skills;

		private void Awake()
		{
			// この後の処理で詳細解放状態を判定するため初期化
			skills.mode = CardDetailUIMode.PARAMETER;
		}

		public void Setup(CardDetailModuleParameter param)
		{
			ParameterInfo info = null;
			if (param.type == CardDetailModuleType.ALBUM)
			{
				// The level comes from MAX_CARD_LEVEL, indexed by rarity and then by max phase.
				// _GetMaxPhase falls back to phase 2 when master data has no evolution entry for
				// the card.
				info = param.card.GetParameter(GameDefine.MAX_CARD_LEVEL[param.card.rarity][_GetMaxPhase(param.card.cardId)]);
			}
			else
			{
				info = param.card.GetParameter(param.level);
			}

			overview.Setup(param);
			parameters.Setup(info);
			// 表示フェーズはカード詳細からスタートした場合は最大フェーズ番号、ユーザカード一覧からの場合は現在フェーズとする
			inherences.Setup(param.card.inherences, param.type != CardDetailModuleType.ALBUM ? param.phase : 2);
			skills.Setup(param.card.skills, param.skillLevels);
		}

		private int _GetMaxPhase(string cardId)
		{
			var evolutionInfo = DalnomexDataManager.GetMaster().GetCardEvolutionByCardId(cardId);
			if (evolutionInfo != null)
			{
				return evolutionInfo.phase;
			}
			else
			{
				return 2;
			}
		}

		public override Sequence GetSwitchOutSequence()
		{
			// Slides out one screen width to the left, keeping y and z.
			return CommonTransition.SpecifiedSlideOut(widget,
				new Vector3(-ScreenManager.ScreenSize.x, transform.localPosition.y, transform.localPosition.z));
		}
	}
}
