/*
 * Manages the story's 2D images: one background image container with an optional blurred copy, and
 * any number of id-keyed image containers on the background or foreground UI layer. The background
 * container is created from its prefab on first access and then reused. Blurring copies the source
 * into a RenderTexture kept on the container's effect image and swaps which of the two images is
 * visible. Clearing releases that RenderTexture and destroys the background container and every
 * registered image.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScriptEngine.Story
{
	using TalsaRa;

	public class ImageManager : AbstractManager<StoryEngine>
	{
		//========================================
		#region === const/static ===
		//========================================
		public enum TargetLayer
		{
			Background,
			Foreground,
		}
		#endregion

		//========================================
		#region === classes ===
		//========================================
		public class ImageData
		{
			public string Id { get; set; }
			public UIImageContainer Container { get; set; }
		}
		#endregion

		//========================================
		#region === fields ===
		//========================================
		[SerializeField]
		protected UIBackgroundImageContainer backgroundImageContainerPrefab;
		[SerializeField]
		protected UIImageContainer imageContainerPrefab;

		protected UIBackgroundImageContainer backgroundImageContainer;

		protected List<ImageData> imageList = new List<ImageData>();
		#endregion


		//========================================
		#region === methods ===
		//========================================
		public UIBackgroundImageContainer BackgroundImageContainer
		{
			get
			{
				// Created on first access, added to the background layer and moved to sibling
				// index 0 so it renders behind that layer's other children.
				if (this.backgroundImageContainer == null)
				{
					this.backgroundImageContainer = Instantiate(this.backgroundImageContainerPrefab);
					this.Engine.UI.BackgroundLayer.AddChild(this.backgroundImageContainer);
					this.backgroundImageContainer.transform.SetSiblingIndex(0);
				}
				return this.backgroundImageContainer;
			}
		}

		public void SetBackgroundImage(Texture2D texture)
		{
			UIBackgroundImageContainer container = this.BackgroundImageContainer;
			container.Image.SetTexture(texture);
			container.Image.SetActive(true);
		}

		public void ApplyBackgroundBlur(float blurSize)
		{
			UIBackgroundImageContainer container = this.BackgroundImageContainer;
			Texture texture = container.Image.GetTexture();
			if (texture == null) { return; }

			// A size of zero or less turns blur off: the original image is shown and the effect
			// image is hidden.
			if (blurSize <= 0.0f)
			{
				container.Image.SetActive(true);
				container.Effect.SetActive(false);
				return;
			}
			
			RenderTexture rt = container.Effect.GetTexture() as RenderTexture;
			// The RenderTexture is created once at the source's size and reused by later calls;
			// Blit scales into it if a later texture has a different size.
			if (rt == null)
			{
				rt = new RenderTexture(texture.width, texture.height, 0);
				rt.Create();
				container.Effect.SetTexture(rt);
			}

			Graphics.Blit(texture, rt);
			ImageEffectUtil.Instance.ApplyBlur(rt, 0, blurSize, 2, false);

			container.Image.SetActive(false);
			container.Effect.SetActive(true);
		}

		public void ResetBackgroundImage(bool isRemove = false)
		{
			// Reads the field rather than the property, so no container is created when no
			// background exists yet.
			UIBackgroundImageContainer container = this.backgroundImageContainer;
			if (container == null)
			{
				return;
			}

			container.Image.SetTexture(null);
			container.Image.SetActive(false);
			RenderTexture rt = container.Effect.GetTexture() as RenderTexture;
			if (rt != null)
			{
				// Release followed by DestroyImmediate frees the texture's GPU memory and the
				// object before the reference is dropped.
				rt.Release();
				DestroyImmediate(rt);
				container.Effect.SetTexture(null);
			}
			container.Effect.SetActive(false);

			if (isRemove)
			{
				Destroy(this.backgroundImageContainer.gameObject);
				this.backgroundImageContainer = null;
			}
		}


		public ImageData GetImage(string id)
		{
			return this.imageList.Find(x => x.Id == id);
		}

		public ImageData AddImage(string id, Texture2D texture, TargetLayer layer)
		{
			// An existing id is replaced: its container is destroyed before the new one is
			// created.
			if (this.GetImage(id) != null)
			{
				this.RemoveImage(id);
			}

			//イメージ生成
			UIImageContainer image = Instantiate(this.imageContainerPrefab);
			image.name = id;
			image.Id = id;
			image.Image.SetTexture(texture);
			// The image is shown at the texture's pixel size.
			image.Image.SetSize(texture.width, texture.height);
			image.Image.SetActive(true);
			
			//レイヤー追加
			switch (layer)
			{
				case TargetLayer.Background: this.Engine.UI.BackgroundLayer.AddChild(image); break;
				case TargetLayer.Foreground: this.Engine.UI.ForegroundLayer.AddChild(image); break;
			}

			//管理リストに登録
			ImageData data = new ImageData{ Id = id, Container = image };
			this.imageList.Add(data);
			return data;
		}

		public void RemoveImage(string id)
		{
			ImageData data = this.GetImage(id);
			if(data == null)
			{
				return;
			}
			Destroy(data.Container.gameObject);
			this.imageList.Remove(data);
		}
		
		protected override void OnClear()
		{
			// Passes true so the background container itself is destroyed as well.
			this.ResetBackgroundImage(true);
			this.imageList.ForEach(x => Destroy(x.Container.gameObject));
			this.imageList.Clear();
		}
		#endregion
	}
}
