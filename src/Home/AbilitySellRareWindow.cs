/*
 * A common window holding an AbilitySellRareContent for a sale that includes rare abilities.
 * OnAwake sets a large window 625 high with its title and creates the content. Create then passes
 * the abilities, rares and price through SetSellAbilities, which also routes the content's tick
 * box into SetOKButtonActive. IsCheck reports the tick state and is false while there is no
 * content.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home
{
	public class AbilitySellRareWindow : DalnomexCommonWindowBase
	{
		private AbilitySellRareContent _content;

		public bool IsCheck
		{
			get {
				return _content != null && _content.IsCheck;
			}
		}

		public static AbilitySellRareWindow Create(GameObject parent, List<Network.UserAbilityInfo> abilities, List<Network.UserAbilityInfo> rares, int price)
		{
			var instance = Create<AbilitySellRareWindow>(parent);
			instance.SetSellAbilities(abilities, rares, price);

			return instance;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;
			this.SetWindowSize(WindowSize.SIZE_L, 625)
			.SetTitle(Localize.Get("ability.sell.window.title"));

			_content = AbilitySellRareContent.Create(gameObject);
		}

		public AbilitySellRareWindow SetSellAbilities (List<Network.UserAbilityInfo> abilities, List<Network.UserAbilityInfo> rares,int price)
		{
			// More than five rares means two icon rows, so the window grows to 706 and the content
			// moves up 52 units to fit them.
			if (rares.Count > 5) {
				this.SetWindowSize(WindowSize.SIZE_L, 706);
				_content.transform.localPosition = new Vector3 (0f, 52f, 0f);
			}

			// This relies on _content having been created in OnAwake.
			_content.SetAbilities (abilities, rares,price);
			_content.SetCheckAction (SetOKButtonActive);
			return this;
		}

		public void SetOKButtonActive (bool active)
		{
			// Only a window with exactly two buttons is changed; the second entry is enabled at
			// full alpha or disabled at half alpha.
			if (ButtonList != null && ButtonList.Count == 2) {
				if (active) {
					ButtonList [1].Enabled ();
					ButtonList [1].widget.alpha = 1.0f;
				} else {
					ButtonList [1].Disable ();
					ButtonList [1].widget.alpha = 0.5f;
				}
			}
		}

	}
}
