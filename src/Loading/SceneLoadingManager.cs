/*
 * A persistent singleton holding the current LoadingContent. Update creates the LoadingTips module
 * under the UI root once content exists, and calls SetUp again whenever the module reports it is
 * not set up. Show uses a random tip, and ShowCapture uses a captured camera texture. Both also
 * hide the network loading indicator. Hide clears the content and hides the module, which is kept
 * for reuse.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Loading
{
	public class SceneLoadingManager : MonoBehaviourExtendSingleton<SceneLoadingManager>
	{
		private LoadingTips currentModule;
		private LoadingContent content;

		/// <summary>
		/// This is true as soon as content is set, even before the module has been created.
		/// </summary>
		public static bool isShowing { get { return _instance != null && _instance.content != null; } }

		protected override void OnAwake()
		{
			DontDestroyOnLoad(this.gameObject);
		}

		void Update()
		{
			if(content != null && currentModule == null)
			{
				CreateModule();
			}
			else if(content != null && !currentModule.isSetup)
			{
				currentModule.SetUp(content);
			}
		}

		private void CreateModule()
		{
			var rootObject = ScreenManager.GetUIRootObject();
			if(rootObject == null)
			{
				// UIRootがない
				return;
			}

			LoadingTips prefab = Resources.Load<LoadingTips>("Prefabs/Loading/LoadingTips");
			currentModule = Instantiate(prefab);
			currentModule.MoveParentWithLocalTransform(rootObject);
			currentModule.SetUp(content);
		}

		/// <summary>
		/// ローディングを表示かTips差し替え
		/// </summary>
		public static void Show()
		{
			Instance._Show();
		}

		/// <summary>
		/// テクスチャをキャプチャしてローディング前に表示
		/// </summary>
		public static void ShowCapture()
		{
			Instance._Show(GameCameraController.Instance.GetCapturedTexture());
		}

		void _Show()
		{
			// A previous capture is destroyed and replaced by a tip. Existing tip content is kept,
			// so repeated Show calls leave the shown tip unchanged.
			if(content != null && content.texture != null)
			{
				DestroyImmediate(content.texture);
				content = null;
			}

			if(content == null)
			{
				// With no master data or no tip, content stays null and nothing is shown.
				if(DalnomexDataManager.GetMaster() != null)
				{
					TipInfo tip = DalnomexDataManager.GetMaster().GetRandomTip();

					if(tip != null)
					{
						content = new LoadingContent(tip);
					}
				}
			}

			NetworkLoadingManager.Hide();
		}

		void _Show(Texture tex)
		{
			// The old captured texture is destroyed before the new capture replaces it.
			if(content != null && content.texture != null)
			{
				DestroyImmediate(content.texture);
			}

			content = new LoadingContent(tex);
			NetworkLoadingManager.Hide();
		}

		public static void Hide()
		{
			Instance._Hide();
		}

		public void _Hide()
		{
			if(content != null && content.texture != null)
			{
				content.texture = null;
			}
			content = null;

			if(currentModule != null)
			{
				currentModule.Hide();
			}
		}
	}

	/// <summary>
	/// ローディング用ののTips表示リクエスト
	/// </summary>
	public class LoadingContent
	{
		/// <summary>
		/// Exactly one of these is set, depending on which constructor was used.
		/// </summary>
		public TipInfo tipInfo;
		public Texture texture;

		public LoadingContent(TipInfo tipInfo)
		{
			this.tipInfo = tipInfo;
		}
		public LoadingContent(Texture texture)
		{
			this.texture = texture;
		}
	}
}
