/*
 * Home display for the item catalog. It registers itself under ITEM_CATALOG and starts hidden. On
 * enable it initializes the container with a callback that moves to another display after an item
 * is used. That callback waits half a second, then picks the target from the item: daily key items
 * open the event quest area, and other items are routed by effect category to gacha, limit break,
 * enhancement, end content, exchange or ability screens. For end content, the server is asked
 * first whether a forced story must play before the top screen.
 */
using System.Collections;
using UnityEngine;
using Home.Quest;
using Home.Gacha;
using Dalnomex.Api;
using Network;
using Home.EndContent;
using GameEnum;


namespace Home.ItemCatalog
{
	public class ItemCatalogDisplay : HomeDisplayBase
	{
		#region variable

		[SerializeField]
		private ItemCatalogContainer _container;

		#endregion


		#region public method

		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.ITEM_CATALOG);
			// The display stays hidden until the home scene manager enables it.
			SetActive(false);
		}

		#endregion


		#region protected method
		protected override System.Collections.IEnumerator OnHomeEnableStartCoroutine()
		{
			// The container must finish loading before OnHomeEnableComplete starts its appear
			// animation.
			yield return StartCoroutine(_container.Initialize(ToDisplayChangeByItemEffectCategory));
		}

		protected override void OnHomeEnableComplete()
		{
			_container.AppearListAnimation();

			DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, this.manager, 90);
		}

		public override void	SetEnableInputAction(bool enable)
		{
			_container.SetActiveItemScroll(enable);
		}

		#endregion


		#region private method

		/// <summary>
		/// 使用成功後に画面遷移する
		/// </summary>
		/// <param name="itemInfo"></param>
		private void ToDisplayChangeByItemEffectCategory(UserItemInfo itemInfo)
		{
		    // The wait and the switch run as a coroutine on this display, so the caller returns at
		    // once.
		    StartCoroutine(_StartToDisplayChangeByItemEffectCategory(itemInfo));
		}

		private IEnumerator _StartToDisplayChangeByItemEffectCategory(UserItemInfo itemInfo)
		{
		    if (itemInfo == null) yield break;

            yield return new WaitForSeconds(0.5f);

            // Key items are handled before the category switch and never read effect; they always
            // lead to the daily key area of the event quest list.
            if (itemInfo.key != null)
            {
                var dailyParam = new QuestSelectParameter(SelectState.AREA, new SelectQuestDto());
                dailyParam.SetTargetAreaType(AreaType.EVENT, AreaEventDisplayType.KEY_DAILY);
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_SELECT, dailyParam);
                yield break;
            }

            switch (itemInfo.effect.category)
            {
                case ItemCategory.GACHA_TICKET:
                    // A ticket with no gacha type opens the gacha arena. A ticket with a type
                    // opens the gacha display for that item id.
                    if (itemInfo.effect.gachaType == GachaType.NONE)
                    {
                        this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA_ARENA, null);
                    }
                    else
                    {
                        var parameter = new GachaDisplayParameter();
                        parameter.ItemId = itemInfo.itemId;
                        this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA, parameter);
                    }

                    break;
                case ItemCategory.LIMITBREAK_MATERIAL:
                    this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_LIMITBREAK);
                    break;
                case ItemCategory.CARD_EXP:
                case ItemCategory.SKILL_LEVEL:
                    this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ENHANCE);
                    break;
                case ItemCategory.EC_MATERIAL:
                    // This runs as a separate coroutine, so the current coroutine ends while the
                    // end-content request is still pending.
                    StartCoroutine(_PrepareChangeEndContent());
                    break;
                case ItemCategory.EXCHANGE_TICKET:
                    // The exchange target is read from master data by item id, not from
                    // itemInfo.effect. A set id opens that exchange directly; null opens the
                    // exchange banner list for item exchanges.
                    var targetExchangeId = DalnomexDataManager.GetMaster().GetItemInfo(itemInfo.itemId).effect.targetExchangeId;
                    if(targetExchangeId != null)
                    {
                        var exchangeInfo = DalnomexDataManager.GetMaster().GetExchangeInfo(targetExchangeId);
                        var param = new ExchangeParameter(exchangeInfo, null, ExchangeType.ITEM, false);
                        manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_ITEM, param);
                    }
                    else
                    {
                        var param = new ExchangeDisplayParameter();
                        param.exchangeType = ExchangeType.ITEM;
                        manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_BANNERS, param);
                    }
                    break;
                case ItemCategory.ABILITY_RESET:
                    this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP);
                    break;
                // Other categories, heal items included, stay on the catalog.
                default:
                    break;
            }
		    yield break;
		}

		private IEnumerator _PrepareChangeEndContent()
		{
			var conn = new EndContentTopConnection((topDto, progressDto) => true);

			yield return conn;

			// The story plays only when the request succeeded and returned non-empty content. A
			// failed request, a missing story or empty content goes straight to the end-content
			// top with no parameter.
			if(conn.IsSuccess && conn._forceStoryDto != null && !string.IsNullOrEmpty(conn._forceStoryDto.content))
			{
				var sdp = new ScriptDisplayParameter();
				sdp.Type = StoryType.OTHER;
				sdp.ScriptText = conn._forceStoryDto.content;
				// When the story ends, its rewards r are handed to the end-content top parameter;
				// the boolean argument is ignored.
				sdp.OnScriptEndWithRewards = (b, r) =>
				{
					this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_TOP, new EndContentTopParameter(r));
				};
				sdp.rewards = conn._forceStoryDto.first_time_rewards;
				this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, sdp);
			}
			else
			{
				this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_TOP, null);
			}
		}
		#endregion
	}
}
