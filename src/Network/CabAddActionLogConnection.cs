/*
 * Sends one action log through the platform SDK, starting the request as soon as the object is
 * built. When certify is true, the connection's outcome follows the SDK callbacks. When it is
 * false, both callbacks do nothing.
 */
using System;
using CAB;
using CAB.DTO;

/// <summary>
/// アクションログ送信コネクション.
/// </summary>
namespace Network
{
    public class CabAddActionLogConnection : PlatformConnection
    {
        private ActionLog _actionLog;
        private bool _certifySend;

        public CabAddActionLogConnection(Action<bool> Onfinished, ActionLog actionLog, bool certify) : base(Onfinished)
        {
            _actionLog = actionLog;
            _certifySend = certify;
            Execute();
        }

        protected override void _ExecutePlatformConnect(Action OnSuccess, Action<Error> OnError)
        {
            SybeVik.AddActionLog(_actionLog, () =>
            {
                if (_certifySend)
                {
                    OnSuccess();
                }
            }, error =>
            {
                if (_certifySend)
                {
                    OnError(error);
                }
            });

            // Without certification the connection reports success at once, whatever the send
            // later returns.
            if (_certifySend == false)
            {
                OnSuccess();
            }
        }
    }
}
