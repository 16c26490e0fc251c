/*
 * Fills a gacha card headline from a card's data: its attribute icon, its name, a background
 * tinted by attribute colour, and its rarity stars. Start attaches or reuses a UIPanel, which the
 * Panel property then exposes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home.Gacha
{
	public class CardHeadline : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField] private UISprite headlineBase = null;
		[SerializeField] private UISprite attributeIcon = null;
		[SerializeField] private UILabel cardName = null;
    [SerializeField] private List<UISprite> rarityStars = null;

		private UIPanel _basePanel = null;
		public UIPanel Panel
		{
			get
			{
				return _basePanel;
			}
		}

		void Start()
		{
			// Panel stays null until Start has run.
			_basePanel = WeakAddComponent<UIPanel>(gameObject);
		}

		public void SetUpModules(Network.CardInfo cInfo)
		{
			attributeIcon.spriteName = cInfo.attribute.GetIconName(false);
			cardName.text            = cInfo.name;
			headlineBase.color = GameDefine.ATTRIBUTE_COLOR[cInfo.attribute];
      headlineBase.alpha = 0.6f; // art-req の値
      if (rarityStars != null)
      {
        // Star i shows only while i is below the rarity. For example, rarity 3 with five stars
        // leaves stars 0 to 2 opaque and hides stars 3 and 4.
        for (int i = 0; i < rarityStars.Count; ++i)
        {
          if (i < cInfo.rarity)
            rarityStars[i].alpha = 1.0f;
          else
            rarityStars[i].alpha = 0.0f;
        }
      }
		}
	}
}
