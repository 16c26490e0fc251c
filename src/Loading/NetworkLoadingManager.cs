/*
 * A persistent singleton that instantiates the NetworkLoading prefab under the UI root on the
 * first Show and reuses it afterwards. Hide before any successful Show does nothing.
 * SceneLoadingManager's Show methods call Hide.
 */
using TalsaRa;
using UnityEngine;

namespace Loading
{
	public class NetworkLoadingManager : MonoBehaviourExtendSingleton<NetworkLoadingManager>
	{
		const string PREFAB_PATH = "Prefabs/Loading/NetworkLoading";

		private NetworkLoading content;

		protected override void OnAwake()
		{
			DontDestroyOnLoad(this.gameObject);
		}

		public static void Show()
		{
			Instance._Show();
		}

		void _Show()
		{
			if(content != null)
			{
				content.Enable();

				return;
			}

			var rootObject = ScreenManager.GetUIRootObject();
			// Without a UI root nothing is created, and the next Show tries again.
			if(rootObject == null)
			{
				// UIRootがない
				return;
			}

			content = Instantiate(Resources.Load<NetworkLoading>(PREFAB_PATH));
			content.MoveParentWithLocalTransform(rootObject);
			content.Enable();
		}

		public static void Hide()
		{
			Instance._Hide();
		}

		void _Hide()
		{
			if(content != null)
			{
				content.Disable();
			}
		}
	}
}
