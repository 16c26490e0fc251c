/*
 * Fills a scroll list with one SerialCodeCampaignItem per campaign and slides it in. SetData keeps
 * the display and starts ViewUpdate, which clears the old rows, builds new ones, lays out the grid
 * and plays the slide-in. A row tap goes back through OnSelect to the display's OpenInputCode.
 */
namespace Home.SerialCode
{
    using DG.Tweening;
    using Dalnomex;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Network;

    public class SerialCodeCampaignListContainer : MonoBehaviour
    {
        [SerializeField] private SerialCodeCampaignItem _prefab;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIGrid _grid;

        private SerialCodeDisplay _display;
        private List<SerialCodeCampaignItem> _list;


        /// <summary>
        /// Removes every existing row. Each row is detached before Destroy because Unity destroys
        /// objects only at frame end, while the grid is repositioned in the same frame.
        /// </summary>
        private void Destroy()
        {
            if ( _list != null && _list.Count > 0 )
            {
                _list.ForEach(x =>
                {
                    x.transform.parent = null;
                    Destroy( x.gameObject );
                });
            }

            _list = null;
        }

        public void SetData( SerialCodeDisplay display, SerialListInfo info )
        {
            _display = display;
            StartCoroutine( this.ViewUpdate( info ) );
        }

        private IEnumerator ViewUpdate( SerialListInfo info )
        {
            Destroy();
            _list = new List<SerialCodeCampaignItem>();

            foreach ( var campaign in info.CampaignList )
            {
                var obj = Instantiate( _prefab );
                obj.SetData( campaign, OnSelect );
                _list.Add( obj );
                obj.transform.parent = _grid.transform;
            }

            // Layout runs only after every row is parented, then the scroll view is updated to fit
            // the new content.
            _grid.Reposition();
            _scrollView.UpdatePosition();

            yield return DalnomexCommonAnimation.CommonTransition.SlideIn(
                _scrollView.GetComponent<UIPanel>(), false
            ).Play().WaitForCompletion();
        }

        private void OnSelect(SerialCampaignInfo info)
        {
            _display.OpenInputCode(info);
        }
    }
}
