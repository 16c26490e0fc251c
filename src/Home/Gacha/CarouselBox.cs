/*
 * Builds one indicator icon per gacha series id under a grid, marks the icon matching a chosen id
 * as active and can destroy all icons again. CreateIcons must run first, because it allocates the
 * list that SetTargetGacha and ClearIcons walk.
 */
using UnityEngine;
using TalsaRa;
using System.Collections.Generic;

namespace Home.Gacha
{
    public class CarouselBox : MonoBehaviourExtend
    {
        [SerializeField] private UIGrid _grid;
        [SerializeField] private CarouselIcon _iconPrefab;
        private List<CarouselIcon> _iconList;
		
		public void CreateIcons(List<string> gachaIdList)
		{
            _iconList = new List<CarouselIcon>();
            foreach(var id in gachaIdList)
            {
                var icon = Instantiate(_iconPrefab);
                icon.MoveParentWithLocalTransform(gameObject);
                icon.SetLayer(gameObject.layer);

                icon.GachaSeriesId = id;

                _iconList.Add(icon);
            }
            // Runs once, after every icon is parented, so the grid lays out the whole set
            // together.
            _grid.Reposition();
		}

        public void SetTargetGacha(string gachaSeriresId)
        {
            foreach(var icon in _iconList)
            {
                // Only icons whose id equals the target get the active look, so an unknown id dims
                // every icon.
                icon.SetActive(icon.GachaSeriesId == gachaSeriresId);
            }
        }

        public void ClearIcons()
        {
            if(_iconList.Count > 0)
            {
                foreach(var icon in _iconList)
                {
                    Destroy(icon.gameObject);
                }
            }
            // Emptying the list keeps a later SetTargetGacha from touching destroyed icons.
            _iconList.Clear();
        }
    }
}
