/*
 * Passes profile data, visibility and the card-detail callback through to a header and a window.
 * Both parts are shown or hidden together, and the callback is forwarded only to the window.
 */
using System;
using UnityEngine;
using Network;

namespace Home.Profile
{
    public class MyProfileContainer : ContentsBase
    {
        [SerializeField] private MyProfileHeader _profilePatnerHeader = null;
        [SerializeField] private MyProfileWindow _profilePatnerWindow = null;

        public void Initialize(ProfileInfo info)
        {
            _profilePatnerHeader.UpdateUI(info);
            _profilePatnerWindow.UpdateUI(info);
        }

        public void ShowWindow()
        {
            _profilePatnerHeader.gameObject.SetActive(true);
            _profilePatnerWindow.gameObject.SetActive(true);
        }

        public void HideWindow()
        {
            _profilePatnerHeader.gameObject.SetActive(false);
            _profilePatnerWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the window gets the callback, since the window holds the deck thumbnails.
        /// </summary>
        public void RegisterOnChageToCardDetail(Action<UserCardInfo> toCardDetailAction)
        {
            _profilePatnerWindow.RegisterOnChageToCardDetail(toCardDetailAction);
        }
    }
}
