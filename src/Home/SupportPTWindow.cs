/*
 * Fetches the player's support point status and, when there is something to report, shows it in a
 * common window. CheckShowOrSkipWindow starts a coroutine that waits for the fetch, then either
 * calls onNotCreate or builds a small window holding a SupportPTContent with a single OK button.
 * That button calls onClose and then Close, which also clears the stored info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home {
    public class SupportPTWindow : TalsaRa.MonoBehaviourExtend {
        /// <summary>
        /// Showing needs fetched info with a count above 0 and a gain above 0; a gain of 0 skips
        /// the window even when the total has overflowed.
        /// </summary>
        private bool CanShowSupportPTWindow { get { return _info != null && _info.count > 0 && _info.gainPoint > 0; } }

        private DalnomexCommonWindowBase _window;

        private Network.SupportPTInfo _info;

        public void CheckShowOrSkipWindow(GameObject parent, Action onClose, Action onNotCreate = null) {
            StartCoroutine( _Initialize( parent, onClose, onNotCreate ) );
        }

        private System.Collections.IEnumerator _Initialize(GameObject parent, Action onClose, Action onNotCreate = null) {
            yield return StartCoroutine( _FetchSupportPT() );   // サポートPT取得

            if( !CanShowSupportPTWindow ) {
                if( _info != null ) {
                    Debug.Log( "gainPoint : " + _info.gainPoint + ", currentPoint : " + _info.currentPoint + ", isOverflow : " + _info.isOverflow + ", count : " + _info.count );
                }
                onNotCreate.InvokeSafe();
                yield break;
            }

            // A null parent falls back to the UI root.
            GameObject parentGO = ( parent ?? TalsaRa.ScreenManager.GetUIRootObject() );
            _window = DalnomexCommonWindowBase.CreateCommonWindow( parentGO );

            SupportPTContent content = SupportPTContent.Create( _window.baseSprite.gameObject, _info );

            _window.isShowCloseButton = false;

            _window.SetWindowSize<DalnomexCommonWindowBase>( DalnomexCommonWindowBase.WindowSize.SIZE_S )
                   .SetTitle<DalnomexCommonWindowBase>( Localize.Get( "support_pt.title" ) )
                   .SetContentsAnchor<DalnomexCommonWindowBase>( content.gameObject )
                   .AddButton<DalnomexCommonWindowBase>( DalnomexCommonWindowBase.ButtonType.SINGLE_OK,
                   () => {
                       onClose.InvokeSafe();
                       Close();
                   } );

            Open();
        }

        private System.Collections.IEnumerator _FetchSupportPT() {
            Dalnomex.Api.SupporterCheckResponseDto _supportPTDto = null;
            Network.SupporterCheckConnection connection = new Network.SupporterCheckConnection( dto => {
                // A null response makes the callback return false; otherwise the dto is kept for
                // use once the connection finishes.
                if( dto == null ) {
                    return false;
                }
                _supportPTDto = dto;
                return true;
            } );

            yield return connection;

            // _info is replaced only on success, so a failed request leaves the earlier value,
            // null on first use.
            if( connection.IsSuccess ) {
                UpdateSupportPTInfo( _supportPTDto );
            }
        }

        private void UpdateSupportPTInfo(Dalnomex.Api.SupporterCheckResponseDto dto) {
            _info = new Network.SupportPTInfo( dto );
        }

        public void Open() {
            if( _window != null ){
                _window.Open();
            }
        }

        public void Close() {
            if( _window != null ){
                _window.Close();
            }
            _info = null;
        }
    }
}
