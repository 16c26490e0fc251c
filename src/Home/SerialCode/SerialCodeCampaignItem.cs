/*
 * Shows one serial-code campaign row: its name, a button that passes the campaign to a callback,
 * and an end-date balloon shown only for campaigns that have a term.
 */
namespace Home.SerialCode
{
    using TalsaRa;
    using TalsaRa.InvokeExtension;
    using System;
    using UnityEngine;

    public class SerialCodeCampaignItem : MonoBehaviourExtend
    {
        // Serializeフィールド
        [SerializeField] private UILabel _campaignTitle;
        [SerializeField] private DalnomexButtonBase _button;
        [SerializeField] private GameObject _termBalloon;
        [SerializeField] private UILabel _termLimit;

        /// <summary>
        /// The balloon starts hidden until SetTerm decides whether to show it.
        /// </summary>
        private void Awake()
        {
            _termBalloon.gameObject.SetActive(false);
        }
        public void SetData( Network.SerialCampaignInfo info, Action<Network.SerialCampaignInfo> action )
        {
            _campaignTitle.text = info.name;
            _button.onClick = () =>
            {
                action.InvokeSafe<Network.SerialCampaignInfo>( info );
            };

            SetTerm( info );
        }

        /// <summary>
        /// Hides the balloon first, so a reused row whose campaign has no term does not keep an old
        /// date; the end Unix time is converted with ConvertUnixToJST and formatted by a localized
        /// pattern.
        /// </summary>
        public void SetTerm( Network.SerialCampaignInfo info )
        {
            _termBalloon.SetActive( false );

            if ( info.HasTerm )
            {
                _termBalloon.SetActive( true );
                _termLimit.text = TimeUtility.ChangeDateTimeToString(
                    Localization.Get("serial.tarm_limit"),
                    TimeUtility.ConvertUnixToJST( info.end )
                );
            }
        }
    }
}
