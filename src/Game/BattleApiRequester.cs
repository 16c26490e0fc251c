/*
 * Sends a battle's server requests as coroutines started on this component: the revive (continue)
 * request, the arena or quest end request, and option action logs. Each revive or end path first
 * runs _CheckBattleInterrupted, which asks the server whether the battle is still valid and shows
 * a removal dialog if it is not. Only after that does it build a connection and yield it. The
 * cache-key callbacks reuse a key already saved in the execute data, or else save the newly
 * offered key before sending. Results go back through onComplete and, on success, are stored in
 * DalnomexDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using TalsaRa.Proteus;
using Network;
using Dalnomex.Api;
using CAB.DTO;
using JsonFx.Json;

namespace Game
{
    /// <summary>
    /// バトル画面のAPIリクエストを行うクラス。
    /// 1APIあたりコルーチンは1つのため、対戦や倒れたキャラを見る事ができるログなどバトル中に行う処理はこのコンポーネント上のコルーチン内で行う。
    /// </summary>
    public class BattleApiRequester : MonoBehaviour
    {
        /// <summary>
        /// バトルの終了リクエストを送信したかどうか
        /// </summary>
        public bool IsBattleEndRequested
        {
            // Only DoBattleEnd sets this, always to true, and nothing in this class clears it, so
            // it stays true for the component's lifetime.
            get;
            private set;
        }

        /// <summary>
        /// バトルの終了リクエストプロパティのアクセサ。キャッシュを使ってのリクエストかどうか
        /// </summary>
        public bool IsBattleEndRequestFromCached
        {
            // DoBattleEnd clears this on each call, and only _BattleEndCacheKeyHandler sets it, so
            // it becomes true only once an end connection has called that handler.
            get;
            private set;
        }

        /// <summary>
        /// ドラゴン再生成のリクエストを行う
        /// </summary>
        /// <returns>コルーチンを返す</returns>
        /// <param name="battleInfo">バトル情報</param>
        /// <param name="onComplete">成功失敗に関わらず完了時に呼ばれるコールバック</param>
        public YieldInstruction DoRevive( BattleInfo battleInfo, Action< bool > onComplete = null )
        {
            // An inactive component cannot start a coroutine, so the failure is reported at once
            // and null is returned.
            if( !isActiveAndEnabled )
            {
                // onComplete may be null, which is its default, and this class only ever calls it
                // through InvokeSafe.
                InvocationHelper.InvokeSafe( onComplete, false );
                return null;
            }
            // The returned Coroutine lets a caller yield until the token check, any removal dialog
            // and the revive request have all finished.
            return StartCoroutine( _DoRevive( battleInfo, onComplete ) );
        }

        /// <summary>
        /// Reports connection.IsSuccess on both branches, so the value passed to onComplete is
        /// exactly whether the ShopReviveConnection for BattleDefine.ContinuePrice succeeded.
        /// </summary>
        IEnumerator _DoRevive( BattleInfo battleInfo, Action< bool > onComplete )
        {
            LoggerManager.logger.Log( "DoRevive" );

            bool isValidToken = false;
            // The check runs as a nested coroutine, so this one resumes only after it ends. The
            // lambda copies the result into a local because an iterator method cannot take out
            // parameters.
            yield return _CheckBattleInterrupted( battleInfo.fixedInfo, (isValid) => { isValidToken = isValid; } );

            // When the token is invalid, onComplete is never called here. The end paths do call it
            // with false.
            if( !isValidToken )
                yield break;

            var connection = new ShopReviveConnection(
                BattleDefine.ContinuePrice,
                battleInfo.fixedInfo.token,
                ( response ) =>
                {
                    // A revive response counts as valid only when both it and its consumptions
                    // list are present.
                    return response != null && response.consumptions != null;
                },
                ( key ) =>
                {
                    // Without cache info there is nowhere to read or save a key, so null is
                    // returned and nothing is stored.
                    if( battleInfo.executeInfo.apiCacheInfo == null )
                    {
                        UnityEngine.Debug.LogError( "battleInfo.executeInfo.apiCacheInfo == null" );
                        return null;
                    }

                    // 既にキャッシュ済みの場合はコンティニュー内で発行されたキャッシュキーを使用する
                    if( string.IsNullOrEmpty( battleInfo.executeInfo.apiCacheInfo.reviveCacheKey ) == false )
                    {
                        // A saved key takes priority over the offered one. For example, a saved
                        // string S returns a key rebuilt from S, and the newly offered key is
                        // ignored.
                        var k = new XCacheKey();
                        return k.UpdateKey( battleInfo.executeInfo.apiCacheInfo.reviveCacheKey );
                    }

                    // A null offered key falls through and returns null without touching the saved
                    // data.
                    if( key != null )
                    {
                        // The new key is saved to execute data before the request goes out, so a
                        // restart can resend with the same key.
                        battleInfo.executeInfo.apiCacheInfo.UpdateReviveCacheKey( key.KeyString );
                        if( !battleInfo.SaveExecuteData() )
                        {
                            LoggerManager.logger.LogError( "Game", "コンテ前セーブに失敗した。とてもまずい。" );
                        }
                    }

                    return key;
                });
                
            // Yielding the connection waits for the request to complete, so IsSuccess is read only
            // after the answer is in.
            yield return connection;

            if( !connection.IsSuccess ) 
            {
                LoggerManager.logger.Log( "failed! DoRevive" );
                InvocationHelper.InvokeSafe( onComplete, connection.IsSuccess );
                yield break;
            }

            LoggerManager.logger.Log( "success! DoRevive" );
            InvocationHelper.InvokeSafe( onComplete, connection.IsSuccess );
        }

        /// <summary>
        /// バトルの終了等を行うAPIリクエスト
        /// </summary>
        /// <returns>コルーチンを返す</returns>
        /// <param name="battleInfo">バトル情報</param>
        /// <param name="onComplete">成功失敗に関わらず完了時に呼ばれるコールバック</param>
        public YieldInstruction DoBattleEnd( BattleInfo battleInfo, Action< bool > onComplete = null )
        {
            if( IsBattleEndRequested )
            {
                UnityEngine.Debug.LogError( "Already Battle Ended" );
            }
            // The flag is set even when the request was already sent, which only logs an error. A
            // second call still sends again.
            IsBattleEndRequested = true;
            // Cleared before any request is built, so only this attempt's key handler can set it
            // again.
            IsBattleEndRequestFromCached = false;
            
            // This check runs after the flags are set, so even an immediate failure leaves
            // IsBattleEndRequested true.
            if (battleInfo == null || battleInfo.fixedInfo == null || battleInfo.executeInfo == null)
            {
                InvocationHelper.InvokeSafe( onComplete, false );
                return null;
            }

            // Arena battles take the arena end path. Every other battle type takes the quest end
            // path.
            if( battleInfo.fixedInfo.situation.battleType == GameEnum.BattleType.ARENA )
            {
                return StartCoroutine( _DoArenaEnd( battleInfo, onComplete ) );
            }
            else
            {
                return StartCoroutine( _DoQuestEnd( battleInfo, onComplete ) );
            }
        }
            
        #region private internal methods

        IEnumerator _DoArenaEnd( BattleInfo battleInfo, Action< bool > onComplete )
        {
            LoggerManager.logger.Log( "DoArenaEnd" );

            bool isValidToken = false;
            yield return _CheckBattleInterrupted( battleInfo.fixedInfo, (isValid) => { isValidToken = isValid; } );

            if( !isValidToken )
            {
                InvocationHelper.InvokeSafe( onComplete, false );
                yield break;
            }
               
            GameEnum.BattleEndType endStatus;
            // The order matters. No living enemies means a win, even if all allies are also down.
            // No next turn is a draw. Anything else is reported as a loss.
            if( battleInfo.executeInfo.HasAliveEnemy() == false )
            {
                endStatus = GameEnum.BattleEndType.WIN;
            }
            else if( battleInfo.executeInfo.HasAliveAlly() == false )
            {
                // This branch is reached only while an enemy is alive, so with every ally down and
                // one enemy standing the result is LOSE.
                endStatus = GameEnum.BattleEndType.LOSE;
            }
            else if( BattleUtility.HasNextTurn(battleInfo.executeInfo, battleInfo.fixedInfo) == false )
            {
                endStatus = GameEnum.BattleEndType.DRAW;
            }
            else
            {
                endStatus = GameEnum.BattleEndType.LOSE;
            }

            // endStatus is sent as its enum name text, for example "WIN", together with the token
            // and stage id. The response check accepts any non-null response.
            var connection = new ArenaEndConnection(
                endStatus.ToString(),
                battleInfo.fixedInfo.token, 
                battleInfo.fixedInfo.stageId, 
                ( response ) => { return (response != null ) ? (response != null) : false; },
                ( key ) =>
                {
                    // Arena and quest ends share this handler and therefore the same saved
                    // battleEndCacheKey slot.
                    return _BattleEndCacheKeyHandler( battleInfo, key );
                });

            yield return connection;

            if( !connection.IsSuccess ) 
            {
                LoggerManager.logger.Log( "filed! DoArenaEnd" );
                // On failure the stored arena result is cleared, so no earlier result stays
                // behind.
                DalnomexDataManager.Instance.UpdateArenaEnd( null );
                InvocationHelper.InvokeSafe( onComplete, connection.IsSuccess );
                yield break;
            }

            LoggerManager.logger.Log( "success! DoArenaEnd" );
            // The stored ArenaEndInfo takes the endStatus computed above, alongside the response,
            // pre and mission DTOs and fixed battle data such as background, characters and login
            // times.
            DalnomexDataManager.Instance.UpdateArenaEnd( 
                new ArenaEndInfo( connection.responseDto, endStatus, connection.preDto, connection.missionCheck, battleInfo.fixedInfo.background, battleInfo.fixedInfo.characters, battleInfo.fixedInfo.loginTime, battleInfo.fixedInfo.nextLoginTime ));

            InvocationHelper.InvokeSafe( onComplete, connection.IsSuccess );
        }

        /// <summary>
        /// Sends the waves reached, the allies' HPs and the play statistics in a
        /// QuestEndConnection, then stores a QuestEndInfo on success.
        /// </summary>
        IEnumerator _DoQuestEnd( BattleInfo battleInfo, Action< bool > onComplete )
        {
            LoggerManager.logger.Log( "DoQuestEnd" );

            bool isValidToken = false;
            yield return _CheckBattleInterrupted( battleInfo.fixedInfo, (isValid) => { isValidToken = isValid; } );

            if( !isValidToken )
            {
                InvocationHelper.InvokeSafe( onComplete, false );
                yield break;
            } 

            List< QuestEndWavesDto > waves = new List< QuestEndWavesDto >();

            // Each wave reached so far (up to the current one) sends its enemy ids in order.
            var executeInfo = battleInfo.executeInfo;
            var battleFixedInfo = battleInfo.fixedInfo;
            // Both bounds apply. With waveCount 1 and 3 fixed waves, waves 0 and 1 are sent. With
            // waveCount 5 and 3 fixed waves, only waves 0 to 2 are sent, because i also stops at
            // waves.Count.
            for( int i = 0; i <= executeInfo.waveInfo.waveCount && i < battleFixedInfo.waves.Count; i++ )
            {
                var wave = new QuestEndWavesDto();
                wave.enemies = new List< string >();
                foreach( var ene in battleFixedInfo.waves[ i ].enemies )
                {
                    wave.enemies.Add( ene.enemyId );
                }
                waves.Add( wave );
            }

            // AddRange copies the allies into a new list, so the sort below leaves the sequence
            // GetAllyCharacter returned in its order.
            List<BattleCharacterInfo> temp = new List<BattleCharacterInfo>();
            temp.AddRange( executeInfo.GetAllyCharacter() );
            // HPs are sent in ascending character index order, so the server can match them by
            // position.
            temp.Sort(  (c0, c1) => { return c0.index - c1.index; } );

            List< int > currentHps = new List<int>();
            // For example, allies with index 2, 0, 1 and HP 50, 80, 30 give currentHps [80, 30,
            // 50].
            temp.ForEach( (c) => { currentHps.Add( c.currentHp ); } );

            var playingInfo = executeInfo.userPlayingInfo;
            // The response check requires a response with a non-null status and ignores the
            // mission DTO. The key handler is the one shared with the arena path.
            var connection = new QuestEndConnection(
                battleFixedInfo.stageId, battleFixedInfo.token, waves,
                playingInfo.damageMax, playingInfo.damageAverage, executeInfo.turnCount,
                playingInfo.bossDamageMax, playingInfo.bossDamageSum, playingInfo.playerCommandCount,
                currentHps, playingInfo.GetZkStonePoint(),
                ( QuestEndResponseDto response, MissionCheckResponseDto mission ) => { return response != null && response.status != null; },
                ( key ) =>
                {
                    return _BattleEndCacheKeyHandler( battleInfo, key );
                });
            yield return connection;

            if( !connection.IsSuccess )
            {
                LoggerManager.logger.Log( "failed! DoQuestEnd" );
                // A failed quest end only reports false. It does not clear a stored quest result
                // the way the arena path clears its arena result.
                InvocationHelper.InvokeSafe( onComplete, false );
                yield break;
            }

            LoggerManager.logger.Log( "success! DoQuestEnd" );
            // Besides the response DTOs, the stored info carries the playing statistics and the
            // situation's returnStamina taken from the local battle data.
            DalnomexDataManager.Instance.UpdateQuestEnd(
                new QuestEndInfo( connection.questEnd, connection.missionCheck, connection.preDto, battleFixedInfo.background, battleFixedInfo.characters, playingInfo, battleFixedInfo.loginTime, battleFixedInfo.nextLoginTime, battleFixedInfo.situation.returnStamina ));

            InvocationHelper.InvokeSafe( onComplete, true);
        }

        /// <summary>
        /// バトル終了処理のリクエスト用のキャッシュ処理
        /// </summary>
        /// <returns>完了時のコールバック</returns>
        /// <param name="battleInfo">バトル情報</param>
        /// <param name="key">キャッシュキー</param>
        XCacheKey _BattleEndCacheKeyHandler( BattleInfo battleInfo, XCacheKey key )
        {
            // Every null return before a key is saved leaves the saved data unchanged.
            if( battleInfo == null || battleInfo.executeInfo == null )
            {
                UnityEngine.Debug.LogError( "battleInfo == null || battleInfo.executeInfo == null" );
                return null;
            }

            if( battleInfo.executeInfo.apiCacheInfo == null )
            {
                UnityEngine.Debug.LogError( "battleInfo.executeInfo.apiCacheInfo == null" );
                return null;
            }

            // 既にキャッシュ済みの場合はバトル終了時で発行されたキャッシュキーを使用する
            if( string.IsNullOrEmpty( battleInfo.executeInfo.apiCacheInfo.battleEndCacheKey ) == false )
            {
                // This marks that the end request reused a saved key, which suggests an earlier
                // end attempt.
                IsBattleEndRequestFromCached = true;
                // The key saved by an earlier attempt is rebuilt from its string, so a resent end
                // request carries that same key.
                var k = new XCacheKey();
                return k.UpdateKey( battleInfo.executeInfo.apiCacheInfo.battleEndCacheKey );
            }


            // A null offered key skips saving entirely.
            if( key != null )
            {
                // The key is saved before the request goes out. If saving fails, only an error is
                // logged and the request still goes ahead.
                battleInfo.executeInfo.apiCacheInfo.UpdateBattleEndCacheKey( key.KeyString );

                if( !battleInfo.SaveExecuteData() )
                {
                    LoggerManager.logger.LogError( "Game", "終了前セーブに失敗した。とてもまずい。" );
                }
            }

            return null;
        }

        /// <summary>
        /// Reports false at once, with no request and no dialog, when fixedInfo is null. Otherwise
        /// it sends the check and reports is_valid only after any removal dialog has closed.
        /// </summary>
        IEnumerator _CheckBattleInterrupted( BattleFixedInfo fixedInfo, Action< bool > onComplete )
        {
            LoggerManager.logger.Log( "_CheckBattleInterrupted" );

            if( fixedInfo == null )
            {
                InvocationHelper.InvokeSafe( onComplete, false );
                yield break;
            }

            // Both the arena token and the quest token are sent, whatever type this battle is.
            var conn = new BattleCheckInterruptedConnection( fixedInfo.arenaToken, fixedInfo.questToken );
            // DoExecute is yielded directly, so Response is read only after the check request has
            // finished.
            yield return conn.DoExecute();

            // A missing response counts as invalid. The removed-battle dialog is shown, and the
            // coroutine waits until it closes before reporting.
            bool isValid = conn.Response != null && conn.Response.is_valid;
            if( !isValid )
            {
                // The token is logged only inside the StartEncrypt scope, which the using block
                // disposes right after this single line.
                using( LoggerManager.StartEncrypt() )
                {
                    LoggerManager.logger.Log( "invalid battle token: " + fixedInfo.token );
                }

                yield return StartCoroutine( _ShowBattleRemovedMessage() );
            }

            InvocationHelper.InvokeSafe( onComplete, isValid );
        }


        IEnumerator _ShowBattleRemovedMessage()
        {
            // The window is parented to whatever ScreenManager returns as the UI root at the
            // moment the dialog opens.
            var window = DalnomexCommonWindowBase.CreateCommonWindow( ScreenManager.GetUIRootObject() ); // DalnomexCommonWindowBase は破棄されないのでこれでOK
            window.SetTitle( Localize.Get( "user.battleRemoved.title" ) )
                  .SetMessage( Localize.Get( "user.battleRemoved.message" ) )
                  .AddButton( DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                  {
                      // Confirming returns the player to the title scene, so after an invalid
                      // token the battle does not go on.
                      DalnomexErrorUtility.ReturnToTitleScene();
                      // The return to the title scene is requested before the window is closed,
                      // and both happen in the OK handler.
                      window.Close();
                  })
                  .Open();

            // This coroutine stays suspended while the window exists, so the caller waiting in
            // _CheckBattleInterrupted resumes only after OK has been pressed.
            yield return new WaitWhileExist( window );
        }

        /// <summary>
        /// Obsolete is declared with error set to false, so any call to this method compiles with
        /// only a warning.
        /// </summary>
        [Obsolete( "封印", false )]
        IEnumerator _SendBattleActionLog( BattleInfo battleInfo )
        {
            Log.BattleLogger.Log( "Start _SendBattleActionLog" );

            // The guard covers the recorder and the current user but not fixedInfo, whose token is
            // read further down.
            if( battleInfo == null || battleInfo.executeInfo == null || battleInfo.executeInfo.recorder == null || DalnomexDataManager.GetUser() == null )
            {
                yield break;
            }

            int usedAutoMode = battleInfo.executeInfo.userPlayingInfo.useAutoMode ? 1 : 0;

            // The three lists are filled in step from the same records, so entry n of each list
            // describes the same skill use. Their capacity is preset from skillRecordCount.
            int recordCount = battleInfo.executeInfo.recorder.skillRecordCount;
            List<string> skillIds = new List<string>( recordCount );
            List<int> skillWaves = new List<int>( recordCount );
            List<int> skillTargets = new List<int>( recordCount );
            foreach( var record in battleInfo.executeInfo.recorder.skillRecords )
            {
                skillIds.Add( record.skillId );
                skillWaves.Add( record.wave );
                skillTargets.Add( record.targetCategory );
            }

            var actionLog = ActionLogUtils.CreateBattleActionLog(
                battleInfo.fixedInfo.token,
                usedAutoMode,
                skillIds.ToArray(),
                skillWaves.ToArray(),
                skillTargets.ToArray()
                );

            // The action log is serialized to JSON and formatted only for this debug output. The
            // object itself is what gets sent.
            UnityEngine.Debug.Log( JsonHelper.FormatJson( JsonWriter.Serialize( actionLog ) ) );

            yield return StartCoroutine( PlatformConnectionManager.Instance.AddActionLog( actionLog ) );

            Log.BattleLogger.Log( "End _SendBattleActionLog" );
        }

        /// <summary>
        /// Unlike DoRevive, this takes no callback, so the returned Coroutine is the only way to
        /// wait for the log to be sent.
        /// </summary>
        public YieldInstruction SendStateOptionLog( BattleInfo battleInfo )
        {
            return StartCoroutine( _SendStateOptionLog( battleInfo ) );
        }

        IEnumerator _SendStateOptionLog( BattleInfo battleInfo )
        {
            Log.BattleLogger.Log( "Start _SendStateOptionLog" );

            // A null battle or fixed info ends the coroutine silently, without sending anything.
            if( battleInfo == null || battleInfo.fixedInfo == null )
            {
                yield break;
            }

            // The setting flags are sent as the strings "1" or "0".
            var setting = DalnomexDataManager.GetLocalSetting();

            string battleId = battleInfo.fixedInfo.token;
            string changeAnim = ( setting.enableMetamorphoseScene ? 1 : 0).ToString();
            string attackAnim = ( setting.enableAttackEffect ? 1 : 0).ToString();
            // quality is the only value sent as its own ToString text rather than as a "1" or "0"
            // flag.
            string quality = setting.quality.ToString();
            string imageEffect = ( setting.enableImageEffect ? 1 : 0).ToString();
            string autoBattle = ( setting.gameAutoKeep ? 1 : 0).ToString();

            var actionLog = ActionLogUtils.CreateBattleOptionLog( battleId, changeAnim, attackAnim, quality, imageEffect, autoBattle );

            // Yielding the started coroutine makes this one finish only after AddActionLog
            // completes.
            yield return StartCoroutine( PlatformConnectionManager.Instance.AddActionLog( actionLog ) );

            Log.BattleLogger.Log( "End _SendStateOptionLog" );
        }
        #endregion
    }
}
