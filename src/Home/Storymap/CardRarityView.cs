/*
 * Shows a rarity as a row of sprites: the first rarity sprites are active and the rest hidden, so
 * rarity 3 with five sprites shows indices 0 to 2.
 */
using UnityEngine;
using TalsaRa;

using Network;

namespace Home.Storymap
{
	public class CardRarityView : MonoBehaviourExtend
	{
		[SerializeField]
		private UISprite[] _rarityImg;

		public CardRarityView()
		{
		}

		public void SetRarity(int rarity)
		{
			for (int i = 0; i < _rarityImg.Length; i++)
			{
				_rarityImg[i].gameObject.SetActive(i < rarity);
			}
		}
	}
}
