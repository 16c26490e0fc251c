/*
 * Asks the platform to check the user token stored on the device, and reports the reply through
 * OnSuccess or OnError. The constructor stores the next-step error handler and then calls Execute,
 * so the check runs as soon as the object is created.
 */
using System;
using CAB;
using CAB.DTO;
using UnityEngine;
using TalsaRa;

namespace Network
{
    /// <summary>
    /// 利用者情報チェック用コネクション
    /// </summary>
    public class CabCheckUserTokenConnection : PlatformConnection
    {
        public CabCheckUserTokenConnection(Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler) : base(onfinished)
        {
            // Set before Execute below, because the request starts inside this constructor.
            _NextStepOnErrorHandler = handler;
            Execute();
        }

        /// <summary>
        /// Any error is passed to OnError unchanged and is not logged here.
        /// </summary>
        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            // 端末に保存されているUserTokenを指定して利用者情報の再取得を行う。
            // エラー時はコールされるコネクションのFinishedイベントにfalseを返す。
            SybeVik.CheckUserToken(
                () =>
                {
                    OnSuccess();

                    Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.CheckUserToken success."));

                },
                (error) =>
                {
                    OnError(error);
                }
            );
        }
    }
}
