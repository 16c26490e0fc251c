/*
 * Shows a small warning popup that contains an instance of the content prefab and one OK button
 * that closes it. Callers poll IsClosed, which is true before OpenWindow runs and again once
 * _window compares equal to null.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// サウンドオプション変更確認ウィンドウ
	/// </summary>
	public class SoundConfirmWindow : MonoBehaviourExtend
	{
		[SerializeField] private GameObject _contentPrefab;
		public bool IsClosed
		{
			get
			{
				return _window == null;
			}
		}
		private DalnomexCommonWindowBase _window;
		
		public void OpenWindow(GameObject parent)
		{
			_window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_window.isShowCloseButton = false;

			_window
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.SetTitle(Localize.Get("tutorial.window.warning.title"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, _window.Close);

			var content = Instantiate(_contentPrefab);
			// The prefab is a plain GameObject, so the instance itself is passed as the contents.
			_window.AddContents(content);

			_window.Open();
		}
	}
}
