/*
 * Shows one mission event row in a recycled scrolling list by drawing the data held in the virtual
 * cell currently bound to it. UpdateCellView stores that virtual cell, and SetUpView then fills in
 * the banner, term, clear mark, progress, title, lock overlay and fade from its eventInfo. Banner
 * images load in coroutines on the drag area, and a result is applied only if the cell still wants
 * that same URL. The cell owns the loaded texture and destroys it when it is replaced or when
 * DestroyImage is called. Taps reach the callback given to Initialize only for unlocked events.
 */
using UnityEngine;
using System;


namespace Home.Mission
{
	//  一覧の真の姿と仮の姿と
	//  今回は仮の姿の方に表示すべきデータを持たせることにしました。
	public class MissionEventListRealCell : TalsaRa.ListRealCellBase
	{
		#region SerializeField

		[SerializeField]
		private UILabel _titleLabel;
		[SerializeField]
		private GameObject _limitGroup;
		[SerializeField]
		private UILabel _limitLabel;
		[SerializeField]
		private UITexture _bgTexture;
		[SerializeField]
		private UIWidget _baseWidget;
		[SerializeField]
		private GameObject _progressGroup;
		[SerializeField]
		private UIProgressBar _progressBar;
		[SerializeField]
		private UILabel _progressLabel;
		[SerializeField]
		private UISprite _clearSprite;
		[SerializeField]
		private GameObject _lockedScreen;
		[SerializeField]
		private UILabel _lockedInfoLabel;
		#endregion
		/// <summary>
		/// Events with allReceived set are drawn at 0.6 alpha to look finished; all others are
		/// drawn at full alpha.
		/// </summary>
		readonly float NORMAL_COMPLETE_ALPHA = 0.6f;
		readonly float NORMAL_CURRENT_ALPHA = 1.0f;

		/// <summary>
		/// This is the current data source, set on every rebind; every display method and the click
		/// handler read eventInfo through it.
		/// </summary>
		private MissionEventListVirtualCell _virtual;

		private Action<Network.MissionListEventInfo> _callback = null;

		private Texture2D _tex;

		/// <summary>
		/// Holds the URL of the latest banner request, so a load that finishes after the cell has
		/// been rebound can tell that its result is stale.
		/// </summary>
		private string _bannerUrl;

		public UIWidget BaseWidget { get { return _baseWidget; } }

		#region Initialize

		public void Awake()
		{
			// Hooks this cell's tap handling into the base cell's ClickAction.
			this.ClickAction = _ClickAction;
		}

		/// <summary>
		/// Clones the prefab and stores the callback on the clone; the callback later receives the
		/// bound event's info.
		/// </summary>
		public static MissionEventListRealCell Initialize(MissionEventListRealCell prefab, Action<Network.MissionListEventInfo> callback)
		{
			MissionEventListRealCell go = Instantiate(prefab);

			go._callback = callback;

			return go;
		}

		#endregion

		#region ボタン scriptAccessors

		private void _ClickAction(TalsaRa.ListRealCellBase cell)
		{
			// A locked event plays no sound and fires no callback.
			if (_callback != null && !_virtual.eventInfo.locked)
			{
				TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				_callback(_virtual.eventInfo);
			}
		}
		#endregion

		public void DestroyImage()
		{
			Destroy(_tex);
		}

		protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
		{
			// dataの更新
			_virtual = newCellData as MissionEventListVirtualCell;
			// ここに表示関連のあらゆる処理({中位個々の表示})
			SetUpView();
		}

		private void SetUpView()
		{
			var bgTextureUrl = GameDefine.GetStatPath("/" + _virtual.eventInfo.masterInfo.resourceId);
			_bannerUrl = bgTextureUrl;

			// The banner URL is built from the master resourceId; an empty result hides the banner
			// texture instead of loading.
			if (!string.IsNullOrEmpty(bgTextureUrl))
			{
				_bgTexture.enabled = true;
				_dragArea.StartCoroutine(DalnomexBannerUtility.LoadImage(bgTextureUrl, (texture, success) =>
				{
					// If the cell is bound to event A, starts loading A's banner, and is then
					// recycled to B, A's callback sees A's URL differ from _bannerUrl. It destroys
					// A's texture rather than showing the wrong banner or keeping it.
					if (bgTextureUrl == _bannerUrl)
					{
						_UpdateBannerTexture(texture, success);
					}
					else if (texture != null)
					{
						Destroy(texture);
					}
				}));
			}
			else
			{
				_bgTexture.enabled = false;
			}

			var start = string.Empty;
			var end = string.Empty;

			// A start or end of 0 or less counts as unset and leaves that string empty; the term
			// row hides only when both are unset.
			if (_virtual.eventInfo.masterInfo.term.start > 0)
			{
				var startDate = TalsaRa.TimeUtility.ConvertUnixToJST(_virtual.eventInfo.masterInfo.term.start);
				start = startDate.ToString(Localize.Get("exchange.time.format"));
			}

			if (_virtual.eventInfo.masterInfo.term.end > 0)
			{
				end = TalsaRa.TimeUtility.ConvertUnixToJST(_virtual.eventInfo.masterInfo.term.end).ToString(Localize.Get("exchange.time.format"));
			}

			if (string.IsNullOrEmpty(start) && string.IsNullOrEmpty(end))
			{
				_limitGroup.SetActive(false);
			}
			else
			{
				_limitGroup.SetActive(true);
				_limitLabel.text = Localize.Get("mission.event.term", start, end);
			}

			_clearSprite.enabled = _virtual.eventInfo.allReceived;

			SetProgress();

			_titleLabel.text = _virtual.eventInfo.masterInfo.name;

			SetLockScreen();

			if (_virtual.eventInfo.allReceived)
			{
				BaseWidget.alpha = NORMAL_COMPLETE_ALPHA;
			}
			else
			{
				BaseWidget.alpha = NORMAL_CURRENT_ALPHA;
			}
		}

		/// <summary>
		/// The overlay appears only if the event is locked and the unlocking event is found in
		/// master data; otherwise no overlay is shown, though progress stays hidden and taps stay
		/// blocked while locked.
		/// </summary>
		private void SetLockScreen()
		{
			if (_virtual.eventInfo.locked)
			{
				var eventInfo = DalnomexDataManager.GetMaster().GetMissionEventInfo(_virtual.eventInfo.masterInfo.unlockMissionEventid);
				if (eventInfo != null)
				{
					_lockedScreen.SetActive(true);
					_lockedInfoLabel.text = Localize.Get("mission.locked.message", eventInfo.name);
				}
				else
				{
					_lockedScreen.SetActive(false);
				}
			}
			else
			{
				_lockedScreen.SetActive(false);
			}
		}

		private void SetProgress()
		{
			if (_virtual.eventInfo.locked)
			{
				_progressGroup.SetActive(false);
				return;
			}

			_progressGroup.SetActive(true);

			if (_virtual.eventInfo.allReceived)
			{
				_progressLabel.enabled = false;
				_progressBar.value = 1;
			}
			else
			{
				_progressLabel.enabled = true;
				_progressLabel.text = Localize.Get("common.frac", _virtual.eventInfo.progress.Item1, _virtual.eventInfo.progress.Item2);
				// With progress (3, 5), the label receives 3 and 5 through the "common.frac"
				// format and the bar is set to 3f/5 = 0.6.
				_progressBar.value = (float)_virtual.eventInfo.progress.Item1 / _virtual.eventInfo.progress.Item2;
			}
		}

		private void _UpdateBannerTexture(Texture2D texture, bool success)
		{
			// The old texture is destroyed before the new one is stored, so each cell keeps at
			// most one banner texture.
			if (_tex != null)
			{
				DestroyImage();
			}

			_tex = texture;
			_bgTexture.mainTexture = _tex;
			_bgTexture.enabled = true;
		}
	}
}
