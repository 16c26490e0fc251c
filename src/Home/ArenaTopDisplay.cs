/*
 * Runs the arena top screen. On enable it wires the view's rival, reward and exchange buttons to
 * its own handlers. It then fetches arena info over the network, combines the response with master
 * grade data into a GradeDetail, and passes that to the view along with any banners. That
 * GradeDetail is the only state the handlers share: the reward button forwards whatever was last
 * stored. The rival button checks the user's BP and either switches screens or first opens a BP
 * recovery window. On disable, the banner is reset.
 */
namespace  Home {

	using TalsaRa;
	using GameEnum;
	using Dalnomex;
	using Dalnomex.Api;
	using Network;

	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;


	/// <summary>
	/// （トップ）のスクリプト
	/// </summary>
	public class ArenaTopDisplay : HomeDisplayBase
	{
		#region variables

		[SerializeField]
		private ArenaTopView _arenaTopView;

		/// <summary>
		/// グレード詳細情報
		/// </summary>
		private GradeDetail _gradeDetail;

		#endregion



		/// <summary>
		/// グレード詳細情報
		/// </summary>
		public class GradeDetail
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="arenaGradeInfo">アリーナグレード情報</param>
			/// <param name="gradeInfo">現在グレード情報</param>
			public GradeDetail (ArenaGetInfo arenaGradeInfo, GradeInfo gradeInfo)
			{
				arenaInfo = arenaGradeInfo;
				currentGradeInfo = gradeInfo;

				// The properties below treat a null next grade as "no next rank" and fall back to
				// an empty string or -1.
				nextGradeInfo = DalnomexDataManager.GetMaster ().GetNextGrade (gradeInfo);
			}

			#region public properties
			/// <summary>
			/// アリーナ情報
			/// </summary>
			public ArenaGetInfo arenaInfo { get; private set;}

			/// <summary>
			/// 現在グレード情報
			/// </summary>
			public GradeInfo currentGradeInfo { get; private set;}

			/// <summary>
			/// 次グレード情報
			/// </summary>
			/// <value>The next grade info.</value>
			public GradeInfo nextGradeInfo { get; private set;}
			#endregion

			#region public method

			/// <summary>
			/// グレード名を取得
			/// </summary>
			public string GradeName
			{
				get
				{
					return currentGradeInfo.name;
				}
			}

			/// <summary>
			/// グレードアイコン名を取得
			/// </summary>
			public string GradeIconName
			{
				get
				{
					return DalnomexResourceDefine.Image.GetArenaIcon (currentGradeInfo.gradeId);
				}
			}

			/// <summary>
			/// グレードの並び順を取得
			/// </summary>
			public int GradeSequence
			{
				get
				{
					return this.currentGradeInfo.sequence;
				}
			}

			/// <summary>
			/// 次ランクのサブ条件を達成したかどうかを取得
			/// </summary>
			public bool IsClearedNextSubCondition
			{
				get
				{
					// If the arena info carries no sub condition, it reads as not cleared rather
					// than throwing.
					return this.arenaInfo.subCondition != null && this.arenaInfo.subCondition.cleared;
				}
			}

			/// <summary>
			/// 次ランクのサブ条件の文言を取得
			/// </summary>
			public string NextSubConditionDesription
			{
				get
				{
					// 次ランクがないか、サブ条件が設定されていない場合は空文字を返す
					if (this.nextGradeInfo != null && this.nextGradeInfo.subCondition != null)
					{
						return this.nextGradeInfo.subCondition.description;
					}

					return string.Empty;
				}
			}

			/// <summary>
			/// 次ランクのサブ条件の残り連勝数を取得
			/// </summary>
			public int NextSubConditionRemainStreak
			{
				get
				{
					// 次ランクがないか、サブ条件が設定されていない場合は-1を返す
					if (this.nextGradeInfo != null && this.nextGradeInfo.subCondition != null)
					{
						GradeSubConditionInfo subConditionInfo = this.nextGradeInfo.subCondition;
						if (subConditionInfo.type == SubConditionType.WINNING_STREAK)
						{
							// Worked example: a sub condition needing 5 straight wins with a
							// current streak of 2 gives 3. The view shows the streak group only
							// when this value is above 0, so 0 and the -1 below both hide it.
							return subConditionInfo.count - this.arenaInfo.subCondition.currentStreak;
						}
					}

					// Also returned when the next rank's sub condition is of a type other than
					// winning streak.
					return -1;
				}
			}
			#endregion
		}


		#region public method
		public override void OnStart()
		{
			// Registers this display for the ARENA state and starts it hidden until the scene
			// manager enables it.
			RegisterScene(HomeSceneManager.DisplayState.ARENA);
			this.SetActive(false);
		}


		/// <summary>
		/// 表示開始コルーチン呼び出し
		/// </summary>
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// The buttons are wired before the fetch. Until the fetch succeeds, _gradeDetail keeps
			// its previous value (null on first display), and RewardButtonAction forwards that
			// value.
			this._arenaTopView.SetRivalPageButton (this.RivalButtonAction);
			this._arenaTopView.SetRewardPageButton (this.RewardButtonAction);
			this._arenaTopView.SetExchangePageButton (this.ExchangeButtonAction);

			// The enable sequence does not finish until the arena info request and view setup
			// below have completed.
			yield return this.StartCoroutine (this.GetArenaInfoCoroutine ());
		}


		protected override void OnHomeEnableComplete ()
		{
			// シチュエーションに応じたボイスの再生
			SoundManager.PlayAssetVoice (DalnomexDataManager.GetMaster ().GetSituationVoice (VoiceSituationType.ARENA_TOP));
			// チュートリアル表示
			this.manager.popupTutorialController.Show (PopupTutorialType.ARENA);

			// adnroid対応
			DalnomexAndroidBackKey.CreateKeyBindObjectHome (this.gameObject, this.manager, 90);
		}


		protected override void OnHomeDisableComplete ()
		{
			// URLを更新して再生成すると一時的に残ってしまうので、非表示時バナーの表示をリセット
			this._arenaTopView.banner.Reset ();
		}
		#endregion



		#region private method
		/// <summary>
		/// アリーナ情報取得
		/// </summary>
		private IEnumerator GetArenaInfoCoroutine ()
		{
			// responseDto stays null unless the callback gets a non-null dto, so a failed request
			// skips all view setup below.
			ArenaGetInfoResponseDto responseDto = null;
			ArenaGetInfoConnection connection = new ArenaGetInfoConnection (
				(ArenaGetInfoResponseDto dto) => {
					// レスポンスがなければFaultはコネクションが持っている
					if (dto == null)
					{
						return false;
					}

					responseDto = dto;
					return true;
				}
			);
			// Yielding the connection suspends this coroutine until the request finishes.
			yield return connection;

			if (responseDto != null)
			{
				// アリーナ情報取得
				ArenaGetInfo arenaGradeInfo = new ArenaGetInfo(responseDto);
				// The grade id comes from the server response, and its details are looked up in
				// master data.
				GradeInfo gradeInfo = DalnomexDataManager.GetMaster().GetGradeInfo(arenaGradeInfo.gradeId);
				this._gradeDetail = new GradeDetail(arenaGradeInfo, gradeInfo);

				// Viewに情報セット
				this._arenaTopView.SetView (this._gradeDetail);

				// バナー情報があればBanner設定
				if (arenaGradeInfo.bannerList.Count > 0)
				{
					// Banners load only when at least one is listed. Each one uses its image path,
					// with null passed as the second setting.
					List<BannerInfiniteScroll.BannerSetting> bannerSettings = new List<BannerInfiniteScroll.BannerSetting> ();
					foreach (var one in arenaGradeInfo.bannerList)
					{
						bannerSettings.Add (new BannerInfiniteScroll.BannerSetting (one.imagePath, null));
					}

					this._arenaTopView.banner.LoadBanners (bannerSettings);
				}
			}
		}


		/// <summary>
		/// ライバル一覧ボタンのアクション
		/// </summary>
		private void RivalButtonAction ()
		{
			// BPが0ならBP回復のポップアップ
			if (DalnomexDataManager.GetUser().bpCount == 0)
			{
				// At zero BP the screen switch is deferred to the recovery coroutine, which
				// re-checks BP afterwards.
				this.StartCoroutine(this.RecoverBPCoroutine());
			}
			// そうでなければ遷移
			else
			{
				manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.ARENA_RIVAL);
			}
		}


		/// <summary>
		/// BP回復コルーチン
		/// </summary>
		private IEnumerator RecoverBPCoroutine ()
		{
			// とりあえずBP回復でポップアップだしておく (1戦に使うBPは1)
			BPRecoverWindow w = BPRecoverWindow.Create(gameObject, 1);
			// The single close button closes the window. The loop below then polls once per frame
			// until the window reference compares equal to null.
			w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, w.Close);
			w.Open();
			while (w != null)
			{
				yield return 0;
			}

			// poupの結果ﾁｪｯｸして遷移
			if (DalnomexDataManager.GetUser().bpCount != 0)
			{
				// The screen switches only if the popup left the user with BP. Closing the window
				// without recovering keeps the player on this screen.
				manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.ARENA_RIVAL);
			}
		}


		/// <summary>
		/// 報酬ボタンのアクション
		/// </summary>
		private void RewardButtonAction ()
		{
			// 現在グレード情報のセット
			ArenaGradeParameter parameter = new ArenaGradeParameter ();
			// Passes the grade fetched in GetArenaInfoCoroutine so the reward screen can show the
			// current grade.
			parameter.CurrentGradeDetail = this._gradeDetail;

			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.ARENA_REWARD, parameter);
		}


		/// <summary>
		/// 交換ボタンのアクション
		/// </summary>
		private void ExchangeButtonAction ()
		{
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.GACHA_ARENA);
		}
		#endregion
	}
}
