/*
 * Reward list popup. OpenWindow does nothing for a null or empty list. Otherwise it creates the
 * window, sets its size and title by type, adds an OK button that closes it, fills the list and
 * scrolls to the start.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Home
{
	public class RewardListWindow : DalnomexCommonWindowBase
	{
		public enum WindowType
		{
			STORY,
			GACHA_RESULT
		}

		private RewardListContent _content;

		/// <summary>
		/// step counts only for GACHA_RESULT titles. oncallback runs when the window closes.
		/// </summary>
		public static void OpenWindow(GameObject parent, WindowType windowType, List<Dalnomex.Api.RewardDto> rewards,Action oncallback = null,int step = 0)
		{
			if(rewards == null || rewards.Count == 0)
			{
				return;
			}
			var window = Create<RewardListWindow>(parent);
			window.SetContent(windowType,rewards,oncallback,step);
			window.Open();
		}

		private void SetContent(WindowType windowType, List<Dalnomex.Api.RewardDto> rewards,Action oncallback,int step)
		{
			if(oncallback != null)
			{
				// A null callback leaves any existing close action in place instead of clearing
				// it.
				OnCloseAction = oncallback;
			}
			SetWindowSize(windowType);
			SetWindowTitle(windowType,step);
			this.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>{ Close(); });
			_content = RewardListContent.Create(gameObject);
			this.AddContents(_content.gameObject);
			_content.SetupList(rewards);
			// ResetPosition follows SetupList, which set _startIndex to -1, so the list opens at
			// the top.
			_content.ResetPosition();
		}

		private void SetWindowTitle(WindowType windowType,int step = 0)
		{
			switch (windowType)
			{
				case WindowType.STORY:
					this.SetTitle(Localize.Get("reward.storywindow.title"));
					break;

				case WindowType.GACHA_RESULT:
					// A step of 1 or more adds the step number to the title, and 0 or less uses
					// the plain title.
					if(step > 0)
					{
						this.SetTitle(Localize.Get("gacha.result.omake.step.title",step));
					}
					else
					{
						this.SetTitle(Localize.Get("gacha.result.omake.title"));
					}
					break;

				// Only reached for values outside the two named types, which get the story title.
				default:
					this.SetTitle(Localize.Get("reward.storywindow.title"));
					break;
			}
		}

		private void SetWindowSize(WindowType windowType)
		{
			switch (windowType)
			{
				case WindowType.STORY:
					this.SetWindowSize(WindowSize.SIZE_L);
					break;

				case WindowType.GACHA_RESULT:
					this.SetWindowSize(WindowSize.SIZE_M);
					break;

				default:
					this.SetWindowSize(WindowSize.SIZE_L);
					break;
			}
		}
	}
}
