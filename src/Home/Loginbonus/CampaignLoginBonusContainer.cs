/*
 * Chooses which of three campaign login bonus layouts (7, 10 or 14 days) shows an EVENT login
 * bonus, hands it the data, and runs its animation while exposing IsAnimating and the skip result.
 * ChangeData must run with a supported count before StartAnimation or isTapSkip, since both use
 * the layout it selected.
 */
using System.Collections;
using Network;
using UnityEngine;

namespace Home.Loginbonus {

	public class CampaignLoginBonusContainer : TalsaRa.MonoBehaviourExtend {
		
		[SerializeField]
		private LoginbonusDisplay _loginDisplay;
		
		[SerializeField]
		private CampaignLoginBonusAnimatorController _day7Animation;
		
		[SerializeField]
		private CampaignLoginBonusAnimatorController _day10Animation;
		
		[SerializeField] 
		private CampaignLoginBonusAnimatorController _day14Animation;
		
		private CampaignLoginBonusAnimatorController _target;
	
		public  bool IsAnimating { get; private set; }
	
		public bool IsInitialized { get; private set; }

		private void Start () {
			// 一応すべてオフにしておく
			_day7Animation.gameObject.SetActive(false);
			_day10Animation.gameObject.SetActive(false);
			_day14Animation.gameObject.SetActive(false);
		}

		/// <summary>
		/// 画面遷移してきた際にテクスチャを明示的に使用終了するために、配下のテクスチャをすべてリセットする。
		/// </summary>
		public void Reset () {
			_day7Animation.Reset();
			_day10Animation.Reset();
			_day14Animation.Reset();
		}

		/// <summary>
		/// イベントのログインボーナスを返す
		/// </summary>
		public LoginbonusTypeInfo GetEventInfo () {
			var loginList = DalnomexDataManager.GetLoginbonusInfo();
			// Returns the first EVENT entry, or null when the list has none.
			return loginList.list.Find(loginbonus => loginbonus.loginbonusType == GameEnum.LoginBonusType.EVENT);
		}

		public void Initialize() {
			gameObject.SetActive(true);
			IsInitialized = true;
		}

		public  void ChangeData (LoginbonusTypeInfo info) {
			if (info.loginbonusType != GameEnum.LoginBonusType.EVENT) {
				Debug.LogError("Type Error type=" + info.loginbonusType);
				return;
			}
			
			_day7Animation.gameObject.SetActive(false);
			_day10Animation.gameObject.SetActive(false);
			_day14Animation.gameObject.SetActive(false);
		
			// とってきたログインボーナスの日数に応じた場所に情報をセットする
			switch(info.rewards.Count) {
			case 7:
				_day7Animation.gameObject.SetActive(true);
				_target = _day7Animation;
				_target.SetData(info);
				break;
			case 10:
				_day10Animation.gameObject.SetActive(true);
				_target = _day10Animation;
				_target.SetData(info);
				break;
			case 14:
				_day14Animation.gameObject.SetActive(true);
				_target = _day14Animation;
				_target.SetData(info);
				break;
			}
		}
	
		public  void StartAnimation () {
			_target.gameObject.SetActive(true);
			StartCoroutine(_Play());
		}
	    
	    private IEnumerator _Play () {
	        IsAnimating = true;
			// Hands the target's skip handler to the display so a skip can happen while it plays.
			_loginDisplay.RegisterSkipAction(_target.OnSkip);
	        yield return _target.Play();
	        // Reached when the target's Play coroutine ends, whether or not it was skipped.
	        IsAnimating = false;
	    }

		public  bool isTapSkip () {
			return _target.tapSkip;
		}
	}
	
}
