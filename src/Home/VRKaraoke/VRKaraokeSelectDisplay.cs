/*
 * Shows the VR karaoke song picker. On enable it reads the song list from master data and shows
 * the first song in the balloon and bottom description. With one song it places a single icon;
 * with more it builds an infinite scroll whose cell indices wrap onto the list. When the scroll
 * settles on a new center, the balloon closes, and half a second later it reopens with that song
 * while the song's sample BGM loads and plays. The decide button opens the story view for the
 * selected song, and the story's end callback returns here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Home.VRKaraoke
{
	public class VRKaraokeSelectDisplay : HomeDisplayBase
	{
		[SerializeField]
		private DalnomexButtonBase _decideButton;
		[SerializeField]
		private VRKaraokeBalloon _balloonInfo;
		[SerializeField]
		private UILabel _songCount;
		[SerializeField]
		private UIWidget _arrowContainer;
		[SerializeField]
		private DalnomexButtonBase _arrowLeft;
		[SerializeField]
		private DalnomexButtonBase _arrowRight;
		[SerializeField]
		private GameObject _bottomDescriptionBack;
		[SerializeField]
		private UILabel _bottomDescription;
		[SerializeField]
		private Transform _iconContainer;
		[SerializeField]
		private DalnomexInfiniteScroll _iconInfinitScroll;
		[SerializeField]
		private VRKaraokeIcon _iconPref;

		/// <summary>
		/// Song list from master data; every index taken from a scroll cell is wrapped modulo its
		/// Count before it is used.
		/// </summary>
		private List<Network.VRKaraokeInfo> _infos;
		/// <summary>
		/// Position in _infos of the centered song; it is reset to 0 on each enable and read by the
		/// sample music and decide handlers.
		/// </summary>
		private int _selectIndex;
		/// <summary>
		/// The pending delayed ChangeSongInfo, kept so a newer center change can stop it.
		/// </summary>
		private Coroutine _waitCoroutine;
		/// <summary>
		/// Holds the icon used when there is exactly one song, so later enables reuse it by karaoke
		/// id instead of instantiating again.
		/// </summary>
		private List<VRKaraokeIcon> _icons = new List<VRKaraokeIcon>();
		/// <summary>
		/// One loader per BGM asset name, so returning to a song skips loading it again until the
		/// display is disabled.
		/// </summary>
		private List<TalsaRa.AssetLoader> _bgmLoaders = new List<TalsaRa.AssetLoader>();

		//=====----------------------------
		// MonoBehaviour
		//=====----------------------------
		public override void OnStart()
		{
			// DisplayStateの登録
			RegisterScene(HomeSceneManager.DisplayState.VR_KARAOKE_SELECT);

			_decideButton.onClick = OnDecideButtonClick;
			_arrowLeft.onClick = OnLeftButtonClick;
			_arrowRight.onClick = OnRightButtonClick;

			// アクティブを落とす
			SetActive(false);
		}

		//=====----------------------------
		// HomeDisplayBase
		//=====----------------------------
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			_infos = DalnomexDataManager.GetMaster().GetVRKaraokeList();

			if (_infos != null)
			{
				int length = _infos.Count;

				if (length > 0)
				{
					UpdateSongInfo(_infos[0]);
				}

				// A single song gets one static icon instead of the infinite scroll.
				if (length == 1)
				{
					var vrInfo = _infos[0];

					bool isNew = DalnomexDataManager.GetUser().IsNewVRKaraoke(vrInfo.vrKaraokeId);

					var icon = _icons.Find(k => k.karaokeId == vrInfo.vrKaraokeId);

					if (icon == null)
					{
						icon = UnityEngine.Object.Instantiate(_iconPref);
						_icons.Add(icon);
					}
						
					icon.Setup(vrInfo.vrKaraokeId, vrInfo.jacketResourceId, isNew);

					icon.transform.SetParent(_iconContainer, false);
				}

				if (length > 1)
				{
					// Scroll indices can run past either end of the list, so each cell wraps its
					// index before setting up the icon with that song's jacket and new flag.
					_iconInfinitScroll.CreateCells(length, _iconPref, (param) =>
					{
						int index = param.index;
						// A negative scroll index is shifted into range before the modulo; larger
						// indices wrap, e.g. with 5 songs index 7 becomes 2.
						if (index < 0)
						{
							// With 5 songs, index -7 gives -7 % 5 = -2, then -2 + 5 = 3.
							index = index % length + length;
						}

						index %= length;

						var vrInfo = _infos[index];

						bool isNew = DalnomexDataManager.GetUser().IsNewVRKaraoke(vrInfo.vrKaraokeId);

						var icon = param.component as VRKaraokeIcon;

						if (icon != null)
						{
							icon.Setup(vrInfo.vrKaraokeId, vrInfo.jacketResourceId, isNew);
						}
					});

					_iconInfinitScroll.onMoveEndCell = _MoveEndCell;
				}

				if (length > 1)
				{
					_arrowContainer.alpha = 1;
				}
				else
				{
					// The arrows are dimmed when there is nothing to scroll to.
					_arrowContainer.alpha = 0.3f;
				}
				_songCount.text = _infos.Count.ToString();
			}

			_selectIndex = 0;

			// Each enable starts the scroll from its origin, matching _selectIndex 0.
			_ResetIconPanel();

			_iconInfinitScroll.onChangeCenter = ChangeCenter;

			yield break;
		}

		private IEnumerator _WaitAction(float time, Action action)
		{
			yield return new WaitForSeconds(time);

			if (action != null)
			{
				action();
			}
		}

		private void ChangeCenter(DalnomexInfiniteScroll.ScrollCellParam param)
		{
			int index = param.index;

			if(index < 0)
			{
				// With 3 songs, index -4 gives -1 + 3 = 2.
				index = index % _infos.Count + _infos.Count;
			}

			index %= _infos.Count;

			_selectIndex = index;

			// The balloon closes at once, but reopening is deferred.
			StartCoroutine(_balloonInfo.CloseAnimation());

			if(_waitCoroutine != null)
			{
				StopCoroutine(_waitCoroutine);
			}

			// Restarting the wait means fast scrolling only updates the info and music for the
			// last center reached within 0.5 s.
			_waitCoroutine = StartCoroutine(_WaitAction(0.5f, ChangeSongInfo));
		}

		private void ChangeSongInfo()
		{
			UpdateSongInfo(_infos[_selectIndex]);

			StartCoroutine(_balloonInfo.OpenAnimation());

			StartCoroutine(_PlaySampleMusic());
		}

		/// <summary>
		/// Sets up the cell a scroll movement ended on again, using the same wrapping as the cell
		/// creation callback; a null param is ignored.
		/// </summary>
		private void _MoveEndCell(DalnomexInfiniteScroll.ScrollCellParam param)
		{
			if (param == null)
			{
				return;
			}

			int index = param.index;

			if (index < 0)
			{
				index = index % _infos.Count + _infos.Count;
			}

			index %= _infos.Count;

			var vrInfo = _infos[index];

			bool isNew = DalnomexDataManager.GetUser().IsNewVRKaraoke(vrInfo.vrKaraokeId);

			var icon = param.component as VRKaraokeIcon;

			if (icon != null)
			{
				icon.Setup(vrInfo.vrKaraokeId, vrInfo.jacketResourceId, isNew);
			}
		}

		private void _ResetIconPanel()
		{
			_iconInfinitScroll.transform.localPosition = Vector3.zero;
			UIPanel panel = _iconInfinitScroll.GetComponent<UIPanel>();
			// The panel's clip offset is zeroed together with the position so the clipped view
			// returns to its starting framing.
			panel.clipOffset = Vector2.zero;
		}
		
		protected override void OnHomeEnableComplete()
		{
			manager.ui.backButton.SetPosition(false);
			// The back button goes to My Page instead of doing its default action.
			manager.ui.backButton.ClickOverrideAction = () => { manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE, null); };
			manager.ui.backButton.SetActive(true);

			// Plays the sample for the first song, because _selectIndex was set to 0 during the
			// enable coroutine.
			StartCoroutine(_PlaySampleMusic());

			StartCoroutine(_balloonInfo.OpenAnimation());
		}

		protected sealed override IEnumerator OnHomeDisableStartCoroutine()
		{
			//アクティブを切る前にBGMを戻す
			manager.PlayBgm(bgmType);
			yield break;
		}

		protected void OnHomeDisableComplete()
		{
			// Destroying the loader components means the next enable loads each BGM again.
			for (int i = 0; i < _bgmLoaders.Count; i++)
			{
				GameObject.Destroy(_bgmLoaders[i]);
			}
			_bgmLoaders.Clear();

			_iconInfinitScroll.Reset();
		}

		private IEnumerator _PlaySampleMusic()
		{
			Network.VRKaraokeInfo music = _infos[_selectIndex];

			if (string.IsNullOrEmpty(music.bgm))
			{
				yield break;
			}

			if (_bgmLoaders == null)
			{
				_bgmLoaders = new List<TalsaRa.AssetLoader>();
			}

			var bgmLoader = _bgmLoaders.Find(a => { return a.assetName == music.bgm; });
			if (bgmLoader == null)
			{
				bool loadEnd = false;
				// The loader is added as a component of this object, and the coroutine waits until
				// the callback runs, whether or not the load succeeded.
				bgmLoader = this.AddComponent<TalsaRa.AssetLoader>();
				_bgmLoaders.Add(bgmLoader);
				bgmLoader.LoadMainAsset<TalsaRa.AudioGroupDefine>(music.bgm, (success, asset) =>
				{
					if (success)
					{
						TalsaRa.SoundManager.LoadBGMFile(asset);
					}
					loadEnd = true;
				});
		
				yield return new WaitUntil(() => loadEnd);
			}

			// Reached both after a fresh load and when a cached loader exists.
			TalsaRa.SoundManager.SetBGMFile(music.bgm);
			TalsaRa.SoundManager.PlayBGM(true);

		}

		private void UpdateSongInfo(Network.VRKaraokeInfo info)
		{
			StartCoroutine(_balloonInfo.SetSongInfo(info));
			SetBottomDescription(info.description);
		}

		private void SetBottomDescription(string text)
		{
			// Without text, the whole background is hidden rather than shown empty.
			if (string.IsNullOrEmpty(text))
			{
				_bottomDescriptionBack.SetActive(false);
				return;
			}

			_bottomDescription.text = text;
			_bottomDescriptionBack.SetActive(true);
		}

		private void OnDecideButtonClick()
		{
			ScriptDisplayParameter param = new ScriptDisplayParameter();
			param.Type = GameEnum.StoryType.VR_KARAOKE;
			param.OnScriptEnd = OnStoryEnd;
			param.VRKaraokeId = _infos[_selectIndex].vrKaraokeId;
			param.IsVR = true;

			// OnStoryEnd is passed to the story view in the parameter, so the flow comes back to
			// this display.
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, param);
		}

		private void OnLeftButtonClick()
		{
			_iconInfinitScroll.StartForceScroll(true);
		}

		private void OnRightButtonClick()
		{
			_iconInfinitScroll.StartForceScroll(false);
		}

		private void OnStoryEnd(bool success)
		{
			// The success flag is not checked; either outcome returns to the song picker.
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.VR_KARAOKE_SELECT, null);
		}
	}
}
