/*
 * Runs the end-of-battle sequence once the battle reports its outcome. Initialize stores the
 * requester and battle info, logs the outcome, and starts one coroutine for the end type. A win
 * marks the battle state END at once. A loss or draw first turns battle mode off and runs
 * _PopupPhase, which may offer a continue and ask the API for a revive. The state is set to END
 * only if no revive succeeded. isPlaying drops to false when the chosen coroutine finishes, so
 * callers can poll it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Log;
using TalsaRa;
using TalsaRa.InvokeExtension;
using GameEnum;

namespace Game
{
	public class BattleResult : MonoBehaviourExtend
	{
		private BattleInfo				_battleInfo;
		private BattleApiRequester		_apiRequester;
		private BattleUIResultAnimation	_resultAnimation;
		private GameObject				_resultAnimationObject;
		
		
		/// <summary>
		/// Set true in Awake and cleared only at the end of PlayWin, PlayLose or PlayDraw; an end
		/// type outside the three switch cases leaves it true.
		/// </summary>
		public bool isPlaying	{ get; private set; }
		/// <summary>
		/// Written only by the DoRevive callback in _PopupPhase, so it stays false whenever the
		/// popup is declined or continuing is not allowed.
		/// </summary>
		public bool isContinue	{ get; private set; }
		
		
		public BattleUIResultAnimation ResultAnimation
		{
			get
			{
				// Created lazily, with the GameObject reused if it already exists; OnDestroy
				// destroys both and clears the fields.
				if( _resultAnimation != null )
				{
					return _resultAnimation;
				}
				
				if( _resultAnimationObject == null )
				{
					_resultAnimationObject = new GameObject( "ResultAnimation" );
					
					BattleUIManager.Instance.AddChildWithLocalTransform( _resultAnimationObject );
				}
				
				_resultAnimation = _resultAnimationObject.WeakAddComponent<BattleUIResultAnimation>();
				
				return _resultAnimation;
			}
		}
		
		
		
		// Use this for initialization
		void Awake()
		{
			this.isPlaying	= true;
			this.isContinue	= false;
		}
		void OnDestroy()
		{
			if( _resultAnimation != null )
			{
				_resultAnimation.DestroyAllAnimations();
				
				UnityEngine.Object.Destroy( _resultAnimation.gameObject );
			}
			
			_resultAnimation		= null;
			_resultAnimationObject	= null;
		}
		
		
		/// <summary>
		/// Needs a non-null info, because executeInfo is read for logging before the switch.
		/// </summary>
		public void Initialize( BattleApiRequester requester, BattleEndType endType, BattleInfo info )
		{
			_apiRequester	= requester;
			_battleInfo		= info;

			using (LoggerManager.StartEncrypt())
			{
				BattleLogger.Log("BattleResult " + endType);
				BattleLogger.Log(BattleStringUtility.CreateExecuteInfoLog(info.executeInfo));
			}

			switch( endType )
			{
				case BattleEndType.WIN:	base.StartCoroutine( this.PlayWin() );		break;
				case BattleEndType.LOSE:
					// Loss and draw switch battle mode off before the continue popup; a win leaves
					// it unchanged.
					BattleManager.Instance.SetBattleMode( false );
					base.StartCoroutine( this.PlayLose() );
					break;
				case BattleEndType.DRAW:
					BattleManager.Instance.SetBattleMode( false );
					base.StartCoroutine( this.PlayDraw() );
					break;
			}
		}
		
		
		private void SetModelActive( int targetIndex )
		{
			// Shows only the character whose index equals targetIndex, then centres the camera
			// base and that character on the origin.
			foreach( BattleCharacterInfo unit in _battleInfo.executeInfo.characters )
			{
				if( unit.index != targetIndex )
				{
					BattleCharacterModelManager.Instance.SetCharacterActive( unit, false );
				}
				else
				{
					BattleCharacterModelManager.Instance.SetCharacterActive( unit, true );
				}
			}
			
			GameCameraController.Instance.basePosition		= Vector3.zero;
			GameCameraController.Instance.baseRotation		= Quaternion.identity;
			
			
			BattleCharacterModelManager.Instance.SetCharacterTransform( _battleInfo.executeInfo.GetCharacterInfo( targetIndex ), Vector3.zero, Quaternion.identity );
		}
		
		
		
		public IEnumerator PlayWin()
		{
			_battleInfo.executeInfo.SetBattleState( BattleState.END );
			
			
			this.isPlaying	= false;
			
			yield break;
		}
		public IEnumerator PlayLose()
		{
			yield return base.StartCoroutine( this._PopupPhase() );

			// A successful revive skips the END state so the battle can resume.
			if( ! this.isContinue )
			{
				_battleInfo.executeInfo.SetBattleState( BattleState.END );
			}
		
			this.isPlaying	= false;
		}
		public IEnumerator PlayDraw()
		{			
			yield return base.StartCoroutine( this._PopupPhase() );

			if( ! this.isContinue )
			{
				_battleInfo.executeInfo.SetBattleState( BattleState.END );
			}
			
			this.isPlaying	= false;
		}
		
		private IEnumerator _PopupPhase()
		{
			// A non-empty revive cache key skips the popup and goes straight to DoRevive, but only
			// if the continue checks below still pass.
			bool doRevive = false;
			if (_battleInfo.executeInfo.apiCacheInfo != null)
			{
				if (!string.IsNullOrEmpty(_battleInfo.executeInfo.apiCacheInfo.reviveCacheKey))
				{
					doRevive = true;
				}
			}
			
			if( ! _battleInfo.fixedInfo.situation.isNoContinueBattle )
			{
				// Example: with continueLimit 3, a continueCount of 2 allows a continue and a
				// count of 3 does not; without a limit, only isNoContinueBattle can block it.
				if ( ! _battleInfo.fixedInfo.situation.hasContinueLimit || 
						(_battleInfo.fixedInfo.situation.hasContinueLimit &&  _battleInfo.executeInfo.userPlayingInfo.continueCount < _battleInfo.fixedInfo.situation.continueLimit) )
				{
					if (!doRevive)
					{
						BattleUIContinuePopups continuePopup = BattleUIContinuePopups.Create( BattleUIManager.Instance.gameObject, _battleInfo.fixedInfo.stageId );
					
						yield return base.StartCoroutine( continuePopup.PopupSequence( _battleInfo.fixedInfo.token ) );
					
						// If no continue is requested, the phase ends here, isContinue stays false
						// and the caller sets END.
						if( continuePopup.HasContinueRequest )	{ TalsaRa.MonoBehaviourExtend.DestroyGameObjectByComponent( continuePopup ); }
						else									{ yield break; }
					}
					
					// The result reaches isContinue through the callback, which the calling
					// coroutine reads after this phase finishes.
					yield return _apiRequester.DoRevive( _battleInfo, (isSuccess) => { this.isContinue = isSuccess; } );
				}
			}
		}
	}
}
