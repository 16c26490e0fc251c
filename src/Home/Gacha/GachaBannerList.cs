/*
 * Lays out one banner per normal gacha series side by side in a strip and records, for each
 * series, the strip offset that brings its banner to the origin. It also builds the matching
 * carousel icons. SetTargetGacha tweens the strip to that offset and updates the icons, and
 * ClearBannerList destroys both. SetGachaBanner must run first, because it creates the collections
 * the other methods use.
 */
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using System;
using System.Collections.Generic;
using GameEnum;
using Network;
namespace Home.Gacha
{
    public class GachaBannerList : MonoBehaviourExtend
    {
        [SerializeField] private GameObject _bannerBox;
        [SerializeField] private CarouselBox _iconBox;
        [SerializeField] private GachaBanner _bnrPrefab;

        private const int CONTENT_MARGIN = 12;
        private Dictionary<string, float> _bannerPos;
        private List<GachaBanner> _bannerList;
        public void SetGachaBanner(GachaDataHelper helper, Action<GachaBanner> onClick = null)
        {
            // Left edge of the next banner. It grows by banner width plus CONTENT_MARGIN, so
            // 568-wide banners sit at 0, 580 and 1160.
            int margin = 0;
            _bannerPos = new Dictionary<string, float>();
            _bannerList = new List<GachaBanner>();
            var bannerList = helper.GetNormalBannerList();
            foreach(var bannerId in bannerList)
            {
                var bannerInfo = helper.GetBannerInfo(bannerId);
                var bnr = Instantiate(_bnrPrefab);
                bnr.SetBannerParam(bannerId, bannerInfo);
                if(onClick != null)
                {
                    bnr.ClickAction = onClick;
                }
                bnr.MoveParentWithLocalTransform(_bannerBox);
                bnr.SetLayer(_bannerBox.layer);
                bnr.SetHorizonalAnchor(_bannerBox.transform, margin);
                // Stored negated, so shifting the strip by this value brings the banner to the box
                // origin. A duplicate series id makes Add throw.
                _bannerPos.Add(bannerId, (float)margin * -1f);
                _bannerList.Add(bnr);
                margin += bnr.ContentWidth;
                margin += CONTENT_MARGIN;
            }
            _iconBox.CreateIcons(bannerList);
        }

        public void SetTargetGacha(string gachaSeriresId)
        {
            float x;
            // An unknown id leaves the strip where it is but still updates the icons below.
            if(_bannerPos.TryGetValue(gachaSeriresId, out x))
            {
                _bannerBox.transform.DOLocalMoveX(x, DalnomexCommonAnimation.SHORT_DURATION)
                    .SetEase(DalnomexCommonAnimation.MOVE_EASE);
            }
            _iconBox.SetTargetGacha(gachaSeriresId);
        }

        public void ClearBannerList()
        {
            if(_bannerList.Count > 0)
            {
                foreach(var banner in _bannerList)
                {
                    Destroy(banner.gameObject);
                }
            }
            _bannerList.Clear();
            // Icons are cleared together with the banners so that the two lists stay paired.
            _iconBox.ClearIcons();
        }
    }
}
