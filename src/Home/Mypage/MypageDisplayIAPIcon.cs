/*
 * Shows the shop icon, whose texture and countdown label come from static state on ShopBuyQuartz.
 * Init picks the texture and writes the label once. After that, LateUpdate recomputes the
 * remaining time from minIAP.end_time every frame, stores it back in ShopBuyQuartz._minTime and
 * refreshes the label. A tap creates a ShopBuyQuartz popup on a new child object, and that object
 * is destroyed when the window closes.
 */
using System;
using TalsaRa;
using DG.Tweening;
using UnityEngine;

namespace Home.Mypage
{
    /// <summary>
    /// メニューアイコンクラス
    /// </summary>
    public class MypageDisplayIAPIcon : DalnomexButtonBase
    {
        [SerializeField] private UITexture _iconSprite = null;
        [SerializeField] private MypageDisplay _disp;

        [SerializeField] private UILabel _iapTimeLabel;

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnAwake()
        {
        }

        /// <summary>
        /// クリック時の処理
        /// </summary>
        protected override void OnClickPreTask()
        {
            // The popup gets its own GameObject named after its type, parented under this icon.
            var popupObj = new GameObject(typeof(ShopBuyQuartz).Name);
            AddChildWithLocalTransform(popupObj);
            var popup = popupObj.AddComponent<ShopBuyQuartz>();
            popup.OpenWindow(GameObject.Find("Header").gameObject);
            popup.OnCloseWindow = result =>
            {
                // The popup may already have been destroyed by the time the close callback runs,
                // so it is checked first.
                if (popup != null)
                {
                    Destroy(popup.gameObject);
                }
            };
        }

        public void LateUpdate()
        {
            if (ShopBuyQuartz.minIAP == null)
            {
                return;
            }
            // This overwrites the shared static _minTime, so any other reader of
            // ShopBuyQuartz._minTime sees this frame's value.
            ShopBuyQuartz._minTime = TimeChange(DateTime.UtcNow);
            SetLimitTime();
        }

        #region public メソッド

        /// <summary>
        /// イネーブル化
        /// </summary>
        public override void Enabled()
        {
            base.Enabled(); _iconSprite.color = Color.white;
        }

        /// <summary>
        /// ディスイネーブル化
        /// </summary>
        public override void Disable()
        {
            base.Disable(); _iconSprite.color = Color.gray;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            if (ShopBuyQuartz.minIAP == null)
            {
                // With no minIAP there is no current offer, so the default "tw_store_01" texture
                // is used.
                _iconSprite.mainTexture = Resources.Load<Texture>("PackageInfo/" + "tw_store_01"); //初期は出るべき看板がないので紙
            }
            else
            {
                // The name is built by appending _textureId to "tw_store_0", so a _textureId of 3
                // loads "PackageInfo/tw_store_03".
                _iconSprite.mainTexture = Resources.Load<Texture>("PackageInfo/" + "tw_store_0" + ShopBuyQuartz._textureId);
            }
            SetLimitTime();
        }
        public void SetLimitTime()
        {
            if (ShopBuyQuartz.minIAP != null)
            {
                // A span of 1 day, 2 hours and 5 minutes becomes "1天2時5分", which is then inserted
                // into the localized template.
                _iapTimeLabel.text = string.Format(Localize.Get("ui.header_popup.exp"), ShopBuyQuartz._minTime.Days + "天" + ShopBuyQuartz._minTime.Hours + "時" + ShopBuyQuartz._minTime.Minutes + "分");
            }
        }
        /// <summary>
        /// end_time is read as milliseconds since the Unix epoch. Integer division by 1000 drops
        /// the sub-second part, so "1700000000500" becomes 1700000000 seconds. ulong.Parse throws
        /// if the string is not a plain non-negative number. Once the end time has passed, the
        /// returned span is negative.
        /// </summary>
        private TimeSpan TimeChange(DateTime _nowTime)
        {
            DateTime tallyDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            tallyDate = tallyDate.AddSeconds(ulong.Parse(ShopBuyQuartz.minIAP.end_time) / 1000);

            return tallyDate.Subtract(_nowTime);
        }
        #endregion
    }
}
