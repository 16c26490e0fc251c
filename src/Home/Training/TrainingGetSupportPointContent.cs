/*
 * Content with two buttons that go to quests or to the arena. Each button forwards to a public
 * Action, which the hosting window sets after Create.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

namespace Home.Training
{
	public class TrainingGetSupportPointContent : MonoBehaviourExtend
	{
		[SerializeField]
		private DalnomexButtonBase gotoQuestButton;
		[SerializeField]
		private DalnomexButtonBase gotoArenaButton;

		/// <summary>
		/// Set by the owning window. InvokeSafe is used to call them, so they may be left unset.
		/// </summary>
		public Action GotoQuestHandler;
		public Action GotoArenaHandler;

		//===============================================================
		// MonoBehaviour methods.
		//===============================================================
		private void Awake()
		{
			// Bound in Awake, so the buttons forward as soon as the prefab is instantiated, even
			// before the handlers are assigned.
			gotoQuestButton.onClick = GotoQuestAction;
			gotoArenaButton.onClick = GotoArenaAction;
		}

		public static TrainingGetSupportPointContent Create(GameObject parent)
		{
			var content = GameObject.Instantiate(Resources.Load<TrainingGetSupportPointContent>("Prefabs/Window/Training/TrainingGetSupportPointContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);

			return content;
		}

		private void GotoQuestAction()
		{
			InvocationHelper.InvokeSafe(GotoQuestHandler);
		}

		private void GotoArenaAction()
		{
			InvocationHelper.InvokeSafe(GotoArenaHandler);
		}
	}
}
