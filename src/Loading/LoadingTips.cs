/*
 * Shows loading-screen content over a Spine background: a captured texture, a text hint, a manga
 * image or an illustration, chosen from a LoadingContent. The isSetuping flag stops a second SetUp
 * while one is in progress, and the asset-loading branches clear it only in their load callbacks.
 * isSetup marks that content has been requested. Hide clears it, which lets SceneLoadingManager
 * call SetUp again. Tapping replaces the content with a random tip, limited to hints while the
 * asset download indicator is showing.
 */
using System;
using TalsaRa;
using Network;
using UnityEngine;
using InvokeExtension = TalsaRa.InvokeExtension;

namespace Loading
{
	public class LoadingTips : MonoBehaviourExtend
	{
		public bool isSetup { get; private set; }

		[SerializeField]
		private GameObject comicContainer;
		[SerializeField]
		private TextureAssetLoader comicTex;
		[SerializeField]
		private UILabel comicTitle;
		

		[SerializeField]
		private UIWidget tipContainer;
		[SerializeField]
		private UILabel tipTitle;
		[SerializeField]
		private UILabel tipDescription;

		[SerializeField]
		private UIWidget tutContainer;
		[SerializeField]
		private UILabel tutTitle;
		[SerializeField]
		private TextureAssetLoader tutTex;

		[SerializeField]
		private UITexture texture;


		/// <summary>
		/// This is the reference height that the background offset is measured against.
		/// </summary>
		const float BASE_HEIGHT = 1136;

		[SerializeField]
		private BoxCollider _collider;
		[SerializeField]
		private UIEventListener eventListener;
		[SerializeField]
		private Spine.Unity.SkeletonAnimation backgroundSpine;

		private void Start()
		{
			eventListener.onClick = OnTapped;
		}

		private bool initialized;
		private bool isSetuping;

		public void Initialize(Action callback)
		{
			// The layout work runs only once, and later calls just invoke the callback
			// synchronously.
			if(initialized)
			{
				InvokeExtension.InvocationHelper.InvokeSafe(callback);
				return;
			}
			initialized = true;

			// For example, a screen height of 1136 gives 0, and 1336 gives (1136-1336)/2 = -100.
			float h = (BASE_HEIGHT - ScreenManager.ScreenSize.y) / 2f;

			backgroundSpine.transform.localPosition = new Vector3(0f, h, 0f);

			InvokeExtension.InvocationHelper.InvokeSafe(callback);
		}

		public void SetUp(LoadingContent content)
		{
			if(isSetuping)
			{
				return;
			}

			// When content was already shown, this is a tap replacement, so the background
			// animation is not restarted.
			bool isTapChange = isSetup;
			isSetuping = true;

			isSetup = true;
			Initialize(() =>
			{
				if(!isTapChange)
				{
					// This restarts the current entry on Spine track 0 from its beginning.
					backgroundSpine.state.GetCurrent(0).Time = 0f;
					backgroundSpine.gameObject.SetActive(true);
				}

				_collider.enabled = true;

			// A captured texture replaces everything else, including the background animation, and
			// setup finishes at once.
			if(content.texture != null)
			{
				// Textureが渡されていたらそれを表示して終了
				texture.mainTexture = content.texture;
				texture.gameObject.SetActive(true);

				HideContainers();

				backgroundSpine.gameObject.SetActive(false);

				isSetuping = false;
				return;
			}

			// With no tip, everything is hidden, but the collider stays enabled and isSetup
			// remains true.
			if(content.tipInfo == null)
			{
				HideContainers();
				
				backgroundSpine.gameObject.SetActive(false);
				
				isSetuping = false;
				return;
			}

			// A hint needs no asset, so setup finishes synchronously.
			if(content.tipInfo.type == GameEnum.TipType.HINT)
			{
				texture.gameObject.SetActive(false);

				tipTitle.text = content.tipInfo.title;
				tipTitle.MakePixelPerfect();
				tipDescription.text = content.tipInfo.description;

				HideContainers();

				tipContainer.gameObject.SetActive(true);

				isSetuping = false;
			}
			else if(content.tipInfo.type == GameEnum.TipType.MANGA)
			{
				comicContainer.gameObject.SetActive(false);
				// The load finishes asynchronously, and until the callback runs, isSetuping blocks
				// taps and further SetUp calls.
				comicTex.LoadAsset(string.Format(DalnomexResourceDefine.Image.TIPS_MANGA, content.tipInfo.assetId), (success) =>
				{
					// A Unity null here means this object was destroyed before the load finished.
					if(this.texture == null)
					{
						return;
					}
					// If Hide ran during the load, isSetup is false, so nothing is shown and only
					// the flag is cleared.
					if(isSetup)
					{
						texture.gameObject.SetActive(false);

						HideContainers();

						comicTitle.text = content.tipInfo.title;

						// The container is shown only after a successful load, while the title is
						// set either way.
						if(success && comicTex != null)
						{
							comicContainer.gameObject.SetActive(true);
						}
					}

					isSetuping = false;
				});
			}
			else if(content.tipInfo.type == GameEnum.TipType.ILLUST)
			{
				tutContainer.gameObject.SetActive(false);
				// Unlike the manga branch, the assetId is passed as the asset name unchanged.
				tutTex.LoadAsset(content.tipInfo.assetId, (success) =>
				{
					if(this.texture == null)
					{
						return;
					}
					if(isSetup)
					{
						HideContainers();
						texture.gameObject.SetActive(false);

						tutTitle.text = content.tipInfo.title;

						if(success && tutTex != null)
						{
							tutContainer.gameObject.SetActive(true);
						}
					}

					isSetuping = false;
				});
			}

			}); //Initialize終わり
		}

		public void Hide()
		{
			// Only the reference is dropped here. SceneLoadingManager destroys captured textures
			// itself.
			texture.mainTexture = null;

			HideContainers();

			backgroundSpine.gameObject.SetActive(false);
			texture.gameObject.SetActive(false);

			// With isSetup false, SceneLoadingManager.Update calls SetUp again while it still
			// holds content.
			isSetup = false;

			_collider.enabled = false;
		}

		private void HideContainers()
		{
			comicContainer.gameObject.SetActive(false);
			tipContainer.gameObject.SetActive(false);
			tutContainer.gameObject.SetActive(false);

		}

		private void OnTapped(GameObject obj)
		{
			// Taps are ignored during a setup and while a captured texture is on screen.
			if(isSetuping || texture.mainTexture != null)
			{
				return;
			}

			GameEnum.TipType? tipType = null;
            
            //ローディング中に表示される場合はヒントのみ.
			if(AssetLoadingManager.isShowing)
			{
				tipType = GameEnum.TipType.HINT;
			}
			
			// tipType stays null when no asset download is showing.
			SetUp(new LoadingContent(DalnomexDataManager.GetMaster().GetRandomTip(tipType)));
		}
	}

}
