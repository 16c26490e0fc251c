/*
 * A large common window holding the ability sort content. OnAwake sets its size and title and
 * creates the content, which SetSortParameter fills and GetParam reads back.
 */
using UnityEngine;

namespace Home
{
	public class AbilitySortWindow : DalnomexCommonWindowBase
	{
		private AbilitySortContent _content;

		public static AbilitySortWindow Create(GameObject parent)
		{
			return Create<AbilitySortWindow>(parent);
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;
			this.SetWindowSize(WindowSize.SIZE_L, WINDOW_L_HEIGHT)
			.SetTitle(Localize.Get("ability.sort.window.title"));

			_content = AbilitySortContent.Create(gameObject);
		}

		public AbilitySortWindow SetSortParameter(AbilitySortParameter param)
		{
			_content.SetSortParameter(param);
			return this;
		}

		/// <summary>
		/// Returns the content's parameter after the current selections have been copied into it.
		/// </summary>
		public AbilitySortParameter GetParam()
		{
			return _content.GetParam ();
		}
	}
}
