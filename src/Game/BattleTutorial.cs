/*
 * Runs the in-battle tutorial for two waves as coroutines that poll a shared progress value and
 * the main panel's mode every frame. Battle code moves InGameTutorialProgress forward, and each
 * coroutine blocks until it equals a specific checkpoint. At each step, a highlight mask is moved
 * over a UI element and localized speech is opened. The coroutine then waits either for a speech
 * callback to set a local flag or for the player to switch the main panel to TARGET or HIDE. The
 * tutorial controller created by wave one is kept and reused by wave two.
 */
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Game
{
	public class BattleTutorial : TalsaRa.MonoBehaviourExtend
	{
		/// <summary>
		/// Shared by all coroutines here; created in wave one after the first checkpoint, or in
		/// wave two if still null.
		/// </summary>
		TutorialInfoController _controller;

		public GameEnum.TutorialProgress InGameTutorialProgress { get; private set; }

		/// <summary>
		/// Advances exactly one enum step through Utility.NextEnumValue. Because every wait below
		/// tests for equality with one checkpoint, stepping past the value a coroutine is waiting
		/// for leaves that coroutine waiting forever.
		/// </summary>
		public void MoveForwardTutorialProgress()
		{
			GameEnum.TutorialProgress prevProgress = InGameTutorialProgress;
			InGameTutorialProgress = Utility.NextEnumValue(prevProgress);
		}

		public void InitTutorialProgress()
        {
			// After a reset to NONE, any coroutine waiting for CHECK_POINT_1 keeps waiting until
			// progress is advanced again.
			InGameTutorialProgress = GameEnum.TutorialProgress.NONE;
        }

		public IEnumerator WaveOneTutorialCoroutine()
		{
			// Set by speech callbacks and reset to false after every wait, so each step waits for
			// its own callback rather than a stale one.
			bool doNext = false;

			while (InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_1)
				yield return null;

			_controller = TutorialInfoController.Create(TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.gameObject);
			// The mask is positioned in world space and its localPosition is then read back, which
			// converts each target's position into the controller's local coordinates for
			// OpenHighlight.
			var mt = _controller.Highlight.MaskTransform;

			var order = TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetOrderController().GetComponent<UISprite>();
			mt.position = order.transform.position;

			_controller.OpenController(() =>
			{
				_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.7"), 0, () => doNext = true);
				// The highlight is 30 units wider than the order widget.
				_controller.OpenHighlight(order.width + 30, order.height, mt.localPosition, TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.DOWN);
			});

			while (!doNext)
				yield return null;
			doNext = false;

			var hp = TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetCharacterPanel().characterPrefab.GetComponent<UIWidget>();
			mt.position = BattleDefine.GetCharacter2DPosition(0, true);
			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.8"), -100, () => doNext = true);
			// Moves the mask over the character at index 0 and uses a highlight 30 units shorter
			// than the character panel prefab's widget.
			_controller.OpenHighlight(hp.width, hp.height - 30, new Vector3(mt.localPosition.x - 10, mt.localPosition.y, mt.localPosition.z), TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.UP);

			while (!doNext)
				yield return null;
			doNext = false;

			var skill = TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().GetSkillGroup();
			mt.position = skill.GetButtonPosision(0);
			// This speech has no doNext callback; its last callback enables the collider outside
			// the highlight, and progress comes from the player instead.
			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.9"), 0, null, () => _controller.SetActiveHighlightOutsideCollider(true));
			_controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4, mt.localPosition.z), TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

			// Continues only once the player has picked a skill and the panel has entered TARGET
			// mode.
			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
				yield return null;

			_controller.SetActiveHighlightOutsideCollider(false);
			_controller.CloseHighlight();
			// The 0.4 s pause comes between closing the skill highlight and opening the target
			// highlight.
			yield return new WaitForSeconds(0.4f);

			var target = TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().GetTargetGroup();
			mt.position = target.GetButtonPosision(0);
			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.10"), 0, () => doNext = true);
			_controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.DOWN);

			while (!doNext)
				yield return null;
			doNext = false;

			// This callback both releases the wait and closes the compatibility info opened on the
			// next line.
			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.11"), -100, () =>
			{
				doNext = true;
				_controller.CloseCompatibilityInfo();
			});
			_controller.OpenCompatibilityInfo();

			// Keeps the highlight on the same target button but shows no arrow while the
			// compatibility info is up.
			_controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);

			while (!doNext)
				yield return null;
			doNext = false;

			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.12"), 0, null, () => _controller.SetActiveHighlightOutsideCollider(true));
			_controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

			// HIDE mode marks that the player has confirmed the target, which ends this step.
			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
				yield return null;

			_controller.HideController();

			while (InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_2)
				yield return null;

			// After CHECK_POINT_2, the next step shows 1.8 s later.
			yield return new WaitForSeconds(1.8f);

			mt.position = skill.GetButtonPosision(1);
			_controller.OpenController(() =>
			{
				_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.13"), 0, () => doNext = true);
			});
			// Skill button highlights all use the same -0.8 x and +4 y offset from the button
			// position.
			_controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4, mt.localPosition.z), TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);

			while (!doNext)
				yield return null;
			doNext = false;

			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.14"), 0, null, () => _controller.SetActiveHighlightOutsideCollider(true));
			_controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
				yield return null;

			_controller.SetActiveHighlightOutsideCollider(false);
			_controller.CloseHighlight();
			yield return new WaitForSeconds(0.4f);

			// The second target gets only a highlight with no speech, and the player must confirm
			// it to reach HIDE.
			mt.position = target.GetButtonPosision(1);
			_controller.SetActiveHighlightOutsideCollider(true);
			_controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
				yield return null;

			_controller.HideController();

			while (InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_3)
				yield return null;

			yield return new WaitForSeconds(0.4f);

			mt.position = skill.GetButtonPosision(1);
			_controller.OpenController(() =>
			{
				_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.15"), 0, null, () =>
				{
					// This last speech advances the progress itself and hides the controller, so
					// the coroutine ends right after opening the highlight without waiting.
					MoveForwardTutorialProgress();
					_controller.HideController();
				});
			});
			_controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4, mt.localPosition.z), TutorialHighlight.ArrowType.SMALL, TutorialHighlight.ArrowDirection.DOWN);
		}

		/// <summary>
		/// Advances progress once at entry, shows the skill panel with the given skills at full
		/// alpha, and hides the panel again (alpha 0) once progress reaches CHECK_POINT_4.
		/// </summary>
		public IEnumerator WaveOneTutorialEndCoroutine(ReadOnlyCollection<BattleCharacterSkillInfo> skills)
		{
			MoveForwardTutorialProgress();

			TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().SwitchSkill();
			TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().GetSkillGroup().UpdateButton(skills);
			TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().alpha = 1;

			while (InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_4)
				yield return null;

			TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().alpha = 0;
		}

		public IEnumerator WaveTwoTutorialCoroutine()
		{
			bool doNext = false;

			// This covers starting wave two without wave one having created the controller.
			if (_controller == null)
				_controller = TutorialInfoController.Create(TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.gameObject);

			while (InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_1)
				yield return null;

			var mt = _controller.Highlight.MaskTransform;
			var skill = TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().GetSkillGroup();
			var target = TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().GetTargetGroup();

			yield return new WaitForSeconds(1.8f);

			_controller.OpenController(() =>
			{
				_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.16"), 0, null, () => _controller.SetActiveHighlightOutsideCollider(true));
				// The mask is positioned inside the open callback, so the skill button position is
				// read when the controller finishes opening.
				mt.position = skill.GetButtonPosision(0);
				_controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4, mt.localPosition.z), TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);
			});

			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
				yield return null;

			_controller.SetActiveHighlightOutsideCollider(false);
			_controller.CloseHighlight();
			yield return new WaitForSeconds(0.4f);

			mt.position = target.GetButtonPosision(0);
			_controller.SetActiveHighlightOutsideCollider(true);
			_controller.OpenHighlight(100, 100, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
				yield return null;

			_controller.HideController();

			while (InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_2)
				yield return null;

			_controller.OpenController(() =>
			{
				_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.17"), 0, () => doNext = true);
			});

			while (!doNext)
				yield return null;
			doNext = false;

			// These speeches release the wait through the fourth callback instead of the third.
			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.18"), 0, null, () => doNext = true);

			while (!doNext)
				yield return null;
			doNext = false;

			_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.37"), 0, null, () => doNext = true);

			while (!doNext)
				yield return null;
			doNext = false;

			// With the background sprite off, the highlight below spans the main panel: 30 units
			// wider than the screen and 220 units tall.
			_controller.BGSprite.enabled = false;

			mt.position = TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().transform.position;
			_controller.OpenHighlight((int)TalsaRa.ScreenManager.ScreenSize.x + 30, 220, mt.localPosition, TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);
			_controller.SetActiveHighlightOutsideCollider(true);

			// The panel-mode check starts only after 1.8 s, so a HIDE reached earlier still ends
			// this step once the delay is over.
			yield return new WaitForSeconds(1.8f);

			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
				yield return null;

			_controller.HideController();
			// The background stays off until CHECK_POINT_3 turns it back on.
			_controller.BGSprite.enabled = false;

			while (InGameTutorialProgress != GameEnum.TutorialProgress.CHECK_POINT_3)
				yield return null;

			_controller.BGSprite.enabled = true;

			yield return new WaitForSeconds(1.8f);

			_controller.OpenController(() =>
			{
				_controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.19"), 0, null, () => _controller.SetActiveHighlightOutsideCollider(true));
				// This step targets the skill button at index 3.
				mt.position = skill.GetButtonPosision(3);
				_controller.OpenHighlight(100, 100, new Vector3(mt.localPosition.x - 0.8f, mt.localPosition.y + 4, mt.localPosition.z), TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);
			});

			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.TARGET)
				yield return null;

			_controller.SetActiveHighlightOutsideCollider(false);
			_controller.CloseHighlight();
			yield return new WaitForSeconds(0.4f);

			// The highlight takes its size from the all-targets button widget instead of the fixed
			// 100 by 100.
			var allButton = target.GetAllTargetButtonWidget();
			mt.position = allButton.transform.position;
			_controller.SetActiveHighlightOutsideCollider(true);
			_controller.OpenHighlight(allButton.width, allButton.height, mt.localPosition, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.DOWN);

			while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().CurrentPanelMode != BattleUIMainPanel.MainPanelMode.HIDE)
				yield return null;

			_controller.HideController();
		}
	}
}
