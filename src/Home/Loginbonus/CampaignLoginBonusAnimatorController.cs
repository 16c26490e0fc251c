/*
 * Drives one campaign login bonus presentation. SetData fills the labels, reward thumbnails, logo,
 * key visual and card textures from an EVENT login bonus and picks the Animator state name, then
 * Play runs that state. Skipping is gated by a flag that opens one frame after play starts; OnSkip
 * jumps the clip to the 4.6 second mark, forces the stamp to its final frame and records tapSkip.
 * Stamp and Light start one-shot Spine animations placed over today's cell, and Reset releases the
 * loaded textures.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Network;
using Spine.Unity;
using UnityEngine;
using System;

namespace Home.Loginbonus {

	public class CampaignLoginBonusAnimatorController : MonoBehaviour {
	
		private const string TITLE_PATH_FORMAT = "/loginbonus/{0}.png";
	
		/// <summary>
		/// トゥデイの日付のポジションに鎮座しているスタンプの位置調整
		/// </summary>
		private const float STAMP_OFFSET_Y = 3;

		/// <summary>
		/// トゥデイの日付のポジションに表示する光の位置調整
		/// </summary>
		private const float LIGHT_OFFSET_Y = -5.3f;
	
	    [SerializeField]
	    private Animator _animator;
	
		[SerializeField]
		private UITexture _logo;

		[SerializeField]
		private TextureAssetLoader _keyVisual;
	
		[SerializeField]
		private List<TextureAssetLoader> _charaTextures;
	
		[SerializeField]
		private UILabel _dayLabel;

		[SerializeField]
		private UILabel _rewardLabel;

		[SerializeField]
		private UILabel _rewardLabel2;
	
		[SerializeField]
		private SkeletonAnimation _lightAnim;
	
		[SerializeField]
		private SkeletonAnimation _stampAnim;
	
	    [SerializeField]
	    private UIWidget _container;
	
	    [SerializeField]
	    private LoginbonusThumbnailManager _thumbnailManager;

		[SerializeField] 
		private LoginRewardLabelController _LoginRewardLabelController;

		[SerializeField]
		private UILabel _noticeTxt;

		[SerializeField] 
		private int _thmbnailSize;

		private string _animationName;
	
		private LoginbonusTypeInfo _loginbonusTypeInfo;
	
		/// <summary>
		/// Opens one frame after _Play starts and closes after a skip attempt; while false, OnSkip
		/// and Stamp do nothing.
		/// </summary>
		private bool _isSkiped;

		private int _thumbSize;
	
		private Vector3 _animationScale;
	
		/// <summary>
		/// True only once OnSkip has actually jumped the animation; SetData clears it.
		/// </summary>
		public bool tapSkip { get; private set; }

		/// <summary>
		/// Stamp and light stay hidden until Light, Stamp or OnSkip turns them on.
		/// </summary>
		private void Start () {
			_stampAnim.gameObject.SetActive(false);
			_lightAnim.gameObject.SetActive(false);
		}

		/// <summary>
		/// Releases the key visual and card textures and destroys the logo texture from the banner
		/// load, so SetData must run again before the next Play.
		/// </summary>
		public void Reset () {
			_keyVisual.Unload();
			_charaTextures.ForEach(chara => chara.Unload());
			Destroy(_logo.mainTexture);
		}
	
		
		public virtual void SetData (LoginbonusTypeInfo info) {
			// Only EVENT login bonuses carry the eventOption data read below; other types are
			// logged and leave the previous state untouched.
			if (info.loginbonusType != GameEnum.LoginBonusType.EVENT) {
				Debug.LogError("Loginbonus Type Error! type=" + info.loginbonusType);	
				return;
			}
			_loginbonusTypeInfo = info;
			_lightAnim.gameObject.SetActive(false);
			_stampAnim.gameObject.SetActive(false);
		
			// Must follow the assignment above, since it reads the day from _loginbonusTypeInfo.
			SetTodayPosition();
		
			_dayLabel.text = info.day.ToString();
			_rewardLabel.text = info.eventOption.lastRewardMessage;
			_rewardLabel2.text = info.eventOption.lastRewardMessage;
			_noticeTxt.text = info.eventOption.attentionMessage;
			
			_thumbnailManager.CreateRewardThumbnail(info.rewards , info.day, _thmbnailSize);	
			_LoginRewardLabelController.SetData (info.eventOption.lastRewardMessage);
			
			tapSkip = false;
			
			string path = GameDefine.GetStatPath(string.Format(TITLE_PATH_FORMAT,_loginbonusTypeInfo.eventOption.titleResourceId));
			
			// The logo loads asynchronously; on failure the previous texture stays in place.
			StartCoroutine(DalnomexBannerUtility.LoadImage (path, (Texture2D asset, bool isSuccess) => {
				if(!isSuccess) {
					return;
				}
				_logo.mainTexture = asset;
			}));
			if (!string.IsNullOrEmpty(info.eventOption.characterResourceId)) {
				_keyVisual.LoadAsset(info.eventOption.characterResourceId);
			}
			// スキン数
			int skinCount = 0;
			if (info.eventOption.cardIds != null) {
				// Card textures are matched by index, so cardIds must not have more entries than
				// _charaTextures; an empty id leaves its slot unloaded and is not counted.
				for (int i = 0; i < info.eventOption.cardIds.Count; i++) {
					if (!string.IsNullOrEmpty(info.eventOption.cardIds[i])) {
						_charaTextures[i].LoadAsset(DalnomexResourceDefine.Image.GetCardFace(info.eventOption.cardIds[i]));
						skinCount++;
					}
				}
			}
		
			// The state name is reward count and skin count, e.g. 7 rewards with two non-empty
			// card ids gives "7-2"; with a character key visual the second part is always 1.
			if (!string.IsNullOrEmpty(info.eventOption.characterResourceId)) {
				_animationName = string.Format("{0}-{1}",_loginbonusTypeInfo.rewards.Count,1);
			}else {
				_animationName = string.Format("{0}-{1}",_loginbonusTypeInfo.rewards.Count,skinCount);
			}
		
		
		}

		/// <summary>
		/// Puts the stamp 3 units above and the light 5.3 units below today's thumbnail position,
		/// keeping its x and z.
		/// </summary>
		private void SetTodayPosition () {
			Vector3 position = _thumbnailManager.GetDayPosition(_loginbonusTypeInfo.day);
			_stampAnim.transform.localPosition = new Vector3(position.x, position.y + STAMP_OFFSET_Y, position.z);
			_lightAnim.transform.localPosition =  new Vector3(position.x, position.y + LIGHT_OFFSET_Y, position.z);
		}
	
		public IEnumerator Play () {
			yield return _Play();
		}
	
		protected virtual IEnumerator _Play () {
			_animator.SetTime(0);
			_animator.Play(_animationName);
		
			// 何か描画しないと_animatorのSkipXXX関数が反映されないっぽい
			yield return null;
		
			// Skip input and Stamp are accepted only from this point on.
			_isSkiped = true;
		
			yield return new WaitForAnimation(_animator, 0);
		}

		/// <summary>
		/// 即スキップ
		/// 上からデザイナーさんに渡したアニメーションの入力フレームのタイミング
		/// 入力フレームからスキップする＝1.0秒分飛ばす
		/// 
		/// ＜さっきアニメーター見て再計算した＞
		/// xだけ持っておく
		/// 8.6秒のアニメの "1.8秒" のところで入力可能になって、
		/// 8.6秒のアニメの "4.6秒" までスキップする
		/// 1.8からタップできて、
		/// 入力フレームから光が出てこのスタンプが押されるまで2.8秒ありますが、
		/// タップしてから光りが来て押されるまで1で終わっている
		/// 1から普通にやると2.8なので、1.8秒飛ばす
		/// </summary>
		public void OnSkip () {
			if (!_isSkiped) {
				return;
			}
		
			var stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			// 4.6 seconds as normalized time; for an 8.6 second clip this is about 0.535.
			float skipTime = 4.6f / stateInfo.length;
		
			// Already past the skip point, so there is nothing to jump; the gate just closes.
			if (skipTime < stateInfo.normalizedTime)
			{
				_isSkiped = false;
				return;
			}
		
			// Replays the current state on all layers (-1) from the skip point.
			_animator.Play(stateInfo.shortNameHash, -1, skipTime);

			_lightAnim.gameObject.SetActive(false);
			_stampAnim.gameObject.SetActive(true);

			// Moves the stamp's track 0 entry to its end, so the pressed frame shows without
			// playing the stamp.
			var stamp = _stampAnim.state.Tracks.Items[0];
			if (stamp != null) {
				stamp.time = stamp.endTime;
			}

			_isSkiped = false;
			tapSkip = true;
		}
	
		public void Stamp () {
			// After a skip the gate is closed, so the stamp and its sound are not started again.
			if (!_isSkiped) {
				return;
			}
			_stampAnim.gameObject.SetActive(true);
			_stampAnim.state.SetAnimation(0, "animation", false);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.STAMP);
		}
	
		public void Light () {
			_lightAnim.gameObject.SetActive(true);
			_lightAnim.state.SetAnimation(0, "animation", false);
		}
	}
	
}
