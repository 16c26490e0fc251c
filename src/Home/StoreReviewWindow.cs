/*
 * Builds a two-button review request window from a content prefab and returns it without calling
 * Open. Each button closes the window before running its optional callback, so a null callback
 * just closes the window.
 */
using System;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// ストアレビューのお願いウィンドウ. レビューするか、しないかを選ぶ.
	/// </summary>
	public class StoreReviewWindow : DalnomexCommonWindowBase
	{
		private static readonly string CONTENT_PREFAB = "Prefabs/Window/StoreReview/StoreReviewContent";

		/// <summary>
		/// onReviewはレビューする、onCancelはしない時. どちらもウィンドウを閉じてから呼ぶ.
		/// </summary>
		public static StoreReviewWindow Create(GameObject parent, Action onReview, Action onCancel)
		{
			StoreReviewWindow window = Create<StoreReviewWindow>(parent);

			// A new content instance is made on every Create and handed to the window through
			// AddContents.
			StoreReviewContent content = Instantiate(Resources.Load<StoreReviewContent>(CONTENT_PREFAB));

			window.SetWindowSize<StoreReviewWindow>(WindowSize.SIZE_M)
				.SetTitle<StoreReviewWindow>(Localize.Get("home.store_review.title"))
				.AddContents<StoreReviewWindow>(content.gameObject)
				.AddButton<StoreReviewWindow>(ButtonType.DOUBLE_CANCEL, () =>
				{
					window.Close();
					if (onCancel != null)
					{
						onCancel();
					}
				})
				.AddButton<StoreReviewWindow>(ButtonType.DOUBLE_OK, () =>
				{
					window.Close();
					if (onReview != null)
					{
						onReview();
					}
				});

			return window;
		}
	}
}
