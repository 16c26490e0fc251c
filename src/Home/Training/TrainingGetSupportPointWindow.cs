/*
 * Window shown after training that sends the player to quests or the arena. OnAwake builds the
 * content and wires its handlers to methods that ask the parent TrainingTopDisplay to switch
 * display. The window has to sit under a TrainingTopDisplay for those methods to find one.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

namespace Home.Training
{
	public class TrainingGetSupportPointWindow : DalnomexCommonWindowBase
	{
		private Action OnCallBack;
		private TrainingGetSupportPointContent _content;

		public static TrainingGetSupportPointWindow Create(GameObject parent)
		{
			TrainingGetSupportPointWindow window = Create<TrainingGetSupportPointWindow>(parent);

			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;

			_content = TrainingGetSupportPointContent.Create(gameObject);
			_content.GotoQuestHandler = OnClickGotoQuestButtonAction;
			_content.GotoArenaHandler = OnClickGotoArenaButtonAction;

			// The later SetWindowSize call is applied after the first one.
			this.SetWindowSize(WindowSize.SIZE_M, 520)
					.SetTitle(Localize.Get("training.complete_title"))
					.SetWindowSize(WindowSize.SIZE_M);

			this.AddContents(_content.gameObject);
		}

		public void OnClickGotoQuestButtonAction()
		{
			// Looks up the parent display on every click instead of caching it, so it uses
			// whatever parent the window has at that moment.
			TrainingTopDisplay td = GetComponentInParent<TrainingTopDisplay>();
			td.SwitchDisplayByWindow(this,HomeSceneManager.DisplayState.QUEST_TOP);
		}

		public void OnClickGotoArenaButtonAction()
		{
			TrainingTopDisplay td = GetComponentInParent<TrainingTopDisplay>();
			td.SwitchDisplayByWindow(this,HomeSceneManager.DisplayState.ARENA);
		}

		public GameObject GetRootObject()
		{
			return rootObject;
		}

		public Vector2 GetWindowSize()
		{
			return baseSprite.localSize;
		}

		/// <summary>
		/// Turns the window's buttons on or off through the base ButtonEnabled flag.
		/// </summary>
		public void ButtonActive(bool active)
		{
			ButtonEnabled = active;
		}
	}
}
