/*
 * Runs the serial-code home screen. When enabled, it requests the campaign list, then shows either
 * the campaign list container or the no-campaign widget. Picking a campaign opens
 * SerialCodeInputWindow, whose OnDisplayUpdate callback reruns the same request-and-show cycle.
 * _info holds the last parsed list and is shared by these steps.
 */
namespace Home.SerialCode
{
    using System.Collections;
    using UnityEngine;
    using Network;
    using Dalnomex;
    using Dalnomex.Api;

    public class SerialCodeDisplay : HomeDisplayBase
    {
        [SerializeField] private SerialCodeCampaignListContainer _container;
        [SerializeField] private UIWidget _noCampaign;
        private SerialListInfo _info;

        /// <summary>
        /// 初期設定
        /// </summary>
        public override void OnStart()
        {
            // Registers under the SERIAL_CODE display state and starts hidden.
            this.RegisterScene(HomeSceneManager.DisplayState.SERIAL_CODE);
            SetActive(false);
        }

        /// <summary>
        /// 初回有効化処理
        /// </summary>
        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            yield return __UpdateUI();
        }

        /// <summary>
        /// 初回有効化後の後処理
        /// </summary>
        protected override void OnHomeEnableComplete()
        {
        }

        /// <summary>
        /// 無効化処理
        /// </summary>
        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            yield break;
        }

        /// <summary>
        /// Waits for the list request to finish before reading _info, which the response callback
        /// has just set.
        /// </summary>
        private IEnumerator __UpdateUI()
        {
            yield return this.CampaignListRequest();

            var hasCampaign = _info.HasCampaign;
            _container.gameObject.SetActive( hasCampaign == true );
            _noCampaign.gameObject.SetActive( hasCampaign == false );

            if ( hasCampaign )
            {
                _container.SetData(this, _info);
            }
        }

        public void OpenInputCode( SerialCampaignInfo campaignInfo )
        {
            var window = SerialCodeInputWindow.ShowWindow( gameObject, campaignInfo );
            // Each opened window gets this callback, so closing it with an update refreshes the
            // list.
            window.OnDisplayUpdate = _DisplayUpdate;
        }

        private void _DisplayUpdate()
        {
            StartCoroutine( this.__UpdateUI() );
        }

        // キャンペーン一覧取得リクエスト
        private IEnumerator CampaignListRequest()
        {
            SerialListConnection connection = new SerialListConnection((dto) =>
                this._ValidationAndUpdateInfo(dto)
            );

            yield return connection;
        }

        /// <summary>
        /// Response callback: a null response returns false and leaves _info as it was; otherwise
        /// _info is rebuilt from the response.
        /// </summary>
        private bool _ValidationAndUpdateInfo(SerialListResponseDto dto)
        {
            if (dto == null)
            {
                return false;
            }

            _info = new SerialListInfo( dto );

            return true;
        }
    }
}
