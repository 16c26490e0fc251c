/*
 * Drives the home screen header, which shows luna, quartz, level and experience, stamina and arena
 * icons from the user record returned by DalnomexDataManager.GetUser. Start draws stamina once and
 * wires the buttons. Update then polls the user record each frame and calls StatusSetUp only when
 * a cached value differs, so each part is redrawn only when its source changes. A stamina change
 * is tweened over one second, and polling pauses while that tween runs. A click on expEventListner
 * shows a recovery countdown that refreshes each second and hides at zero or when the component is
 * disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Network;
using DG.Tweening;

namespace Home
{
	public class HeaderController : MonoBehaviourExtend, IHomeCommonUIBase
	{
		[SerializeField]
		private UIWidget				headerBase;

		[SerializeField]
		private UILabel					lunaLable;

		[SerializeField]
		private UILabel					quartzLabel;

		[SerializeField]
		private DalnomexButtonBase			quartzAddButton;

		[SerializeField]
		private UIWidget				quartzBonusBalloon;

		[SerializeField]
		private UILabel					quartzBonusBalloonText;

		[SerializeField]
		private UILabel					levelLabel;

		[SerializeField]
		private UISprite				expGauge;

		[SerializeField]
		private DalnomexButtonBase			levelBaseButton;

		[SerializeField]
		private UILabel					expPopupLabel;

		[SerializeField]
		private UISprite				expPopupContainer;

		[SerializeField]
		private UIEventListener			expEventListner;

		[SerializeField]
		private UILabel					staminaCurrent;

		[SerializeField]
		private UILabel					staminaMax;

		[SerializeField]
		private UIWidget				staminaGaugeContainer;

		[SerializeField]
		private UIWidget				staminaGauge;

		[SerializeField]
		private UISprite				staminaRecorveryContainer;

		[SerializeField]
		private UILabel					staminaRecoveryTime;

		[SerializeField]
		private UIWidget				rootWidget;

		[SerializeField]
		private List<UISprite>			arenas;

		/// <summary>
		/// Sprite names swapped on each arena icon to show how many points are left.
		/// </summary>
		private readonly string ARENA_GENKI_ACTIVE 	= "ico_header_arena_genki_active";
		private readonly string ARENA_GENKI_INACTIVE = "ico_header_arena_genki_inactive";

		/// <summary>
		/// Seconds used for the recovery panel's fade and scale, both in and out.
		/// </summary>
		private const float SHOW_RECOVERY_DURATION = 0.5f;

		//----------- param ------------
		private Sequence staminaSequence;

		/// <summary>
		/// Handle of the running countdown loop, kept so StopStaminaRecorvery can stop it; null
		/// when none runs.
		/// </summary>
		private Coroutine staminaRecoveryCoroutine;
		/// <summary>
		/// Cached values last drawn; -1 means nothing drawn yet, so the first StatusSetUp differs
		/// from any non-negative value and draws that part.
		/// </summary>
		private int currentStamina = -1;
		private int currentBp = -1;
		private int currentLuna = -1;
		private int currentQuartz = -1;
		private int currentExp = -1;

		private int _staminaTextValue;
		/// <summary>
		/// Setting this also writes the stamina label, which lets a DOTween integer tween animate
		/// the text.
		/// </summary>
		public int staminaTextValue
		{
			get { return _staminaTextValue; }
			set 
			{ 
				_staminaTextValue = value;
				staminaCurrent.text = string.Empty + value;
			}
		}

		public float alpha
		{
			get { return this.rootWidget.alpha; }
			set { this.rootWidget.alpha = value; }
		}

		public Transform headerTarget { 
			get 
			{ 
				return headerBase.transform;
			}
		}

		public BuyMyCardConfirmWindow _buyMyCardConfirmPopup = null;

		/// <summary>
		/// Closes the held confirmation window and drops the reference, so a second call does
		/// nothing.
		/// </summary>
		public void OnConfirmCancel(){
			if (_buyMyCardConfirmPopup != null) {
				_buyMyCardConfirmPopup.Close();
				_buyMyCardConfirmPopup = null;
			}
		}

		//----------- method -----------
		public void Start() 
		{
			// Stamina is drawn here without animation, and currentStamina is set before
			// StatusSetUp so that call does not tween it again.
			Network.IUserInfo UserInfo = DalnomexDataManager.GetUser();
			this.staminaTextValue = UserInfo.lifeCount;

            this.staminaMax.text = string.Empty + UserInfo.maxLifeCount;
			this.staminaGauge.rightAnchor.absolute = this.GetStaminaGaugeAmount(UserInfo.lifeCount, UserInfo.maxLifeCount);
            this.currentStamina = UserInfo.lifeCount;
			this.StatusSetUp();

			this.quartzAddButton.onClick = this.CreateQurtzWindow;
			this.levelBaseButton.onPress = this.ShowExpPopup;
			this.levelBaseButton.onRelease = this.HideExpPopup;

			// The recovery panel and exp popup start hidden; ShowStaminaRecovery reads the enabled
			// flag to know whether the panel is up.
			this.staminaRecorveryContainer.alpha = 0.0f;
			this.staminaRecorveryContainer.enabled = this.staminaRecoveryTime.enabled = false;
			this.expPopupContainer.alpha = 0.0f;

			this.expEventListner.onClick += (GameObject obj) => { 
				this.ShowStaminaRecovery();
			};
		}

		public void Update()
		{
			if (this.IsChangeStatus())
			{
				this.StatusSetUp();
			}
		}

		/// <summary>
		/// Returns true when any cached value differs from the user record. It returns false while
		/// the stamina tween is active, so a change that arrives mid-animation is handled after the
		/// sequence ends instead of starting a second tween.
		/// </summary>
		private bool IsChangeStatus()
		{
			if (this.staminaSequence != null && this.staminaSequence.IsActive())
			{
				return false;
			}

			Network.IUserInfo UserInfo = DalnomexDataManager.GetUser();
			if (UserInfo == null) 
			{ 
				return false; 
			}
			if (this.currentStamina != UserInfo.lifeCount) { return true; }
			if (this.currentBp != UserInfo.bpCount) { return true; }
			if (this.currentExp != UserInfo.expCurrent) { return true; }
			if (this.currentLuna != UserInfo.luna) { return true; }
			if (this.currentQuartz != UserInfo.quartzInfo.all) { return true; }

			return false;
		}

		/// <summary>
		/// Shifts the header by y from where it is now; ResetPosition undoes every shift by
		/// returning to the origin.
		/// </summary>
		public void MovePosition(float y)
		{
			Vector3 localPosition = this.rootWidget.transform.localPosition;
			localPosition.y += y;
			this.rootWidget.transform.localPosition = localPosition;
		}

		public void ResetPosition()
		{
			this.rootWidget.transform.localPosition = Vector3.zero;
		}

		public void SetEnableCollider(bool enable)
		{
			this.quartzAddButton.enabledCollider = enable;
			this.levelBaseButton.enabledCollider = enable;
		}

		/// <summary>
		/// Re-shows the header at its origin, fully opaque, with any pending value changes drawn.
		/// </summary>
		public void OnChangeDisplay()
		{
			this.ResetPosition();
			this.StatusSetUp();

			this.alpha = 1.0f;
		}

		public int GetHeaderHeight()
		{
			return this.headerBase.height;
		}

		/// <summary>
		/// Compares each cached value with the user record, redraws only what changed and updates
		/// the cache as it goes.
		/// </summary>
		private void StatusSetUp()
		{
			Network.IUserInfo UserInfo = DalnomexDataManager.GetUser();
			if (UserInfo == null) { return; }

			if (this.currentLuna != UserInfo.luna)
			{
				this.currentLuna = UserInfo.luna;
				this.lunaLable.text = Utility.ConvertLunaText(UserInfo.luna);
			}

			if (this.currentQuartz != UserInfo.quartzInfo.all)
			{
				this.currentQuartz = UserInfo.quartzInfo.all;
				// The label is capped at 999999, but the cache keeps the true total, so changes
				// above the cap are still detected.
				this.quartzLabel.text = string.Empty + Mathf.Min(UserInfo.quartzInfo.all,999999);
			}

			if (this.currentExp != UserInfo.expCurrent)
			{
				this.currentExp = UserInfo.expCurrent;
				// Fill is the share of the way from expStart to expEnd; for example start 100, end
				// 200 and current 150 give 0.5.
				this.expGauge.fillAmount = ((float)UserInfo.expCurrent - UserInfo.expStart)/((float)UserInfo.expEnd - UserInfo.expStart);
				this.levelLabel.text = UserInfo.level.ToString();
			}


			if (this.currentStamina != UserInfo.lifeCount)
			{
				int nextStamina = UserInfo.lifeCount;
				int nextStaminaGaugeAmount = this.GetStaminaGaugeAmount(nextStamina, UserInfo.maxLifeCount);

				// The text restarts from the old value so the tween counts from it to the new one.
				this.staminaTextValue = currentStamina;

				this.staminaSequence = DOTween.Sequence();
				this.staminaSequence.Append(DOTween.To(() => this.staminaGauge.rightAnchor.absolute, (a) => this.staminaGauge.rightAnchor.absolute = a, nextStaminaGaugeAmount, 1.0f).SetEase(Ease.OutQuad));
				this.staminaSequence.Join(DOTween.To(() => this.staminaTextValue, (s) => this.staminaTextValue = s, nextStamina, 1.0f).SetEase(Ease.OutQuad));

				this.staminaSequence.Play();

				this.staminaMax.text = string.Empty + UserInfo.maxLifeCount;
				// The cache is updated now, not when the tween ends, so polling finds no further
				// difference for this value.
				this.currentStamina = UserInfo.lifeCount;
			}

			if (this.currentBp != UserInfo.bpCount)
			{
				this.currentBp = UserInfo.bpCount;
				int bpCount = UserInfo.bpCount;
				// Icons whose index is below bpCount are active; for example bpCount 2 with five
				// icons lights the first two.
				for (int i=0; i<this.arenas.Count; i++)
				{
					this.arenas[i].spriteName = ( bpCount <= i ) ? ARENA_GENKI_INACTIVE : ARENA_GENKI_ACTIVE;
				}
			}
		}

		/// <summary>
		/// Returns the right anchor offset as the empty share of the container width, rounded and
		/// negated, so it is never positive. Current is capped at max, so a surplus shows a full
		/// gauge. Example: width 200, current 30 and max 40 give (1 - 0.75) * 200 = 50, returned as
		/// -50.
		/// </summary>
		private int GetStaminaGaugeAmount(int current, int max)
		{
			int amount = Mathf.RoundToInt((1 - ((float)Mathf.Min(current,max))/max) * this.staminaGaugeContainer.width);
			return -Mathf.Clamp(amount, 0, this.staminaGaugeContainer.width);
		}


		/// <summary>
		/// Builds the quartz shop on a new child object. When it closes, the bonus balloon is
		/// reloaded and the shop object is destroyed.
		/// </summary>
		private void CreateQurtzWindow()
		{
			GameObject gameObject = new GameObject(typeof(ShopBuyQuartz).Name);
            this.AddChildWithLocalTransform(gameObject);
			var popup = gameObject.AddComponent<ShopBuyQuartz>();
            popup.OpenWindow (this.gameObject);
			popup.OnCloseWindow = (result) => { 
				LoadChargeBonus ();
				if (popup != null) {
					Destroy (popup.gameObject);
				}
			};
		}

		private void ShowExpPopup()
		{
			Network.IUserInfo UserInfo = DalnomexDataManager.GetUser();
			
			// At the top rank a fixed message is shown; otherwise the text shows the experience
			// still needed, expEnd minus expCurrent.
			if (DalnomexDataManager.GetMaster().GetMaxRank() == UserInfo.level)
			{
				this.expPopupLabel.text = Localize.Get("ui.header_popup.exp_max");
			} else {
				this.expPopupLabel.text = Localize.Get("ui.header_popup.exp", new object[] { UserInfo.expEnd - UserInfo.expCurrent });
			}
						
			DalnomexCommonAnimation.CommonTransition.FadeIn(this.expPopupContainer).Play();
		}
		
		private void HideExpPopup()
		{
			DalnomexCommonAnimation.CommonTransition.FadeOut(this.expPopupContainer).Play();
		}

		/// <summary>
		/// Nothing happens when the panel is already shown or stamina is at or above its maximum.
		/// </summary>
		public void ShowStaminaRecovery()
		{
			Network.IUserInfo UserInfo = DalnomexDataManager.GetUser();
			if (
				this.staminaRecorveryContainer.enabled
				|| UserInfo.lifeCount >= UserInfo.maxLifeCount
				)
			{ return; }

			this.StartCoroutine(this._ShowStaminaRecovery());
		}

		/// <summary>
		/// Fades and scales the panel in from zero together and waits for the scale. Only then does
		/// it show the time label and start the countdown loop.
		/// </summary>
		private IEnumerator _ShowStaminaRecovery()
		{
			this.staminaRecoveryTime.enabled = false;
			this.staminaRecorveryContainer.transform.localScale = Vector3.zero;
			this.staminaRecorveryContainer.alpha = 0.0f;
			this.staminaRecorveryContainer.enabled = true;

			DOTween.To(() => this.staminaRecorveryContainer.alpha, (a) => this.staminaRecorveryContainer.alpha = a, 1.0f, SHOW_RECOVERY_DURATION);

			yield return this.staminaRecorveryContainer.transform.DOScale(1.0f, SHOW_RECOVERY_DURATION).SetEase(Ease.OutCubic).WaitForCompletion();

			this.staminaRecoveryTime.enabled = true;

			this.staminaRecoveryCoroutine = this.StartCoroutine(this.StartStaminaRecorvery());
		}

		/// <summary>
		/// The countdown is stopped first so it cannot rewrite the label while the panel shrinks.
		/// </summary>
		public void HideStaminaRecovery()
		{
			if (!this.staminaRecorveryContainer.enabled) { return; }

			this.StopStaminaRecorvery();

			this.StartCoroutine(this._HideStaminaRecovery());
		}

		private IEnumerator _HideStaminaRecovery()
		{
			this.staminaRecoveryTime.enabled = false;

			DOTween.To(() => this.staminaRecorveryContainer.alpha, (a) => this.staminaRecorveryContainer.alpha = a, 0.0f, SHOW_RECOVERY_DURATION);
			yield return this.staminaRecorveryContainer.transform.DOScale(0.0f, SHOW_RECOVERY_DURATION).SetEase(Ease.OutCubic).WaitForCompletion();
			// The enabled flag clears only after the scale ends, so ShowStaminaRecovery is refused
			// until then.
			this.staminaRecorveryContainer.enabled = false;
		}

		/// <summary>
		/// Kills tweens targeting the panel transform and sets every hidden state at once, for
		/// OnDisable.
		/// </summary>
		private void _HideStaminaRecoveryImmediate()
		{
			this.staminaRecorveryContainer.transform.DOKill();
			this.staminaRecoveryTime.enabled = false;
			this.staminaRecorveryContainer.alpha = 0.0f;
			this.staminaRecorveryContainer.transform.localScale = Vector3.zero;
			this.staminaRecorveryContainer.enabled = false;
		}

		/// <summary>
		/// Rereads the remaining milliseconds once per second and prints hh:mm:ss, or mm:ss under
		/// an hour. For example 3,725,000 ms prints 01:02:05. The left anchor is placed 5 pixels
		/// beyond the printed width from the right anchor, so the text keeps its right edge. After
		/// the loop ends the panel is hidden.
		/// </summary>
		private IEnumerator StartStaminaRecorvery()
		{
			Network.IUserInfo UserInfo = DalnomexDataManager.GetUser();

			ulong remainTime = UserInfo.lifeRecoverRemainTime;
			while (remainTime > 0)
			{
				System.TimeSpan span = System.TimeSpan.FromMilliseconds(remainTime);
				if (span.Hours > 0)
				{
					this.staminaRecoveryTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
				}
				else
				{
					this.staminaRecoveryTime.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
				}
				this.staminaRecoveryTime.MakePixelPerfect();
				this.staminaRecoveryTime.leftAnchor.absolute = this.staminaRecoveryTime.rightAnchor.absolute - (int)this.staminaRecoveryTime.printedSize.x - 5;

				this.staminaRecorveryContainer.ResetAndUpdateAnchors();

				// A remainder under one second prints as zero, so the loop ends here instead of
				// waiting a further second.
				if (span.Hours == 0 && span.Minutes == 0 && span.Seconds == 0) { break; }

				yield return new WaitForSeconds(1.0f);

				remainTime = UserInfo.lifeRecoverRemainTime;
			}

			this.HideStaminaRecovery();
		}

		private void StopStaminaRecorvery()
		{
			if (this.staminaRecoveryCoroutine != null)
			{
				this.StopCoroutine(staminaRecoveryCoroutine);
				this.staminaRecoveryCoroutine = null;
			}
		}
	
		/// <summary>
		/// Collects the non-empty balloon texts of the current charge bonuses and hands them to
		/// SetupQuartzBonusBalloon.
		/// </summary>
		public void LoadChargeBonus(){
			List<Network.ChargeBonusInfo> chargeBonusList = DalnomexDataManager.GetMaster().GetCurrentChargeBonusesInfo();
			List<string> messages = new List<string>();
			for (int i = 0; i < chargeBonusList.Count; i++) {
				string message = ChargeBonusUtility.GetChargeBonusText(chargeBonusList[i], chargeBonusList[i].balloonMessage);
				if (!string.IsNullOrEmpty (message)) {
					messages.Add (message);
				}
			}
			SetupQuartzBonusBalloon(messages);
		}

		/// <summary>
		/// Hides any running balloon, then fades in the first message. With two or more messages
		/// the sequence loops forever: wait two seconds, fade out, swap in the next message and
		/// wrap to index 0 after the last, so three messages show 0, 1, 2, 0. The balloon transform
		/// is set as target so HideQuartzBonusBalloon can kill it with DOKill.
		/// </summary>
		public void SetupQuartzBonusBalloon(List<string> messages){
			HideQuartzBonusBalloon ();
			if (messages == null || messages.Count == 0) {
				return;
			}
			this.quartzBonusBalloonText.text = messages [0];
			this.quartzBonusBalloon.gameObject.SetActive (true);
			Sequence balloonSeq = DOTween.Sequence();
			balloonSeq.Append (DalnomexCommonAnimation.CommonTransition.FadeIn (this.quartzBonusBalloon));
			if(messages.Count > 1){
				int balloonIndex = 1;
				balloonSeq.AppendInterval (2.0f);
				balloonSeq.Append (DalnomexCommonAnimation.CommonTransition.FadeOut (this.quartzBonusBalloon));
				balloonSeq.AppendCallback (()=>{
					this.quartzBonusBalloonText.text = messages [balloonIndex];
					balloonIndex++;
					if(balloonIndex >= messages.Count){
						balloonIndex = 0;
					}
				});
				balloonSeq.SetLoops (-1);

			}
			balloonSeq.target = this.quartzBonusBalloon.transform;
			balloonSeq.Play ();
		}

		public void HideQuartzBonusBalloon(){
			this.quartzBonusBalloon.transform.DOKill ();
			this.quartzBonusBalloon.gameObject.SetActive (false);
		}

		/// <summary>
		/// Leaves no countdown running and no half-shown panel once the header is disabled.
		/// </summary>
		void OnDisable(){
			this.StopStaminaRecorvery();
			this._HideStaminaRecoveryImmediate();
		}

		public Transform GetLunaLabelTransform(){
			return this.lunaLable.transform;
		}

		public Transform GetQuartzLabelTransform(){
			return this.quartzLabel.transform;
		}
	}

}
