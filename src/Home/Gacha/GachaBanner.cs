/*
 * A fixed-width, clickable gacha banner cell. SetBannerParam stores the ids, decides whether the
 * banner is clickable and starts loading its image. SetHorizonalAnchor places the cell at a
 * horizontal offset, and a click passes the banner itself to ClickAction. The loaded texture is
 * kept so DestroyContent can free it along with the banner.
 */
using UnityEngine;
using TalsaRa;
using System;
using GameEnum;
using Network;

namespace Home.Gacha
{
    public class GachaBanner : DalnomexButtonBase
    {
        /// <summary>
        /// Sets the distance between the left and right anchors and, through ContentWidth, the
        /// spacing step in the banner list.
        /// </summary>
        private const int BANNER_CELL_WIDTH = 568;

        [SerializeField] private UIWidget _cWidget;
        [SerializeField] private UITexture _bnrImage;

        private Texture2D _texture2D;
        public int ContentWidth
        {
            get
            {
                return BANNER_CELL_WIDTH;
            }
        }
        public string GachaSeriesId { get; private set; }
        public string GachaInfoId { get; private set; }
        public Action<GachaBanner> ClickAction { set; get; }

        public static GachaBanner Create(GameObject parent, GachaBanner prefab)
        {
			var obj = Instantiate(prefab);
			obj.MoveParentWithLocalTransform(parent);
			obj.SetLayer(parent.layer);
            return obj;
        }
        public void SetBannerParam(string gachaSeriesId, UserGachaBannerInfo bnrInfo)
        {
            GachaSeriesId = gachaSeriesId;
            // Only NOTICE banners get a notice id and a click handler; every other category is
            // disabled, but all of them still load their image.
            if(bnrInfo.category == GachaBannerCategory.NOTICE)
            {
                GachaInfoId = bnrInfo.noticeId;
                onClick = _BannerClickAction;
                Enabled();    
            }
            else
            {
               Disable();
            }
            StartCoroutine(DalnomexBannerUtility.LoadImage(bnrInfo.imagePath, _UpdateBannerTexture));
        }
        public void SetHorizonalAnchor(Transform trans, int pos)
        {
            float leftValue = (float)pos;
            _cWidget.leftAnchor.Set(trans, 0f, leftValue);
            // Both anchors measure from the same transform, so the widget spans pos to pos+568;
            // for example, pos 580 gives 580 to 1148.
            _cWidget.rightAnchor.Set(trans, 0f, leftValue + BANNER_CELL_WIDTH);
        }

        private void _BannerClickAction()
        {
            if(ClickAction != null)
            {
                ClickAction(this);
            }
        }

        private void _UpdateBannerTexture(Texture2D texture, bool success)
        {
            // Kept so that DestroyContent can destroy the texture when the banner goes away.
            _texture2D = texture;
            _bnrImage.mainTexture = texture;
        }

        protected override void DestroyContent()
        {
            base.DestroyContent();
            if(_texture2D != null)
            {
                DestroyImmediate(_texture2D);
            }
        }
    }
}
