/*
 * Draws one reusable row of the arena rival list and handles its taps. Awake sets the list click
 * handler and the grade texture loader; Initialize copies the prefab and stores the row callback
 * and starting mode. Each time the list binds new data, UpdateCellView stores the
 * ArenaRivalListVirtualCell and InitView fills grade, rank, average level and name, tints widgets
 * by the leader's attribute, refreshes leader and party thumbnails and decides on the gain-up
 * icon. Thumbnail controllers are created on the first bind and reused afterward, and
 * ChangeViewMode cross-fades between the description group and the team group.
 */
using UnityEngine;
using TalsaRa;
using Network;
using System.Collections.Generic;
using DG.Tweening;

namespace Home
{
	/// <summary>
	/// アリーナ対戦相手リスト本体セル
	/// </summary>
    public class ArenaRivalListRealCell : TalsaRa.ListRealCellBase
    {
		#region Constants

		/// <summary>
		/// サムネイルのサイズ定義
		/// </summary>
		enum ThumbSize
		{
			/// <summary>
			/// Sizes passed to SetSize: the leader thumbnail is larger than the party ones.
			/// </summary>
			LEADER = 107,
			PARTY = 70,
		}

		/// <summary>
		/// ビューモード定義
		/// </summary>
		private enum ViewMode
		{
			/// <summary>
			/// ランク・ゲインアップなどの情報を表示
			/// </summary>
			DESC,
			/// <summary>
			/// カード一覧の表示
			/// </summary>
			TEAM,
		}

		/// <summary>
		/// アイコンのデプス値
		/// </summary>
		private const int THUMBNAIL_DEPTH = 10;

		/// <summary>
		/// デッキの最大登録数
		/// </summary>
		private const int DECK_MAX_COUNT = 16;

		#endregion

		#region Serialize

		/// <summary>
		/// アリーナのランク名
		/// </summary>
		[SerializeField] private UILabel _levelLabel;
		/// <summary>
		/// アリーナのデビジョン名
		/// </summary>
		[SerializeField] private UILabel _gradeLabel;
		/// <summary>
		/// アリーナのデビジョン画像
		/// </summary>
		[SerializeField] private GameObject _gradeTexture;
		/// <summary>
		/// アリーナのプレイヤー名
		/// </summary>
		[SerializeField] private UILabel _nameLabel;
		/// <summary>
		/// アリーナのレベル名
		/// </summary>
		[SerializeField] private UILabel _levelAverageLabel;
		/// <summary>
		/// 説明グループ
		/// </summary>
		[SerializeField] private UIWidget _descGroup;
		/// <summary>
		/// パーティグループ
		/// </summary>
		[SerializeField] private UIWidget _teamGroup;
		/// <summary>
		/// ゲインアップのアイコン
		/// </summary>
		[SerializeField] private UIWidget _gainUpIcon;
		/// <summary>
		/// リーダーアイコン位置決定系
		/// </summary>
		[SerializeField] private GameObject _icon;
		/// <summary>
		/// チーム(リーダー+パーティ)アイコン位置決定系
		/// </summary>
		[SerializeField] private GameObject[] _teamIcons;
		/// <summary>
		/// アイコンの色変更対象
		/// </summary>
		[SerializeField] private List<UIWidget> _changeColorWidgets;
		/// <summary>
		/// フェードイアウト用のウィジェット
		/// </summary>
		[SerializeField] private UIWidget _baseWidget;

		#endregion

		#region Property / Field

		/// <summary>
		/// リーダーアイコン
		/// </summary>
		DalnomexThumbnailController _iconController;

		/// <summary>
		/// パーティアイコン
		/// </summary>
		List<DalnomexThumbnailController> _teamIconController;

		/// <summary>
		/// ランキング対戦相手情報仮想セル
		/// </summary>
		private ArenaRivalListVirtualCell _virtual;

		/// <summary>
		/// 段位アイコンのローダ
		/// </summary>
		private TextureAssetLoader _gradeTextureLoader;

		/// <summary>
		/// クリック時のコールバック
		/// </summary>
		private System.Action<ArenaRivalListVirtualCell> _callback;

		/// <summary>
		/// シーケンス
		/// </summary>
		private Sequence _seq;

		/// <summary>
		/// 現在のモード
		/// </summary>
		private ViewMode _viewMode;
		#endregion

		/// <summary>
		/// The widget ArenaRivalView fades and slides in when the list appears.
		/// </summary>
		public UIWidget BaseWidget { get { return _baseWidget; } }

		#region MonoBehaviour

		/// <summary>
		/// 起動時イベント
		/// </summary>
		public void Awake()
		{
			// Routes the list base's click to _ClickAction, which plays the OK sound and passes
			// this row's virtual cell to the callback.
			ClickAction = _ClickAction;

			_gradeTextureLoader = _gradeTexture.AddComponent<TextureAssetLoader>();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// View初期化
		/// </summary>
		public static ArenaRivalListRealCell Initialize(ArenaRivalListRealCell obj, System.Action<ArenaRivalListVirtualCell> callback)
		{
			// Stores the callback on the copy before it is bound to any data; every new row starts
			// in DESC mode.
			var ret = Object.Instantiate(obj);
			ret._callback = callback;
			ret._viewMode = ViewMode.DESC;
			return ret;
		}

		/// <summary>
		/// 各セルがクリックされたときのコールバック
		/// </summary>
		/// <param name="cell">対象の実セル</param>
		private void _ClickAction(ListRealCellBase cell)
		{
			// Without a callback the tap does nothing, not even the sound.
			if (_callback != null)
			{
				TalsaRa.SoundManager.PlaySE(
					DalnomexResourceDefine.SE.Common.GROUP_NAME,
					DalnomexResourceDefine.SE.Common.OK);
				_callback(this._virtual);
			}
		}

		/// <summary>
		/// セル情報更新処理
		/// </summary>
		/// <param name="newCellData">仮想セル情報</param>
		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			_virtual = newCellData as ArenaRivalListVirtualCell;

			InitView();
		}

		/// <summary>
		/// 表示情報更新
		/// </summary>
		private void InitView()
		{
			// A rival with no grade id shows neither grade label nor icon.
			if (string.IsNullOrEmpty(_virtual.info.gradeId))
			{
				_gradeLabel.enabled = false;
				_gradeTextureLoader.texture.enabled = false;
			}
			else
			{
				// The label is shown only when the master data has the grade; the icon is
				// requested either way.
				GradeInfo grade = DalnomexDataManager.GetMaster().GetGradeInfo(_virtual.info.gradeId);
				if (grade != null)
				{
					_gradeLabel.enabled = true;
					_gradeLabel.text = grade.name;
				}
				else
				{
					_gradeLabel.enabled = false;
				}
				// Hidden until the load reports success, so a recycled row does not show the
				// previous rival's icon meanwhile.
				_gradeTextureLoader.texture.enabled = false;
				_gradeTextureLoader.LoadAsset(
					DalnomexResourceDefine.Image.GetArenaIcon(_virtual.info.gradeId),
					(bool isSuccess) =>
				{
					_gradeTextureLoader.texture.enabled = isSuccess;
				});
			}

			_levelLabel.text = Localize.Get("arena.rival.level", _virtual.info.rank);
			_levelAverageLabel.text = Localize.Get("arena.level", _virtual.info.average);
			_nameLabel.text = _virtual.info.name;

			// Tints every widget in _changeColorWidgets with the leader card's attribute color.
			ChangeUIColor(_virtual.GetLeaderCardInfo().masterCard.attribute);

			UpdateLeaderThumbnail();
			UpdatePartyThumbnail();
			SetGainUpIcon();
		}

		/// <summary>
		/// ゲインアップアイコンを設定
		/// </summary>
		private void SetGainUpIcon()
		{
			// Shown only when the rival's level sum reaches the border and the deck holds all 16
			// cards; a 15-card deck never qualifies, whatever its levels.
			if ((_virtual.GetPartyTotalLevel() >= _virtual.gainUpTotalLevelBorder) &&
				(_virtual.GetDeckAllCardsCount() == DECK_MAX_COUNT))
			{
				_gainUpIcon.gameObject.SetActive(true);
			}
			else
			{
				_gainUpIcon.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// リーダーアイコン更新
		/// </summary>
		private void UpdateLeaderThumbnail()
		{
			// Created on the first bind only; later binds of the recycled row reuse it.
			if(_iconController == null)
			{
				_iconController = DalnomexThumbnailController.Create(_icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
				_iconController.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
				_iconController.SetSize((int)ThumbSize.LEADER);
				_iconController.SetDepth(THUMBNAIL_DEPTH);
				_iconController.button.AddDepth(THUMBNAIL_DEPTH);
			}

			_iconController.UpdateCard(_virtual.GetLeaderCardInfo());
			// Handlers are reassigned on every bind and read _virtual when fired, so they act on
			// whatever rival the row shows at that moment; long-press index 0 means the leader.
			_iconController.button.onLongPress = ()=>
			{
				_virtual.OnIconLongPress(0);
			};
			_iconController.button.onClick = ()=>
			{
				_callback(_virtual);
			};
		}

		/// <summary>
		/// パーティアイコン更新
		/// </summary>
		private void UpdatePartyThumbnail()
		{
			if(_teamIconController == null)
			{
				_teamIconController = new List<DalnomexThumbnailController>();
				foreach(var icon in _teamIcons)
				{
					DalnomexThumbnailController ctrl = DalnomexThumbnailController.Create(icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
					ctrl.SetSize((int)ThumbSize.PARTY);
					ctrl.SetDepth(THUMBNAIL_DEPTH);
					ctrl.button.AddDepth(THUMBNAIL_DEPTH);
					_teamIconController.Add(ctrl);
				}
			}

			var icons = _virtual.GetPartyCardsInfo();
			// Loops over the icon slots, not the cards: slots past the party size are hidden, and
			// party cards past the slot count are not shown.
			for (int i = 0; i < _teamIcons.Length; ++i)
			{
				if (icons != null && i < icons.Count && icons[i] != null)
				{
					// Local copy so each closure keeps its own slot number rather than the shared
					// loop variable.
					var index = i;
					_teamIconController[i].gameObject.SetActive(true);
					_teamIconController[i].UpdateCard(icons[index]);
					_teamIconController[i].button.onLongPress = ()=>
					{
						// Offset by one because index 0 in OnIconLongPress is the leader.
						_virtual.OnIconLongPress(index + 1);
					};
					_teamIconController[i].button.onClick = ()=>
					{
						_callback(_virtual);
					};
				}
				else
				{
					_teamIconController[i].gameObject.SetActive(false);
				}
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// 表示モードを切り替える
		/// </summary>
		public void ChangeViewMode()
		{
			// Kills a running fade so a quick second press does not run two sequences on the same
			// groups.
			if (_seq != null)
			{
				_seq.Kill();
			}

			_seq = DOTween.Sequence();
			// Fade out, then fade in, one after the other via Append; the mode flips at once,
			// before the animation ends.
			if(_viewMode == ViewMode.DESC)
			{
				_seq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(_descGroup));
				_seq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(_teamGroup));
				_viewMode = ViewMode.TEAM;
			}
			else
			{
				_seq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(_teamGroup));
				_seq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(_descGroup));
				_viewMode = ViewMode.DESC;
			}
			_seq.Play();
		}

		/// <summary>
		/// UIの色変更
		/// </summary>
		private void ChangeUIColor(GameEnum.Attribute attr)
		{
			_changeColorWidgets.ForEach((ui)=>
			{
				// ATTRIBUTE_COLOR must contain the leader's attribute.
				ui.color = GameDefine.ATTRIBUTE_COLOR[attr];
			});
		}

		#endregion
	}
}
