/*
 * Fills one reusable row of the arena grade reward list from an ArenaRewardListVirtualCell: grade
 * name, required points, grade icon, first-clear bonus text and up to _icon.Length reward slots.
 * Awake creates the texture loader and one thumbnail controller per icon object, once per row. The
 * list base then calls UpdateCellView each time the row is bound to new data, which stores the
 * virtual cell and redraws everything through InitView and UpdateItemIcon. Reward slots are filled
 * in a fixed order of reward kinds, and unused slots fall back to the base sprite.
 */
using UnityEngine;
using DG.Tweening;

namespace Home
{
	/// <summary>
	/// アリーナ段位報酬リスト本体セル
	/// </summary>
	public class ArenaRewardListRealCell : TalsaRa.ListRealCellBase
	{
		#region Constants

		/// <summary>
		/// Depth handed to each reward thumbnail through SetDepthWithRoot in Awake.
		/// </summary>
		private const int ICON_DEPTH = 10;

		#endregion

		#region Serialize

		/// <summary>段位名ラベル</summary>
		[SerializeField]
		private UILabel _arenaRankNameLabel;
		/// <summary>報酬付与ポイントラベル</summary>
		[SerializeField]
		private UILabel _pointLabel;
		/// <summary>初回ボーナス説明文UI</summary>
		[SerializeField]
		private ArenaSubCondition _subCondition;
		/// <summary>クリア済みUIオブジェクト</summary>
		[SerializeField]
		private GameObject _clearedGroup;
		/// <summary>段位ベース画像</summary>
		[SerializeField]
		private UISprite[] _baseSprite;
		/// <summary>報酬アイテムアイコンオブジェクト</summary>
		[SerializeField]
		private GameObject[] _icon;
		/// <summary>アイコン全体グループウィジェット</summary>
		[SerializeField]
		private UIWidget _iconGroup;
		/// <summary>アリーナ段位テクスチャ</summary>
		[SerializeField]
		private GameObject _arenaRankTexture;

		#endregion

		#region Property / Field

		/// <summary>
		/// 段位アイコン用TextureLoader
		/// </summary>
		TextureAssetLoader _arenaRankTextureLoader;

		/// <summary>
		/// アリーナ段位リスト情報仮想セル
		/// </summary>
		private ArenaRewardListVirtualCell _virtual;

		/// <summary>
		/// アイテムアイコンオブジェクト
		/// </summary>
		private System.Collections.Generic.List<DalnomexThumbnailController> _itemController;

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// 起動時イベント
		/// </summary>
		private void Awake()
		{
			// テクスチャアセットローダ設定
			_arenaRankTextureLoader = _arenaRankTexture.AddComponent<TextureAssetLoader>();

			// One controller per _icon entry, in the same order, so _itemController[i] and
			// _baseSprite[i] must line up with _icon[i]; UpdateItemIcon indexes all three with one
			// counter.
			_itemController = new System.Collections.Generic.List<DalnomexThumbnailController>();
			foreach (var icon in _icon)
			{
				DalnomexThumbnailController ctrl = DalnomexThumbnailController.Create(icon, DalnomexThumbnailController.ThumbSize.SIZE_M);
				ctrl.SetDepthWithRoot(ICON_DEPTH);
				ctrl.ActiveDetailWindow(true);
				_itemController.Add(ctrl);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// View初期化
		/// </summary>
		public static ArenaRewardListRealCell Initialize(ArenaRewardListRealCell obj)
		{
			// Returns a fresh copy of the prefab; ArenaRewardView adds each copy to its drag area.
			return UnityEngine.Object.Instantiate(obj);
		}

		/// <summary>
		/// セル情報更新処理
		/// </summary>
		/// <param name="newCellData">仮想セル情報</param>
		protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
		{
			// The as cast yields null for any other cell type and InitView reads it straight away,
			// so only ArenaRewardListVirtualCell data may be bound to this row.
			_virtual = newCellData as ArenaRewardListVirtualCell;

			InitView();
		}

		/// <summary>
		/// 表示情報更新
		/// </summary>
		private void InitView()
		{
			_arenaRankNameLabel.text = _virtual.info.name;
			_pointLabel.text = _virtual.info.needPoint.ToString();

			// The icon stays hidden while loading and is shown only if the load succeeds, so a
			// recycled row does not keep showing the previous grade's icon while the new one
			// loads.
			_arenaRankTextureLoader.texture.enabled = false;
			_arenaRankTextureLoader.LoadAsset(
				DalnomexResourceDefine.Image.GetArenaIcon(_virtual.info.gradeId),
				(bool success) =>
				{
					_arenaRankTextureLoader.texture.enabled = success;
				});

			_subCondition.InitView(_virtual.SubConditionDesription, _virtual.IsClearedSubCondition);

			UpdateItemIcon();

			// Cleared grades show the cleared group and dim the reward icons to 30% alpha;
			// uncleared grades show the icons at full alpha.
			_clearedGroup.SetActive(_virtual.IsClearedGrade);
			_iconGroup.alpha = _virtual.IsClearedGrade ? 0.3f : 1.0f;
		}

		/// <summary>
		/// アイテムアイコン更新
		/// </summary>
		private void UpdateItemIcon()
		{
			// With no rewards every slot is reset to the present box image before returning.
			var rewards = _virtual.Rewards;
			if (rewards == null)
			{
				for (int j = 0; j < _icon.Length; j++)
				{
					_baseSprite[j].alpha = 1.0f;
					_itemController[j].gameObject.SetActive(false);
				}
				return;
			}

			// i is the next free slot, shared across all reward kinds in this order: points,
			// abilities, cards, exchange materials, items, quartz. Once it reaches _icon.Length
			// every later reward is dropped; with 4 slots, 2 points and 3 cards fill slots 0-3 and
			// the third card is not shown.
			int i = 0;
			if (rewards.point != null)
			{
				foreach (var p in rewards.point)
				{
					if (i >= _icon.Length)
					{
						break;
					}

					_itemController[i].gameObject.SetActive(true);
					_itemController[i].UpdatePoint(p);
					// Hiding the base sprite lets the reward thumbnail show in its place.
					_baseSprite[i].alpha = 0.0f;
					i++;
				}
			}
			if (rewards.ability != null)
			{
				foreach (var a in rewards.ability)
				{
					if (i >= _icon.Length)
					{
						break;
					}

					_itemController[i].gameObject.SetActive(true);
					_itemController[i].UpdateAbility(a);
					_baseSprite[i].alpha = 0.0f;
					i++;
				}
			}
			if (rewards.card != null)
			{
				foreach (var c in rewards.card)
				{
					if (i >= _icon.Length)
					{
						break;
					}

					_itemController[i].gameObject.SetActive(true);
					_itemController[i].UpdateCard(c.card_id);
					_baseSprite[i].alpha = 0.0f;
					i++;
				}
			}
			if (rewards.exchange_material != null)
			{
				foreach (var m in rewards.exchange_material)
				{
					if (i >= _icon.Length)
					{
						break;
					}

					_itemController[i].gameObject.SetActive(true);
					// The shown count is the largest of quantity, max and min, so a ranged reward
					// shows its upper bound; quantity 0, min 1, max 3 shows 3.
					int quantity = Mathf.Max(m.quantity, m.max, m.min);
					ItemExtendThumbController.ExtendItemParam extendItemParam = new ItemExtendThumbController.ExtendItemParam(
						ItemExtendThumbController.ItemExtendType.QUANTITY,
						quantity.ToString(),
						string.Empty);
					_itemController[i].UpdateItem(m.exchange_material_id, extendItemParam);
					_baseSprite[i].alpha = 0.0f;
					i++;
				}
			}
			if (rewards.item != null)
			{
				foreach (var it in rewards.item)
				{
					if (i >= _icon.Length)
					{
						break;
					}

					_itemController[i].gameObject.SetActive(true);
					// Same rule as exchange materials: the label shows the largest of quantity,
					// max and min.
					int quantity = Mathf.Max(it.quantity, it.max, it.min);
					ItemExtendThumbController.ExtendItemParam extendItemParam = new ItemExtendThumbController.ExtendItemParam(
						ItemExtendThumbController.ItemExtendType.QUANTITY,
						quantity.ToString(),
						string.Empty);
					_itemController[i].UpdateItem(it.item_id, extendItemParam);
					_baseSprite[i].alpha = 0.0f;
					i++;
				}
			}
			if (rewards.quartz != null)
			{
				foreach (var q in rewards.quartz)
				{
					if (i >= _icon.Length)
					{
						break;
					}

					_itemController[i].gameObject.SetActive(true);
					ItemExtendThumbController.ExtendItemParam extendItemParam = new ItemExtendThumbController.ExtendItemParam(
						ItemExtendThumbController.ItemExtendType.QUANTITY,
						q.quantity.ToString(),
						string.Empty);
					// Quartz carries no id here; only its quantity goes into the label.
					_itemController[i].UpdateQuartz(extendItemParam);
					_baseSprite[i].alpha = 0.0f;
					i++;
				}
			}

			// 報酬が足りなかったらプレゼントボックス画像を設定
			if (i < _icon.Length)
			{
				// Slots from i to the end get the base sprite back and hide their controller,
				// clearing anything left over from a grade previously bound to this recycled row.
				for (int j = i; j < _icon.Length; j++)
				{
					_baseSprite[j].alpha = 1.0f;
					_itemController[j].gameObject.SetActive(false);
				}
			}
		}

		#endregion
	}
}
