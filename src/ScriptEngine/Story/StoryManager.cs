/*
 * Builds one button per non-null story asset. A click hides the button list, hooks EndStory to the
 * engine's script end and sets the user.name variable. It then loads the script and its resources
 * one at a time before playing. EndStory clears the engine and shows the list again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ScriptEngine.Story {
	public class StoryManager : MonoBehaviour {
		public StoryEngine engine;

		public UIElement buttonList;

		public UIButton buttonPrefab;

		public List<TextAsset> storyList;

		void Awake() {
			storyList.ForEach(storyData => {
				// Null slots are skipped, so empty list entries get no button.
				if (storyData == null) return;

				var button = UIButton.Instantiate(buttonPrefab);
				button.GetChildById<UIText>("text").SetText(storyData.name);
				button.AddListener(() => {
					StartStory(storyData);
				});

				buttonList.AddChild(button);
			});
			
			buttonList.Parent.SetActive(true);
		}

		void Start() {
	    	var camera = GameCameraController.Instance;
			camera.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
		}

		void StartStory(TextAsset storyData) {
			StartCoroutine(PlayStory(storyData.text));
		}

		IEnumerator PlayStory(string script) {
			buttonList.Parent.SetActive(false);

			engine.OnScriptEnd.AddListener(EndStory);

			engine.Expression.SetVariable("user.name", "名無しさん");

			engine.LoadScript(script);

			// Each resource load is awaited before the next, and Play runs only after all of them.
			foreach (var file in engine.Resource.ResourceList) {
				yield return engine.Resource.Load(file);
			}
			engine.Play();
		}

		void EndStory () {
			engine.Clear();
			buttonList.Parent.SetActive(true);
		}
	}
}
