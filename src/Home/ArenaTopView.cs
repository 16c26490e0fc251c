namespace Home
{
	using TalsaRa;
	using Dalnomex;
	using Network;
	using UnityEngine;
	using System;


	/// <summary>
	/// Game/Arena/Topの画面のViewクラス
	/// </summary>
	public class ArenaTopView : MonoBehaviourExtend
	{
		#region inspector settings
		/// <summary>
		/// グレード名表示ラベル
		/// </summary>
		[SerializeField]
		private UILabel _gradeNameLabel;

		/// <summary>
		/// グレードアイコン画像
		/// </summary>
		[SerializeField]
		private UITexture _gradeIconTexture;

		/// <summary>
		/// ライバル一覧ボタン
		/// </summary>
		[SerializeField]
		private DalnomexButtonBase _rivalPageButton;

		/// <summary>
		/// 報酬ボタン
		/// </summary>
		[SerializeField]
		private DalnomexButtonBase _rewardPageButton;

		/// <summary>
		/// 交換ボタン
		/// </summary>
		[SerializeField]
		private DalnomexButtonBase _exchangePageButton;

		/// <summary>
		/// アリーナポイントラベル
		/// </summary>
		[SerializeField]
		private UILabel _arenaPointLabel;

		/// <summary>
		/// アリーナポイントゲージ
		/// </summary>
		[SerializeField]
		private UIProgressBar _arenaPointGauge;

		/// <summary>
		/// BPオブジェクト
		/// </summary>
		[SerializeField]
		private ArenaBPObject _bpObject;

		/// <summary>
		/// ガチャバッジ(ボタンの右端に表示するやつ）
		/// </summary>
		[SerializeField]
		private GameObject _gachaBadge;

		/// <summary>
		/// ガチャバッジの中に表示している数字ラベル
		/// </summary>
		[SerializeField]
		private UILabel _gachaBadgeLabel;

		/// <summary>
		/// 連勝オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _streakGroup;

		/// <summary>
		/// 連勝ラベル
		/// </summary>
		[SerializeField]
		private UILabel _streakLabel;

		/// <summary>
		/// サブ条件
		/// </summary>
		[SerializeField]
		private ArenaSubCondition _subCondition;

		/// <summary>
		/// バナー
		/// </summary>
		[SerializeField]
		private BannerInfiniteScroll _banner;

		/// <summary>
		/// 勝利ラベル
		/// </summary>
		[SerializeField]
		private UILabel _winLabel;
		#endregion



		#region variables

		/// <summary>
		/// テクスチャローダー（アイコン）
		/// </summary>
		private TextureAssetLoader _iconLoader;
		#endregion



		/// <summary>
		/// バナー
		/// </summary>
		public BannerInfiniteScroll banner
		{
			get
			{
				return _banner;
			}
		}



		#region private method
		private void Awake ()
		{
			// アリーナのグレードアイコン用のローダー生成
			this._iconLoader = this._gradeIconTexture.gameObject.AddComponent<TextureAssetLoader> ();
		}
		#endregion

		#region public method
		/// <summary>
		/// 表示情報セット
		/// </summary>
		/// <param name="gradeDetail">グレード詳細情報</param>
		public void SetView (ArenaTopDisplay.GradeDetail gradeDetail)
		{
			// 現在グレードのセット
			this._gradeNameLabel.text = gradeDetail.GradeName;
			this._iconLoader.LoadAsset (gradeDetail.GradeIconName, null);

			// The sub-condition text and streak count come from the next grade, not the current
			// one.
			this.SetSubCondition (gradeDetail);
			this.SetArenaPointGauge (gradeDetail.arenaInfo);

			// ガチャ契約数の表示設定
			this.SetGachaBadge (gradeDetail.arenaInfo.gachaDrawCount);

			// BP回復までの時間表示有効化
			_bpObject.TimeEnable = true;
		}


		/// <summary>
		/// ライバル一覧ページへ飛ぶボタンにアクションのセット
		/// </summary>
		/// <param name="action">アクション</param>
		public void SetRivalPageButton (System.Action action)
		{
			this._rivalPageButton.onClick = action;
		}


		/// <summary>
		/// 報酬ページへ飛ぶボタンにアクションのセット
		/// </summary>
		/// <param name="action">アクション</param>
		public void SetRewardPageButton (System.Action action)
		{
			this._rewardPageButton.onClick = action;
		}


		/// <summary>
		/// 交換ページへ飛ぶボタンにアクションのセット
		/// </summary>
		/// <param name="action">アクション</param>
		public void SetExchangePageButton (System.Action action)
		{
			this._exchangePageButton.onClick = action;
		}


		/// <summary>
		/// サブ条件にまつわるViewの表示の設定
		/// </summary>
		/// <param name="gradeDetail">グレード詳細情報</param>
		private void SetSubCondition (ArenaTopDisplay.GradeDetail gradeDetail)
		{
			// サブ条件ラベル
			this._subCondition.InitView (gradeDetail.NextSubConditionDesription, gradeDetail.IsClearedNextSubCondition);

			// 連勝数表示の設定
			this.SetStreakLabel (gradeDetail.NextSubConditionRemainStreak);
		}


		/// <summary>
		/// 連勝数表示の設定
		/// </summary>
		/// <param name="count">連勝数</param>
		public void SetStreakLabel (int count)
		{
			// 連勝数が0より大きければ、表示する
			if (count > 0)
			{
				// Shown only for a positive remaining count; the -1 sentinel and 0 both hide it.
				this._streakGroup.SetActive (true);
				this._streakLabel.text = Localize.Get("arena.subcondition.winning_streak.remain", count);
			}
			else
			{
				this._streakGroup.SetActive (false);
			}
		}


		/// <summary>
		/// アリーナポイントゲージの設定
		/// </summary>
		private void SetArenaPointGauge (ArenaGetInfo arenaGetInfo)
		{
			// 無限ランクの時はいったん空を入れる
			if (arenaGetInfo.isMaxGrade)
			{
				// The top grade has no next grade, so the label and gauge are cleared instead of
				// reading nextGrade.
				this._arenaPointLabel.text = string.Empty;
				this._winLabel.text        = Localize.Get("arena.subcondition.non");

				// ゲージも0で
				this._arenaPointGauge.value = 0f;
			}
			else
			{
				// 無限ランク以外ならポイント差を入れる
				this._winLabel.text        = Localize.Get("arena.label.win");
				// Points left to the next grade. Example: needPoint 1000, current 650 shows 350.
				this._arenaPointLabel.text = (arenaGetInfo.nextGrade.needPoint - arenaGetInfo.point.current).ToString();

				// Fill ratio of the gauge; 650/1000 gives 0.65. It is not clamped, and needPoint 0
				// here would divide by zero.
				this._arenaPointGauge.value = (float)arenaGetInfo.point.current/ (float)arenaGetInfo.nextGrade.needPoint;
			}
		}


		/// <summary>
		/// ガチャバッジの設定
		/// </summary>
		/// <param name="count">カウント</param>
		public void SetGachaBadge (int count)
		{
			if (count > 0)
			{
				this._gachaBadge.SetActive (true);
				// The badge shows at most two digits; 100 and above display as "99+".
				this._gachaBadgeLabel.text = count <= 99 ? count.ToString () : "99+";
			}
			else
			{
				this._gachaBadge.SetActive (false);
			}
		}
		#endregion
	}
}
