/*
 * Builds a grid of GachaRewardIcon objects under this transform for gacha result cards, other
 * gacha rewards or generic RewardInfo entries, then sizes the base widget to fit. Every setup
 * first clears the previous icons. Card lists appear at once. Item lists start hidden and shifted,
 * and ListAppearAnimation animates the collected widgets in. The arena path preloads an effect and
 * opens icons one at a time by index, and WaitAnimationDone waits until every icon reports it has
 * opened.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Dalnomex;
using Network;
using UnityEngine;


namespace Home.Gacha
{
	public class RewardListContainer : MonoBehaviourExtend
	{
		/// <summary>
		/// The icon step is 150 and rows wrap at x &gt;= 600, so each row holds four icons.
		/// </summary>
		private const float REWARD_ICON_WIDTH = 150f;
		private const float REWARD_ICON_HEIGHT = 150f;

		private const float LIST_MARGIN_BOTTOM = 120f;



		[SerializeField] private UIWidget _widget;
		[SerializeField] private GachaRewardIcon _prefab;


		private List<GachaRewardIcon> _iconList = new List<GachaRewardIcon>();
		private List<UIWidget> _iconWidgets = new List<UIWidget>();


		private AssetLoader effectLoader;



		public void SetupCardList(List<UserGachaResultCardsInfo> cards, System.Action<string, bool> callback)
		{
			this.ClearRewardList();

			Vector3 currentPosition = Vector3.zero;
			currentPosition.x = 0f;


			// Each icon's callback receives a string and a bool when it is clicked. Only card
			// icons get a click action.
			foreach (UserGachaResultCardsInfo card in cards) {
				GachaRewardIcon icon = this._CreateRewardIcon();
				icon.SetupCardIcon(card.cardId, card.isNewCard);
				icon.SetAnchor(this.transform, currentPosition);
				icon.OnClickAction = callback;


				// 次のアイコンの行き先を計算
				currentPosition.x += REWARD_ICON_WIDTH;
				// x runs 0, 150, 300, 450. After the fourth icon x reaches 600 and wraps to a new
				// row 150 lower.
				if (currentPosition.x >= 600f)
				{
					currentPosition.x = 0f;
					currentPosition.y -= REWARD_ICON_HEIGHT;
				}


				_iconWidgets.Add(icon.widget);
			}


			// 基底枠の大きさを変更
			_widget.height = Mathf.CeilToInt(-1f * currentPosition.y + REWARD_ICON_HEIGHT);
			SetLocalPositionY(LIST_MARGIN_BOTTOM);
		}


		public void SetupItemList(List<UserGachaResultOthersInfo> items)
		{
			this.ClearRewardList();

			Vector3 currentPosition = Vector3.zero;
			currentPosition.x = 0f;


			foreach (UserGachaResultOthersInfo item in items) {
				// 報酬アイコン作成
				GachaRewardIcon icon = _CreateRewardIcon();
                // An unmatched reward type leaves the icon without setup, but it is still placed,
                // counted and animated.
                switch (item.rewardItemType) {
				    case GameEnum.GachaRewardItemType.ability:
					    icon.SetupAbilityIcon(item.effectType, item.rarity, item.weaponType, item.valueType, item.baseValue);
					    break;
				    case GameEnum.GachaRewardItemType.item:
						icon.SetupItemIcon(item.itemId, item.quantity);
						break;
				    case GameEnum.GachaRewardItemType.point:
						icon.SetupPointIcon(item.pointType, item.quantity);
						break;
				    default:
					    break;
				}

				// 報酬アイコンの行き先を指定
				icon.SetAnchor(this.transform, currentPosition);
				// Kept invisible until ListAppearAnimation runs.
				icon.IconWidget.alpha = 0f;


				// 次のアイコンの行き先を計算
				currentPosition.x += REWARD_ICON_WIDTH;
				if (currentPosition.x >= 600f)
				{
					currentPosition.x = 0f;
					currentPosition.y -= REWARD_ICON_HEIGHT;
				}


				_iconWidgets.Add(icon.IconWidget);



				// Sets each icon's local X to the screen width after anchoring.
				// ListAppearAnimation then animates these widgets.
				icon.SetLocalPositionX(ScreenManager.ScreenSize.x);
			}


			// 基底枠の大きさを変更
			_widget.height = Mathf.CeilToInt(-1f * currentPosition.y + REWARD_ICON_HEIGHT);
			SetLocalPosition(Vector3.zero);
		}


		public void SetupItemList(List<RewardInfo> items)
		{
			this.ClearRewardList();

			Vector3 currentPosition = Vector3.zero;
			currentPosition.x = 0f;


			foreach (RewardInfo item in items) {
				// 報酬アイコン作成
				GachaRewardIcon icon = _CreateRewardIcon();
				icon.SetupRewardIcon(item);

				// 報酬アイコンの行き先を指定
				icon.SetAnchor(this.transform, currentPosition);
				icon.IconWidget.alpha = 0f;


				// 次のアイコンの行き先を計算
				currentPosition.x += REWARD_ICON_WIDTH;
				if (currentPosition.x >= 600f)
				{
					currentPosition.x = 0f;
					currentPosition.y -= REWARD_ICON_HEIGHT;
				}


				_iconWidgets.Add(icon.IconWidget);


				icon.SetLocalPositionX(ScreenManager.ScreenSize.x);
			}


			// 基底枠の大きさを変更
			_widget.height = Mathf.CeilToInt(-1f * currentPosition.y + REWARD_ICON_HEIGHT);
			SetLocalPosition(Vector3.zero);
		}



		private GachaRewardIcon _CreateRewardIcon()
		{
			// Every created icon is tracked in _iconList. ArenaRewardAppearAnimation indexes it
			// and WaitAnimationDone scans it.
			GachaRewardIcon icon = Object.Instantiate<GachaRewardIcon>(this._prefab);
			icon.MoveParentWithLocalTransform(this.gameObject);
			icon.SetLayer(this.gameObject.layer);


			this._iconList.Add(icon);


			return icon;
		}


		public void ClearRewardList()
		{
			// Destroys every child of this transform, not only the icons, and hides the base
			// widget until an appearance call sets alpha back to 1.
			this._iconList.Clear();
			this._iconWidgets.Clear();
			NGUITools.DestroyChildren(this.transform);
			this._widget.alpha = 0f;
		}



		public IEnumerator ListAppearAnimation()
		{
			this._widget.alpha = 1f;

			// The base widget is made visible first, then the fade/slide sequence runs over the
			// icon widgets and the coroutine waits for it to complete.
			var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(this._iconWidgets, false);
			seq.Play();
			yield return seq.WaitForCompletion();
		}


		public void SetupArenaRewardAnimation()
		{
			if (this.effectLoader == null) {
				this.effectLoader = this.AddComponent<AssetLoader>();
			}

			// The effect loads asynchronously and is prepared for caching only when an asset
			// arrives. The widget is shown right away without waiting for the load.
			this.effectLoader.LoadMainAsset<GameObject>(DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_REWARD,
			                                            (bool isSuccess, GameObject asset) => {
				if (asset != null) {
					CachingEffector.Instance.Prepare(DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_REWARD, asset, 1);
				}
			});

			this._widget.alpha = 1f;
		}


		public void ArenaRewardAppearAnimation(int index = 0)
		{
			// index must be within _iconList. Each call opens a single icon.
			StartCoroutine(this._iconList[index].Open(0f));
		}


		public IEnumerator WaitAnimationDone()
		{
			// Finishes once no icon has isOpenDone false. With an empty list it ends at once.
			yield return new WaitUntil(() => !this._iconList.Exists((e) => !e.isOpenDone));
		}
	}
}
