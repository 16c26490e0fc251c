/*
 * A persistent singleton that polls the download executor each frame. It shows the AssetLoading
 * prefab under the UI root while anything is executing or queued and isEnable is true, and hides
 * it once the count reaches zero. The module is instantiated once and then reused.
 */
using TalsaRa;
using Loading;
using UnityEngine;

namespace Loading
{
	public class AssetLoadingManager : TalsaRa.MonoBehaviourExtendSingleton<AssetLoadingManager>
	{
		/// <summary>
		/// This uses activeInHierarchy, so it is false if the module or any parent is inactive,
		/// even after the module has been created.
		/// </summary>
		public static bool isShowing { get { return _instance != null && _instance.currentModule != null && _instance.currentModule.gameObject.activeInHierarchy; } }
		bool _isEnable { get; set; }
		public static bool isEnable {
			// The getter reads false when no instance exists, and the setter is ignored in that
			// case.
			get { return HasInstance && Instance._isEnable; }
			set { if(HasInstance) Instance._isEnable = value; }
		}

		protected override void OnAwake()
		{
			isEnable = true;
			DontDestroyOnLoad(gameObject);
		}

		private AssetLoading currentModule;

		void Update()
		{
			if(Evvivia.EvviviaManager.DownloadExecutor == null)
			{
				return;
			}

			int count = Evvivia.EvviviaManager.DownloadExecutor.ExecutingCount + Evvivia.EvviviaManager.DownloadExecutor.QueuedCount;

			// When isEnable is false but downloads remain, neither branch runs, so the module
			// keeps its current visibility.
			if(isEnable && count > 0)
			{
				ShowModule();
			}
			else if(currentModule != null && currentModule.gameObject.activeSelf && count == 0)
			{
				currentModule.gameObject.SetActive(false);
			}
		}

		private void ShowModule()
		{
			if(currentModule != null)
			{
				if(!currentModule.gameObject.activeSelf)
				{
					currentModule.gameObject.SetActive(true);
				}
			}
			else
			{
				var rootObject = ScreenManager.GetUIRootObject();
				// Without a UI root nothing is created, and the next frame's Update tries again.
				if(rootObject == null)
				{
					// UIRootがない
					return;
				}

				AssetLoading prefab = Resources.Load<AssetLoading>("Prefabs/Loading/AssetLoading");
				currentModule = Instantiate(prefab);
				currentModule.MoveParentWithLocalTransform(rootObject);
			}
		}
	}
}
