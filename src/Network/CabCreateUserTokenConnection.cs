/*
 * Gets a user token from the platform and reports the result through OnSuccess or OnError. The
 * constructor stores the next-step error handler and calls Execute with the given interrupt flag,
 * so the request starts when the object is created. The error path also logs the error's domain,
 * code and message.
 */
using System;
using CAB;
using CAB.DTO;
using UnityEngine;
using TalsaRa;

namespace Network
{
    /// <summary>
    /// 利用者トークン取得用コネクション
    /// </summary>
    public class CabCreateUserTokenConnection : PlatformConnection
    {
        public CabCreateUserTokenConnection(Action<bool> onfinished, PlatformConnection.NextStepOnErrorHandler handler, bool interrupt = false) : base(onfinished)
        {
            _NextStepOnErrorHandler = handler;
            // The first argument is always false here, and interrupt is false when the caller
            // leaves it out.
            Execute(false, interrupt);
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            // 認証ヘッダに送信する ユーザートーク<String> を、SybeVik.CreateUserToken経由で取得し、
            // 内部変数に保存されているユーザートークンを返却します。
            // 本メソッドを呼ぶことで、以降の全てのcabAPIで認証ヘッダ情報が付加されます。

            SybeVik.CreateUserToken(string.Empty, userToken =>
            {
                OnSuccess();

                Debug.Log(TextUtility.GetUnityColorString(Color.green, "SybeVik.CreateUserToken success."));
            }, error =>
            {
                OnError(error);

                var errorMessage = string.Format("SybeVik.CreateUserToken fail. domain:{0}, code:{1}, message:{2}",
                    error.domain,
                    error.code,
                    error.message
                );
                Debug.LogError(TextUtility.GetUnityColorString(Color.green, errorMessage));
            });
        }
    }
}
