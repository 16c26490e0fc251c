/*
 * Creates a hidden, Android-only back-key handler. It builds a child object under the given parent
 * that carries a UIWidget, a BoxCollider, a DalnomexKeyBinding bound to Escape and a
 * DalnomexButtonBase. The button's click runs the supplied action or, by default, a confirm popup
 * that moves the app to the background. The one live handler is held in a static field, and
 * creating a new one destroys the previous one first. Because every method is marked
 * Conditional("UNITY_ANDROID"), calls to them are dropped when that symbol is not defined.
 */
using UnityEngine;
using System;

public class DalnomexAndroidBackKey : MonoBehaviour
{
	private static GameObject _keyBindingObj;

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void CreateKeyBindObject(GameObject parent, int depth = 1, bool onClickNothing = false, Action onClick = null)
	{
		// Destroying first keeps at most one back-key object alive, so an earlier binding can't
		// compete with the new one.
		DestroyKeyBindObject();

		_keyBindingObj = new GameObject();
		_keyBindingObj.transform.SetParent(parent.transform);
		_keyBindingObj.name = "AndroidBackKey";
		// Placing it far from the visible area hides it. Its collider stays enabled and the
		// widget's alpha is not touched, so DalnomexKeyBinding.CheckActive still counts it as
		// active.
		_keyBindingObj.transform.localPosition = new Vector3(0,-10000,0);
		// DalnomexKeyBinding requires a Collider and a UIWidget and reads both in CheckActive, so
		// they are added before it.
		_keyBindingObj.AddComponent<UIWidget>();
		_keyBindingObj.AddComponent<BoxCollider>();
		DalnomexKeyBinding script = _keyBindingObj.AddComponent<DalnomexKeyBinding>();
		script.depth = depth;
		script.keyCode = KeyCode.Escape;

		DalnomexButtonBase btn = _keyBindingObj.AddComponent<DalnomexButtonBase>();
		// A given onClick takes priority. Without one, onClickNothing true leaves the button with
		// no handler, and false installs the quit-confirm popup.
		if(onClick != null)
		{
			btn.onClick = onClick;
		}
		else if (!onClickNothing)
		{
			btn.onClick = () => CreatePopup(parent);
		}
	}

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void CreateKeyBindObjectHome(GameObject parent, Home.HomeSceneManager manager, int depth = 1)
	{
		// On the home scene the back key switches the display to MY_PAGE instead of opening the
		// popup.
		CreateKeyBindObject(parent, depth, false, () => manager.SwitchDisplayBlack(Home.HomeSceneManager.DisplayState.MY_PAGE));
	}
	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	private static void CreatePopup(GameObject parent)
	{
		// Cancel only closes the popup. OK requests CommonScene and then sends the Android task to
		// the back rather than ending the process.
		DalnomexCommonWindowBase gameEndPopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);
		gameEndPopup.SetTitle(Localize.Get("ui.popup.backbutton.title"))
			.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
			.SetMessage(Localize.Get("ui.popup.backbutton.content"))
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => gameEndPopup.Close())
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {

				// 次起動時に、ローディング画面を表示させないようにする
				TalsaRa.SceneManager.RequestScene(ProjectScene.CommonScene);
				// This calls Activity.moveTaskToBack(true) through JNI on Unity's current
				// activity, and the using blocks release both Java references.
				using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						activity.Call<bool>("moveTaskToBack", true);
					}
				}
			}).Open();
	}

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void DestroyKeyBindObject()
	{
		// Unity's overloaded null check also treats an already destroyed object as null, so
		// Destroy is skipped for it.
		if(_keyBindingObj != null)
		{
			Destroy(_keyBindingObj);
		}
		_keyBindingObj = null;
	}
}
