/*
 * A carousel indicator that remembers its gacha series and shows its state by tinting its base
 * sprite white when active, gray otherwise.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Gacha
{
    public class CarouselIcon : MonoBehaviourExtend
    {
        [SerializeField] private UISprite _baseSprite;

        public string GachaSeriesId { set; get; }

		public void SetActive(bool isActive)
        {
            if(isActive)
            {
                _baseSprite.color = Color.white;
            }
            else
            {
                _baseSprite.color = Color.gray;
            }
        }
    }
}
