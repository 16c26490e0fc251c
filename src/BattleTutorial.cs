/*
 * Drives the in-battle tutorial for the first two waves through speech bubbles and highlighted
 * buttons. InGameTutorialProgress is the shared state: the coroutines poll it every frame to wait
 * for checkpoints, and MoveForwardTutorialProgress advances it one step, which the last wave-one
 * speech and WaveOneTutorialEndCoroutine also call. Between checkpoints each step waits on a local
 * doNext flag set by a speech callback, or on the main panel mode changing to TARGET after a skill
 * press or HIDE after a target press. The controller lives in a field so wave two can reuse wave
 * one's.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;
using Game;
using System.Collections.ObjectModel;

/// <summary>チュートリアル用クラス</summary>
public class BattleTutorial : MonoBehaviourExtend
{
	/// <summary>チュートリアルの進行状況</summary>
	public GameEnum.TutorialProgress InGameTutorialProgress { get; private set; }

	/// <summary>チュートリアルの進行状況を次に進める</summary>
	public void MoveForwardTutorialProgress()
	{
		// Steps to whatever Utility.NextEnumValue returns for the current value; the coroutines
		// compare against exact checkpoint values, so each call moves the tutorial one stage.
		GameEnum.TutorialProgress now = this.InGameTutorialProgress;

		this.InGameTutorialProgress = Utility.NextEnumValue(now);
	}

	/// <summary>チュートリアル処理の初期化</summary>
	public void InitTutorialProgress()
	{
		// Resets to NONE; the wave-one coroutine then waits until progress reaches CHECK_POINT_1.
		this.InGameTutorialProgress = GameEnum.TutorialProgress.NONE;
	}

	/// <summary>
	/// Created by whichever wave coroutine needs it first and never cleared here, so wave two keeps
	/// using the instance wave one made.
	/// </summary>
	private TutorialInfoController _controller;

	/// <summary>wave1で実行するチュートリアル処理</summary>
	public IEnumerator WaveOneTutorialCoroutine()
	{
		// Set by speech callbacks and reset to false after each wait, so every step waits for its
		// own callback.
		bool doNext = false;

		while (this.InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_1)
		{
			// yield return 0 resumes on the next frame, making each of these loops a per-frame
			// poll.
			yield return 0;
		}

		// コントローラー作成
		this._controller = TutorialInfoController.Create(BattleUIManager.Instance.gameObject);

		// The mask transform doubles as a converter: each step sets its world position to a UI
		// element's position and reads localPosition back for OpenHighlight.
		Transform mt = this._controller.Highlight.MaskTransform;

		// 右上のターンマーク画像
		UISprite order = BattleUIManager.Instance.GetOrderController().GetComponent<UISprite>();
		mt.position = order.transform.position;

		// 会話開始
		this._controller.OpenController(delegate() {
			this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.7"), 0f, () => {
				doNext = true;
			});
			// The frame is 30 wider than the turn-order sprite and opens inside the OpenController
			// callback, together with the first speech.
			this._controller.OpenHighlight(order.width + 30, order.height, mt.localPosition, TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.DOWN);
		});

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// 自分のHPバー
		UIWidget hp = BattleUIManager.Instance.GetCharacterPanel().characterPrefab.GetComponent<UIWidget>();
		// Moving the mask to the first character's 2D position before reading localPosition
		// centres the next highlight there, shifted 10 to the left.
		mt.position = BattleDefine.GetCharacter2DPosition(0, true, true);

		// 自分のHPバー表示
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.8"), -100f, () => {
				doNext = true;
			});
		this._controller.OpenHighlight(hp.width, hp.height - 30,
			new Vector3(mt.localPosition.x - 10f, mt.localPosition.y, mt.localPosition.z),
			TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.UP);

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// 攻撃ボタン
		BattleUISkillGroup skill = BattleUIManager.Instance.GetMainPanel().GetSkillGroup();
		mt.position = skill.GetButtonPosision(0);

		// 攻撃ボタン表示
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.9"), 0f, null, delegate() {
			this._controller.SetActiveHighlightOutsideCollider(true);
		});
		this._controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4f, mt.localPosition.z),
			TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

		// 攻撃ボタンの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
		{
			yield return 0;
		}

		// The outside collider is turned off before the highlight closes; each later step turns it
		// back on only where it needs it.
		this._controller.SetActiveHighlightOutsideCollider(false);
		this._controller.CloseHighlight();

		// UIアニメーションが終わるまで少しウエイト
		yield return new WaitForSeconds(0.4f);

		// 対象ボタン
		BattleUITargetGroup target = BattleUIManager.Instance.GetMainPanel().GetTargetGroup();
		// The skill and target groups fetched here are reused for the second round after
		// CHECK_POINT_2.
		mt.position = target.GetButtonPosision(0);

		// 対象ボタン表示
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.10"), 0f, () => {
				doNext = true;
			});
		this._controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.DOWN);

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// 相性ボタン説明
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.11"), -100f, delegate() {
			doNext = true;

			// The compatibility panel opens alongside this speech and closes in the same callback
			// that releases the wait.
			this._controller.CloseCompatibilityInfo();
		});
		this._controller.OpenCompatibilityInfo();
		this._controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// 対象のボタン押下を促す
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.12"), 0f, null, delegate() {
			this._controller.SetActiveHighlightOutsideCollider(true);
		});
		this._controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

		// 対象の押下を待つ
		// HIDE : アクション選択できない状態(基本的に攻撃中) = 対象ボタンのクリックでここに来る
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
		{
			yield return 0;
		}

		// Hides the controller without destroying it; the next OpenController reopens the same
		// instance.
		this._controller.HideController();

		// CP2になるまで待つ
		while (this.InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_2)
		{
			yield return 0;
		}

		yield return new WaitForSeconds(1.8f);

		// 二回目受付開始
		// スキル1
		mt.position = skill.GetButtonPosision(1);

		// 会話開始
		this._controller.OpenController(delegate() {
			this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.13"), 0f, () => {
				doNext = true;
			});
		});
		this._controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4f, mt.localPosition.z),
			TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// 攻撃ボタン表示
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.14"), 0f, null, delegate() {
			this._controller.SetActiveHighlightOutsideCollider(true);
		});
		this._controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

		// 攻撃ボタンの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
		{
			yield return 0;
		}

		this._controller.SetActiveHighlightOutsideCollider(false);
		this._controller.CloseHighlight();

		// UIアニメーションが終わるまで少しウエイト
		yield return new WaitForSeconds(0.4f);

		// ターゲット2
		mt.position = target.GetButtonPosision(1);

		// ターゲット表示
		this._controller.SetActiveHighlightOutsideCollider(true);
		// No speech in this step: only the highlight and the outside collider show until the
		// target press sets HIDE.
		this._controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

		// ターゲットの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
		{
			yield return 0;
		}

		this._controller.HideController();

		// CP3になるまで待つ
		while (this.InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_3)
		{
			yield return 0;
		}

		yield return new WaitForSeconds(0.4f);

		// スキル1
		mt.position = skill.GetButtonPosision(1);

		// 会話開始
		this._controller.OpenController(delegate() {
			this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.15"), 0f, null, delegate() {
				// The last wave-one speech advances progress itself from CHECK_POINT_3 and hides
				// the controller; the coroutine has already returned by then.
				this.MoveForwardTutorialProgress();
				this._controller.HideController();
			});
		});
		this._controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4f, mt.localPosition.z), TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.DOWN);
	}

	/// <summary>wave1で実行するチュートリアル終了処理</summary>
	public IEnumerator WaveOneTutorialEndCoroutine(ReadOnlyCollection<BattleCharacterSkillInfo> skills)
	{
		// Advances progress one step on entry, then swaps the skill set on the main panel and
		// refreshes its buttons from skills before making the panel visible.
		this.MoveForwardTutorialProgress();

		BattleUIManager.Instance.GetMainPanel().SwitchSkill();
		BattleUIManager.Instance.GetMainPanel().GetSkillGroup().UpdateButton(skills);

		// ボタンを表示する
		BattleUIManager.Instance.GetMainPanel().alpha = 1f;

		// CP4で終了するまでリターン
		while (this.InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_4)
		{
			yield return 0;
		}

		// The panel stays at full alpha until progress reaches CHECK_POINT_4 and is hidden again
		// here.
		BattleUIManager.Instance.GetMainPanel().alpha = 0f;
	}

	/// <summary>wave2で実行するチュートリアル処理</summary>
	public IEnumerator WaveTwoTutorialCoroutine()
	{
		bool doNext = false;

		// wave1のコルーチンがあるため生成されていないことがある
		// 生成されていれば続投
		if (this._controller == null)
		{
			// コントローラー作成
			this._controller = TutorialInfoController.Create(BattleUIManager.Instance.gameObject);
		}

		// CP1で始まるまでリターン
		while (this.InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_1)
		{
			yield return 0;
		}

		// Unlike wave one, the controller is ensured before waiting for CHECK_POINT_1, and the
		// mask transform is read only after that wait.
		Transform mt = this._controller.Highlight.MaskTransform;

		// 攻撃ボタン
		BattleUISkillGroup skill = BattleUIManager.Instance.GetMainPanel().GetSkillGroup();

		BattleUITargetGroup target = BattleUIManager.Instance.GetMainPanel().GetTargetGroup();

		yield return new WaitForSeconds(1.8f);

		// 攻撃
		// 会話開始
		this._controller.OpenController(delegate() {
			this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.16"), 0f, null, delegate() {
				this._controller.SetActiveHighlightOutsideCollider(true);
			});

			// ボタン表示
			mt.position = skill.GetButtonPosision(0);
			// Here the mask is positioned inside the OpenController callback, so the highlight
			// takes skill button 0's position once the controller has opened.
			this._controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4f, mt.localPosition.z),
				TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);
		});

		// 攻撃ボタンの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
		{
			yield return 0;
		}

		this._controller.SetActiveHighlightOutsideCollider(false);
		this._controller.CloseHighlight();

		// UIアニメーションが終わるまで少しウエイト
		yield return new WaitForSeconds(0.4f);

		// ターゲット
		mt.position = target.GetButtonPosision(0);

		// ターゲット表示
		this._controller.SetActiveHighlightOutsideCollider(true);
		this._controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

		// ターゲットの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
		{
			yield return 0;
		}

		this._controller.HideController();

		// CP2で終了するまでリターン
		while (this.InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_2)
		{
			yield return 0;
		}

		// 会話開始
		this._controller.OpenController(delegate() {
			this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.17"), 0f, () => {
				doNext = true;
			});
		});

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// 会話開始
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.18"), 0f, null, () => {
			doNext = true;
		});

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// 会話開始
		this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.37"), 0f, null, () => {
			doNext = true;
		});

		// 次のコメントまでウエイト
		while (!doNext)
		{
			yield return 0;
		}

		doNext = false;

		// バトルの背景部分を非表示にして、画面全体に灰色になるようにする
		this._controller.BGSprite.enabled = false;

		// ターゲット
		mt.position = BattleUIManager.Instance.GetMainPanel().transform.position;

		// ターゲット表示
		this._controller.OpenHighlight((int)ScreenManager.ScreenSize.x + 30, 220, mt.localPosition,
			TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);
		this._controller.SetActiveHighlightOutsideCollider(true);

		// UIアニメーションが終わるまで少しウエイト
		yield return new WaitForSeconds(1.8f);

		// ターゲットの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
		{
			yield return 0;
		}

		this._controller.HideController();

		this._controller.BGSprite.enabled = false;

		// CP3で終了するまでリターン
		while (this.InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_3)
		{
			yield return 0;
		}

		// 一部をハイライトしていたバトルの背景部分を表示する
		this._controller.BGSprite.enabled = true;

		// UIアニメーションが終わるまで少しウエイト
		yield return new WaitForSeconds(1.8f);

		// AOE攻撃
		// 会話開始
		this._controller.OpenController(delegate() {
			this._controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.19"), 0f, null, delegate() {
				this._controller.SetActiveHighlightOutsideCollider(true);
			});

			// ボタン表示
			mt.position = skill.GetButtonPosision(3);
			// Skill button 3 is highlighted for the area attack step.
			this._controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4f, mt.localPosition.z),
				TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);
		});

		// 攻撃ボタンの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
		{
			yield return 0;
		}

		this._controller.SetActiveHighlightOutsideCollider(false);
		this._controller.CloseHighlight();

		// UIアニメーションが終わるまで少しウエイト
		yield return new WaitForSeconds(0.4f);

		// All
		// AOE だと、対象が1人になっている
		UIWidget allButton = target.GetAllTargetButtonWidget();
		mt.position = allButton.transform.position;

		// AOE表示
		this._controller.SetActiveHighlightOutsideCollider(true);
		// The frame takes the all-target button's own width and height instead of the fixed 100 by
		// 100 used for single buttons.
		this._controller.OpenHighlight(allButton.width, allButton.height, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

		// AOEの押下を待つ
		while (BattleUIManager.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
		{
			yield return 0;
		}

		// The wave-two coroutine ends with the controller hidden; the field still holds it.
		this._controller.HideController();
	}
}
