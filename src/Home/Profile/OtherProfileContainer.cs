/*
 * Mirrors the own-profile container for another user's profile. Profile data and visibility go to
 * the header and window together, the card-detail callback goes to the window only, and Reset
 * makes both visible again.
 */
using System;
using UnityEngine;
using Network;

namespace Home.Profile
{
    public class OtherProfileContainer : ContentsBase
    {
        [SerializeField] private OtherProfileHeader _profilePatnerHeader = null;

        [SerializeField] private OtherProfileWindow _profilePatnerWindow = null;

        #region Public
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

        public void RegisterOnChageToCardDetail(Action<UserCardInfo> toCardDetailAction)
        {
            _profilePatnerWindow.RegisterOnChageToCardDetail(toCardDetailAction);
        }

        /// <summary>
        /// Reset only shows the header and window again. It does not clear their contents.
        /// </summary>
        public void Reset()
        {
            ShowWindow();

        }
        #endregion
    }
}
