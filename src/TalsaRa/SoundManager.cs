/*
 * Owns every AudioSource used for background music, sound effects and voice, as one persistent
 * singleton. OnAwake creates one BGM child, SE_LAYER_MAX SE children and VOICE_LAYER_MAX voice
 * children under this object. Each child is wrapped in a SoundObject that stores a base volume and
 * writes it to its source. BGM clips are loaded by name into a sorted table from SoundDefine,
 * selected with _SetBGMFile and started with _PlayBGM. Update then applies fades, lowers BGM while
 * any voice plays, and jumps back at loop points each frame. The public static methods that reach
 * Instance first check isShuttingDown, so they do nothing once the application is quitting.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace TalsaRa
{
	using UObject = UnityEngine.Object;

	public class SoundManager : MonoBehaviourSingleton<SoundManager>
	{
		/// <summary>
		/// Sizes _seObjectList. _PlaySE searches only layers below SE_AUTO_LAYER_MAX, so layers 8
		/// to 15 play only when a caller passes their index.
		/// </summary>
		public const int SE_LAYER_MAX = 16 ;
		public const int SE_AUTO_LAYER_MAX = 8 ;
		/// <summary>
		/// Number of voice sources. _GetEmptyVoiceLayer searches all of them when a voice is played
		/// with layer -1.
		/// </summary>
		public const int VOICE_LAYER_MAX = 3 ;

		/// <summary>
		/// The fixed SE layers (above the SE_AUTO_LAYER_MAX searched ones) that the UI plays on:
		/// 9 for UI sounds such as a tab change, 10 for UI events such as a popup.
		/// </summary>
		public enum SESlotType
		{
			UI = 9,
			UI_EVENT = 10,
		}
        /// <summary>
        /// Resources path tried in OnAwake when no SoundDefine was assigned in the inspector.
        /// </summary>
        public static readonly string SOUND_DEFINE_FILE = "SoundDefine";

		//----------------------------------------------------------------------
		[SerializeField]
		private SoundDefine	_define = null ;
		[SerializeField]
		private	Transform	_listenerTransform = null;

		// BGM
		private	SortedDictionary<string, AudioDefine> _bgmClip ;
		/// <summary>
		/// The definition Update uses for loop points. _StopBGM clears it, and _PlayBGM copies it
		/// back from _setBgmDefine.
		/// </summary>
		private AudioDefine _currentBgmDefine	= null ;
		/// <summary>
		/// The definition last chosen by _SetBGMFile. It survives _StopBGM, so a later
		/// PlayBGM(bool) replays the same track with its loop points.
		/// </summary>
		private AudioDefine _setBgmDefine	= null ;
		private	SoundObject	_bgmObject ;
		/// <summary>
		/// True only when the last _PlayBGM asked for looping; it lets Update apply the
		/// loopSTime/loopETime jump.
		/// </summary>
		private bool			_bgmLoop ;
		/// <summary>
		/// Fade state set by _StopBGMFadeOut or _PlayBGMFadeIn. Update reads it every frame and
		/// goes back to NONE when the interval has passed.
		/// </summary>
		private FadeMode		_bgmFadeMode ;
		private float			_bgmFadeInterval ;
		private float			_bgmFadeStartTime ;

		// SE
		private SoundObject[] _seObjectList ;
		/// <summary>
		/// SE groups keyed by groupName. _PlaySE looks a clip up here by group name, then by short
		/// name.
		/// </summary>
		private Dictionary<string, AudioGroupDefine> _seGroup ;

		// Voice
		private SoundObject[] _voiceObjectList ;

		// BGM_VOLUME_MULTIPLY_IN_VOICE
		private float		_multiplyScale;

		// 状態
		private static bool	isShuttingDown ;
		//----------------------------------------------------------------------
		/// <summary>グローバルBGMボリューム(0～1)</summary>
		public float					GLOBAL_BGM_VOLUME = 0.5f	;
		/// <summary>グローバルSEボリューム(0～1)</summary>
		public float					GLOBAL_SE_VOLUME = 0.5f		;
		/// <summary>グローバルVoiceボリューム(0～1)</summary>
		public float					GLOBAL_VOICE_VOLUME = 1.0f	;
		/// <summary>Voice再生中のBGMのボリューム倍率</summary>
		public float					BGM_VOLUME_MULTIPLY_IN_VOICE = 0.5f ;
		/// <summary>Voice再生中のBGM ボリューム切り替え速度</summary>
		public float					BGM_VOLUME_MULTIPLY_IN_VOICE_SPEED = 0.2f ;

		/// <summary>
		/// Starts a coroutine that loads the named asset, plays it as a voice and finishes after
		/// the clip's length, so callers can yield on it. It returns null during shutdown.
		/// </summary>
		public static UnityEngine.YieldInstruction	PlayAssetVoice( string assetName )
		{
			if( isShuttingDown ) { return null ; }
			return SoundManager.Instance._PlayAssetVoice( assetName ) ;
		}

		private UnityEngine.YieldInstruction		_PlayAssetVoice( string assetName )
		{
			return StartCoroutine( _PlayAssetVoiceCoroutine( assetName ) ) ;
		}

		private System.Collections.IEnumerator		_PlayAssetVoiceCoroutine( string assetName )
		{
			// A fresh AssetLoader component is added for each call and destroyed when the
			// coroutine ends.
			AssetLoader	loader = this.gameObject.AddComponent<AssetLoader>() ;
			float	time = 0.0f ;
            loader.LoadMainAsset(assetName, delegate(bool success, AudioClip clip) {
                if (success)
                {
                    // time stays 0 when loading fails, so the wait below ends at once and only the
                    // loader is cleaned up.
                    time = clip.length;
                    _PlayVoice(clip, -1)	;
                }
            });
			// Polls once per frame until the loader's callback has run.
			while( loader.IsLoading == true )
			{
				yield return 0 ;
			}
			// Waits the clip's length in scaled time, starting from when playback began.
			yield return new WaitForSeconds( time ) ;

			UObject.Destroy( loader ) ;
			yield break ;
		}
		//======================================================================
		// MonoBehaviour
		//======================================================================

		/// <summary>
		/// Awake
		/// </summary>
		protected override void OnAwake()
		{
            UObject.DontDestroyOnLoad(this.gameObject);

			_multiplyScale = 0.0f ;

			if (_define == null) {
                // Fallback used only when the inspector field is empty. A missing asset is logged,
                // but OnAwake goes on and builds the sources anyway.
                _define = (SoundDefine)Resources.Load(SOUND_DEFINE_FILE, typeof(SoundDefine));
			}
			if (_define == null) {
				Debug.Log ("Sound define not found");
			}

			//==================================================================
			// BGM
			//==================================================================
			_bgmObject	= CreateSoundObject( "BGM" ) ;
			_bgmClip = new SortedDictionary<string, AudioDefine>() ;
			// Goes through the bgmVolume property into _bgmObject.Volume, so _bgmObject must
			// already exist at this point.
			bgmVolume	= 1.0f ;

			//==================================================================
			// SE
			//==================================================================
			_seGroup = new Dictionary<string, AudioGroupDefine>() ;
			// SE layers 0 to SE_LAYER_MAX-1, each backed by its own child GameObject named SE0,
			// SE1 and so on.
			_seObjectList = new SoundObject[ SE_LAYER_MAX ];
			for( int i=0; i<SE_LAYER_MAX; i++ )
			{
				_seObjectList[ i ]	= CreateSoundObject( "SE" + i ) ;
			}

			//==================================================================
			// Voice
			//==================================================================
			_voiceObjectList	= new SoundObject[ VOICE_LAYER_MAX ] ;
			for( int i=0; i<VOICE_LAYER_MAX; i++ )
			{
				_voiceObjectList[ i ]	= CreateSoundObject( "Voice" + i ) ;
			}

            DontDestroyOnLoad(this.gameObject);
		}

        /// <summary>
        /// Creates a child GameObject with an AudioSource and wraps it in a SoundObject with volume
        /// 1. Because the child is parented to this object, it shares the manager's
        /// DontDestroyOnLoad lifetime.
        /// </summary>
        private SoundManager.SoundObject CreateSoundObject(string souceName)
        {
			GameObject soundObj = new GameObject( souceName );
			soundObj.transform.parent	= transform;

			SoundObject	obj = new SoundObject();
			obj.Source		= soundObj.AddComponent<AudioSource>();
			return obj ;
		}


		/// <summary>
		/// Raises the application quit event.
		/// シーン切り替えや、Playerを停止したイベントを待つ暇がないため、OnApplicationQuitで消しておかないとエラーが出る。
		/// </summary>
		void OnApplicationQuit()
		{
			// Set before destroying, so any static call made during teardown returns early instead
			// of touching a destroyed Instance.
			isShuttingDown = true ;
			UObject.DestroyImmediate( this.gameObject ) ;
		}

		void OnApplicationPause( bool pause )
		{
			// The coroutine is started and stopped by its string name, which lets a pause cancel a
			// resume coroutine that is still running.
			if( pause == true )
			{
				this.StopCoroutine( "OnUnityActive" ) ;
			}
			else
			{
				this.StartCoroutine( "OnUnityActive" ) ;
			}
		}
		private System.Collections.IEnumerator OnUnityActive()
		{
			// On resume, BGM is muted and held at zero for one second, then raised linearly to
			// bgmVolume over 0.5 s. This coroutine resumes after Update each frame, so for those
			// 1.5 s its value replaces the fade and ducking volume.
			if( bgmSource != null )
			{
				bgmSource.mute = true ;
				float time = Time.time ;
				for( ; Time.time - time < 1.0f ; )
				{
					UpdateBGMVolume( 0.0f ) ;
					yield return 0 ;
				}
				bgmSource.mute = false ;
				time = Time.time ;
				for( ; Time.time - time < 0.5f ; )
				{
					// At 0.25 s into the ramp the factor is 0.25/0.5 = 0.5, so the source gets
					// bgmVolume*0.5*GLOBAL_BGM_VOLUME.
					UpdateBGMVolume( Mathf.Lerp( 0.0f, bgmVolume, (Time.time - time) / 0.5f ) ) ;
					yield return 0 ;
				}
			}

			yield break;
		}
		/// <summary>
		/// Start
		/// </summary>
		void Start () 
		{
			// iPhone, Androidの場合はタイトル画面などで再生すると、
			// タイトル再生中はゲーム本編の音楽は再生ボタンで停止してしまい、
			// 二重再生してしまう。
		}
		
		/// <summary>
		/// Update
		/// </summary>
		void Update()
		{   
			// Fade
			float	volume	= bgmVolume;
			// volume starts from the base BGM volume and is scaled by the fade, then by voice
			// ducking.
			switch( _bgmFadeMode )
			{
			case FadeMode.NONE:
				break;

			case FadeMode.FADE_OUT:
				// The fade is finished, so playback stops and the mode resets. Before that, with
				// an interval of 2 s and 1 s elapsed, volume is Lerp(bgmVolume, 0, 0.5), which is
				// half of bgmVolume.
				if( Time.time - _bgmFadeStartTime > _bgmFadeInterval )
				{
					_StopBGM();
					_bgmFadeMode	= FadeMode.NONE ;
				}
				else
				{
					volume = Mathf.Lerp( bgmVolume, 0.0f, (Time.time - _bgmFadeStartTime) / _bgmFadeInterval ) ;
				}
				break;

			case FadeMode.FADE_IN:
				// Fade-in rises from 0 to bgmVolume over the interval. Once it is done, the
				// unscaled bgmVolume is applied from the next frame on.
				if( Time.time - _bgmFadeStartTime > _bgmFadeInterval )
				{
					_bgmFadeMode	= FadeMode.NONE ;
				}
				else
				{
					volume = Mathf.Lerp( 0.0f, bgmVolume, (Time.time - _bgmFadeStartTime) / _bgmFadeInterval ) ;
				}
				break;
			}

			// BGM Voice
			bool isPlayVoice = false ;
			// Ducking is on while any voice layer is playing.
			for( int i=0; i<_voiceObjectList.Length; i++ )
			{
				if( _voiceObjectList[i].Source.isPlaying == true )
				{
					isPlayVoice = true ;
					break;
				}
			}
			if( isPlayVoice == true )
			{
				// _multiplyScale moves toward 1 or 0 at a rate of 1/SPEED per second. With SPEED
				// 0.2 a full change takes 0.2 s, and the clamp keeps it within 0 to 1.
				_multiplyScale += Time.deltaTime / BGM_VOLUME_MULTIPLY_IN_VOICE_SPEED ;
			}
			else
			{
				_multiplyScale -= Time.deltaTime / BGM_VOLUME_MULTIPLY_IN_VOICE_SPEED ;
			}
			_multiplyScale = Mathf.Clamp01( _multiplyScale ) ;
			// The factor is 1-(1-MULTIPLY)*scale. With MULTIPLY 0.5 it is 1.0 with no voice, 0.5
			// when fully ducked and 0.75 halfway.
			volume *= (1.0f -(1.0f- BGM_VOLUME_MULTIPLY_IN_VOICE)* _multiplyScale );

			// Apply
			if( bgmSource != null )
			{
				UpdateBGMVolume( volume ) ;
			}

			// Loop
			if(     _bgmLoop == true
				&&  _currentBgmDefine != null
				&&  bgmSource.time >= _currentBgmDefine.loopETime
			)
			{
				bgmSource.time += _currentBgmDefine.loopSTime-_currentBgmDefine.loopETime ;
				// If the source had already stopped at the end of the clip, it is started again
				// from the rewound time.
				if( bgmSource.isPlaying == false )
				{
					bgmSource.Play() ;
				}
			}
		}


		//======================================================================
		// BGM
		//======================================================================
		/// <summary>
		/// グローバルボリュームを設定する
		/// </summary>
		/// <param name="bgmVolume">Background m volume.</param>
		/// <param name="seVolume">Se volume.</param>
		/// <param name="voiceVolume">Voice volume.</param>
		public static void SetUpGlovalVolume( float bgmVolume, float seVolume, float voiceVolume )
		{
			// Only stores the factors. BGM picks up the new value on the next Update, SE and voice
			// only on their next PlaySE, PlayVoice or SetSEVolume.
			if( isShuttingDown ) { return ; }
			SoundManager.Instance.GLOBAL_BGM_VOLUME	= bgmVolume ;
			SoundManager.Instance.GLOBAL_SE_VOLUME	= seVolume ;
			SoundManager.Instance.GLOBAL_VOICE_VOLUME = voiceVolume ;
		}


		public static void SetBGMFile( string shortName )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetBGMFile( shortName ) ;
		}

		private void _SetBGMFile( string shortName )
		{
			// Stopping first clears _currentBgmDefine before the new definition is assigned.
			if( IsPlayBGM() == true )
			{
				_StopBGM() ;
			}

			AudioDefine	clip ;
			// The clip must already be in _bgmClip from LoadBGMFile, otherwise nothing changes
			// apart from the stop above.
			if( _bgmClip.TryGetValue( shortName, out clip) == false )
			{
				Debug.LogError( "SoundManager : Clip not loaded. shortName::" + shortName ) ;
				return ;
			}

			bgmSource.clip			= clip.clip		;
			bgmSource.time			= 0.0f			;
			// Native looping is turned off here and only set by _PlayBGM. This way, selecting a
			// file never starts or loops it.
			bgmSource.loop			= false			;
			bgmSource.playOnAwake	= false			;
			// Resets the base volume to 1, so an earlier SetBGMVolume does not carry over to the
			// new track.
			_SetBGMVolume( 1.0f )					;

			_currentBgmDefine		= clip ;
			_setBgmDefine			= clip ;
		}

		public static string GetPlayingBGMFile()
		{
			if( isShuttingDown == true ) { return string.Empty ; }
			return SoundManager.Instance._GetPlayingBGMFile() ;
		}

		private string _GetPlayingBGMFile()
		{
			// Returns the short name only while the source is actually playing, otherwise an empty
			// string.
			if( IsPlayBGM() == true )
			{
				return _currentBgmDefine.shortName ;
			}
			return string.Empty ;
		}


		/// <summary>
		/// ロードする
		/// </summary>
		public static void LoadBGMFile( string shortName )
		{
			if( isShuttingDown ) { return ; }
			Instance._LoadBGMFile( shortName ) ;
		}

		private void _LoadBGMFile( string shortName )
		{
			if( _define == null )
			{
				return ;
			}

			// Takes the first SoundDefine.bgm entry with a matching name and loads its clip
			// synchronously from Resources, together with its loop start and end times.
			SoundDefine.BGM music = _define.bgm.Find(x => x.name == shortName );
			if( music == null )
			{
				Debug.LogError( shortName + " bgm group is not contains in sound define.");
				return ;
			}

			_LoadBGMFile( new AudioDefine( music.name, Resources.Load<AudioClip>( music.fileName ), music.loopSTime, music.loopETime ) ) ;
		}

		public static void LoadBGMFile( AudioGroupDefine group )
		{
			if( isShuttingDown ) { return ; }
			// Uses the group's main definition. A group without one is logged and ignored.
			if( group.main == null )
			{
				Debug.LogError( group.groupName + " bgm group is not contains in sound define.");
				return ;
			}

			Instance._LoadBGMFile( group.main ) ;
		}

		private void _LoadBGMFile( AudioDefine define )
		{
			// 既にロードされているので終了
			if( _bgmClip.ContainsKey(define.shortName) == true )
			{
				return ;
			}

			_bgmClip.Add( define.shortName, define ) ;
		}

		/// <summary>
		/// アンロードする
		/// </summary>
		/// <param name="shortName">Short name.</param>
		public static void UnLoadBGMFile( string shortName )
		{
			if( isShuttingDown ) { return ; }
			Instance._UnLoadBGMFile( shortName ) ;
		}

		private void _UnLoadBGMFile( string shortName )
		{
			AudioDefine define ;
			// Removes the entry and unloads its clip asset. A source still playing that clip is
			// not stopped here.
			if( _bgmClip.TryGetValue( shortName, out define) == true)
			{
				// name
				_bgmClip.Remove( shortName ) ;

				// release
				Resources.UnloadAsset( define.clip );
			}
			else
			{
				Debug.LogError( "BGM clip is not found.::" + shortName );
			}
		}

		public static void UnLoadAllBGMFile()
		{
			if( isShuttingDown ) { return ; }
			Instance._UnLoadAllBGMFile() ;
		}

		private void _UnLoadAllBGMFile()
		{
			if( _bgmClip == null )
			{
				return ;
			}

			// Unloads every cached clip, then empties the table.
			foreach(var obj in _bgmClip )
			{
				Resources.UnloadAsset( obj.Value.clip );
			}
			_bgmClip.Clear() ;
		}

		public static void PlayBGM( bool isLoop )
		{
			if( isShuttingDown ) { return ; }
			Instance._PlayBGM( isLoop ) ;
		}

		private void _PlayBGM( bool isLoop )
		{
			// Sets both native looping and the flag for custom loop points. Update rewinds at
			// loopETime before a native loop would reach the clip end, unless loopETime lies at or
			// beyond it.
			bgmSource.loop = isLoop ;
			_bgmLoop = isLoop ;
			// Restores the selected definition, which _StopBGM may have cleared, so Update's loop
			// check has loop points.
			_currentBgmDefine = _setBgmDefine ;
			bgmSource.Stop() ;
			bgmSource.Play() ;
			// Cancels any fade. _PlayBGMFadeIn sets FADE_IN again right after calling this.
			_bgmFadeMode	= FadeMode.NONE ;
		}

		public static void PlayBGM( string shortName, bool isLoop, bool unLoadAllBgm=true )
		{
			if( isShuttingDown ) { return ; }
			Instance._PlayBGM( shortName, isLoop, unLoadAllBgm) ;
		}
		private void _PlayBGM( string shortName, bool isLoop, bool unLoadAllBgm )
		{
			// The order matters: stop, optionally unload everything, load, select, then play. This
			// way the clip being unloaded is no longer playing.
			if( _IsPlayBGM() == true )
			{
				_StopBGM() ;
			}
			if( unLoadAllBgm == true )
			{
				_UnLoadAllBGMFile() ;
			}
			_LoadBGMFile( shortName ) ;
			_SetBGMFile( shortName ) ;
			_PlayBGM( isLoop ) ;
		}

		public static void StopBGM()
		{
			if( isShuttingDown ) { return ; }
			Instance._StopBGM() ;
		}
		private void _StopBGM()
		{
			if( bgmSource != null )
			{
				bgmSource.Stop() ;
			}

			_currentBgmDefine = null ;
		}

		public static bool IsPlayBGM()
		{
			if( isShuttingDown == true ) { return false ; }
			return Instance._IsPlayBGM() ;
		}

		private bool _IsPlayBGM()
		{
			// Reports false when the BGM source has been destroyed, as well as when it is idle.
			return bgmSource != null && bgmSource.isPlaying ;
		}

		private bool _IsPlayBGM( string shortName )
		{
			if( _IsPlayBGM() == false )
			{
				return false ;
			}

			// True only when BGM is playing and the current definition has this short name.
			return _currentBgmDefine.shortName == shortName ;
		}

		public static void SetBGMVolume( float volume )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetBGMVolume( volume ) ;
		}

		private void _SetBGMVolume( float volume )
		{
			// Sets the base volume. The source gets volume*GLOBAL_BGM_VOLUME now, and Update
			// recomputes it every frame with fade and ducking.
			bgmVolume = volume ;
			UpdateBGMVolume( bgmVolume ) ;
		}

		public static void StopBGMFadeOut( float interval )
		{
			if( isShuttingDown ) { return ; }
			Instance._StopBGMFadeOut( interval ) ;
		}

		private void _StopBGMFadeOut( float interval )
		{
			// Only records the fade. Update lowers the volume and calls _StopBGM once interval
			// seconds have passed.
			_bgmFadeInterval	= interval ;
			_bgmFadeStartTime	= Time.time ;
			_bgmFadeMode = FadeMode.FADE_OUT ;
		}

		public static void PlayBGMFadeIn( bool isLoop, float interval )
		{
			if( isShuttingDown ) { return ; }
			Instance._PlayBGMFadeIn( isLoop, interval ) ;
		}

		private void _PlayBGMFadeIn( bool isLoop, float interval )
		{
			// Starts playback only if nothing is playing. Audio that is already playing still has
			// its fade restarted from zero on the next Update.
			if( _IsPlayBGM() == false )
			{
				_PlayBGM( isLoop ) ;
				// Silences the source at once, so the frame before Update's first fade step does
				// not play at full volume.
				bgmSource.volume	= 0.0f ;
			}
			_bgmFadeInterval	= interval ;
			_bgmFadeStartTime	= Time.time ;
			_bgmFadeMode = FadeMode.FADE_IN ;
		}

		public static void PlayBGMFadeIn( string shortName, bool isLoop, float interval, bool unLoadAllBgm = true )
		{
			if( isShuttingDown ) { return ; }
			Instance._PlayBGMFadeIn( shortName, isLoop, interval, unLoadAllBgm ) ;
		}

		private void _PlayBGMFadeIn( string shortName, bool isLoop, float interval, bool unLoadAllBgm = true )
		{
			// A track with this name that is already playing is not reloaded or restarted, only
			// faded in again from zero.
			if( _IsPlayBGM( shortName ) == false )
			{
				_PlayBGM( shortName, isLoop, unLoadAllBgm ) ;
				bgmSource.volume	= 0.0f ;
			}
			_bgmFadeInterval	= interval ;
			_bgmFadeStartTime	= Time.time ;
			_bgmFadeMode = FadeMode.FADE_IN ;
		}

		private void UpdateBGMVolume( float volume )
		{
			// Writes the source directly rather than bgmObject.Volume, so the stored base volume
			// is not changed by fades or ducking.
			bgmSource.volume	= volume * GLOBAL_BGM_VOLUME ;
		}

		//======================================================================
		// SE
		//======================================================================

		public static void LoadSEGroup( string groupName )
		{
			if( isShuttingDown ) { return ; }
			Instance._LoadSEGroup( groupName ) ;
		}

		private void _LoadSEGroup( string groupName )
		{
			// Builds an AudioGroupDefine at runtime from the SoundDefine entry whose groupName
			// matches. Each clip is loaded from Resources.
			SoundDefine.SEGroup seGroup = _define.seGroup.Find( x => x.groupName == groupName ) ;
			if( seGroup == null )
			{
				Debug.LogError( "seGroup not found::" + groupName ) ;
				return ;
			}

			List<AudioDefine>	dataList	= new List<AudioDefine>() ;
			foreach( var se in seGroup.se )
			{
				AudioClip	clip = Resources.Load<AudioClip>( se.fileName ) ;
				// An SE definition spans the whole clip: start 0, end clip.length.
				AudioDefine	data = new AudioDefine( se.name, clip, 0f, clip.length ) ;
				dataList.Add( data ) ;
			}
			AudioGroupDefine	define	= AudioGroupDefine.CreateInstance<AudioGroupDefine>() ;
			define.name = groupName ;
			// The group is kept out of the editor and not saved, since it exists only while the
			// game runs.
			define.hideFlags = HideFlags.NotEditable | HideFlags.HideAndDontSave ;
			// Fills the private _audio list by reflection with the loaded definitions.
			System.Reflection.FieldInfo field = typeof( AudioGroupDefine ).GetField( "_audio" ,System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ) ;
			field.SetValue( define, dataList ) ;
			_LoadSEGroup( define ) ;
		}

		public static void LoadSEGroup( AudioGroupDefine define )
		{
			if( isShuttingDown ) { return ; }
			Instance._LoadSEGroup( define ) ;
		}
		private void _LoadSEGroup( AudioGroupDefine define )
		{
			// Indexer assignment, so loading a group name again replaces the earlier group.
			_seGroup[ define.groupName ]	= define ;
		}

		public static void UnLoadSEGroup( string groupName )
		{
			if( isShuttingDown ) { return ; }
			Instance._UnLoadSEGroup( groupName ) ;
		}

		private void _UnLoadSEGroup( string groupName )
		{
			if( _seGroup == null )
			{
				return ;
			}

			AudioGroupDefine group ;
			if( _seGroup.TryGetValue( groupName, out group ) == false )
			{
				DebugManager.DrawDebugMessageBox( "UnLoadSEGroup Failed:" + groupName, 5.0f ) ;
				return ;
			}

			// SEクラップしてます。
			if( _seObjectList == null )
			{
				return ;
			}
			// Stops and clears every SE layer whose current clip name belongs to this group. The
			// group's clip assets are not unloaded.
			foreach( var se in _seObjectList )
			{
				if( se.Source != null && se.Source.clip != null && group.FindWithClipName( se.Source.clip.name ) != null )
				{
					se.Source.Stop() ;
					se.Source.clip	= null ;
				}
			}

			// name
			_seGroup.Remove( groupName ) ;
		}

		private void _UnLoadAllSEGroup()
		{
			if( _seGroup == null )
			{
				return ;
			}

			// The keys are copied first because _UnLoadSEGroup removes entries while the loop
			// runs.
			foreach( var key in new List<string>( _seGroup.Keys ) )
			{
				_UnLoadSEGroup( key ) ;
			}
		}

		public static Vector3 GetDefaultPosition()
		{
			// Used as the default SE position: the main camera's position, or the origin when
			// there is no main camera.
			return Camera.main != null ? Camera.main.transform.position : Vector3.zero ;
		}

		/// <summary>
		/// Overloads fill in delay 0, layer -1 (find a free automatic layer) and the default
		/// position.
		/// </summary>
		public static int PlaySE( string group, string shortName ) { return PlaySE( group, shortName, 0.0f, -1, GetDefaultPosition() ) ; }
		public static int PlaySE( string group, string shortName, float delay ) { return PlaySE( group, shortName, delay, -1, GetDefaultPosition() ) ; }
		public static int PlaySE( string group, string shortName, int layer) { return PlaySE( group, shortName, 0.0f, layer, GetDefaultPosition() ) ; }
		public static int PlaySE( string group, string shortName, float delay ,int layer) { return PlaySE( group, shortName, delay, layer, GetDefaultPosition() ) ; }
		public static int PlaySE( string group, string shortName, Vector3 soundPosition ) { return PlaySE( group, shortName, 0.0f, -1, soundPosition ) ; }
		public static int PlaySE( string group, string shortName, float delay, Vector3 soundPosition ) { return PlaySE( group, shortName, delay, -1, soundPosition ) ; }
		public static int PlaySE(string group, string shortName, float delay, int layer, Vector3 soundPosition)
		{
			if( isShuttingDown ) { return 0 ; }
			return Instance._PlaySE( group, shortName, delay, layer, soundPosition ) ;
		}

		public static int PlaySE( AudioClip clip ) { return PlaySE( clip, 0.0f, -1, GetDefaultPosition() ) ; }
		public static int PlaySE( AudioClip clip, float delay ) { return PlaySE( clip, delay, -1, GetDefaultPosition() ) ; }
		public static int PlaySE( AudioClip clip, int layer) { return PlaySE( clip, 0.0f, layer, GetDefaultPosition() ) ; }
		public static int PlaySE( AudioClip clip, float delay ,int layer) { return PlaySE( clip, delay, layer, GetDefaultPosition() ) ; }
		public static int PlaySE( AudioClip clip, Vector3 soundPosition ) { return PlaySE( clip, 0.0f, -1, soundPosition ) ; }
		public static int PlaySE( AudioClip clip, float delay, Vector3 soundPosition ) { return PlaySE( clip, delay, -1, soundPosition ) ; }
		public static int PlaySE(AudioClip clip, float delay, int layer, Vector3 soundPosition)
		{
			if( isShuttingDown ) { return 0 ; }
			return Instance._PlaySE( clip, delay, layer, soundPosition ) ;
		}

		/// <summary>
		/// Returns -1, and plays nothing, when the group is not loaded or the short name has no
		/// clip in it.
		/// </summary>
		private int _PlaySE( string groupName, string shortName, float delay, int layer, Vector3 soundPosition )
		{
			AudioGroupDefine group ;
			if( _seGroup.TryGetValue( groupName, out group) == false )
			{
				DebugManager.DrawDebugMessageBox( "PlaySE Failed:" + groupName + ", name:" + shortName, 5.0f ) ;
				return -1 ;
			}

			AudioDefine	se = group.FindWithShortName( shortName ) ;
			if( se == null || se.clip == null )
			{
				Debug.LogError( "SE ERROR::[" + shortName + "] is not Registered in [" + groupName + "]" ) ;
				return -1 ;
			}
			return _PlaySE( se.clip, delay, layer, soundPosition ) ;
		}

		private int _PlaySE( AudioClip clip, float delay, int layer, Vector3 soundPosition )
		{
			// 空いているレイヤーを 0～7の範囲から探す
			if( layer == -1 )
			{
				// Takes the first idle layer below SE_AUTO_LAYER_MAX. If layers 0 to 2 are busy,
				// layer 3 is used. If all eight are busy, -1 is returned and nothing plays.
				for( int i=0; i<_seObjectList.Length; i++ )
				{
					if( i >= SE_AUTO_LAYER_MAX )
					{
						// 8以降は手動
						break;
					}
					if( _seObjectList[i].Source.isPlaying == false )
					{
						layer = i ;
						break;
					}
				}

				if( layer == -1 )
				{
					return -1;
				}
			}

			// An explicit layer replaces whatever that source was playing.
			AudioSource audio = _seObjectList[layer].Source;
			audio.clip = clip;
			audio.loop = false;

			// Resets the layer's volume to the global SE volume, which drops any earlier
			// SetSEVolume on this layer.
			_seObjectList[layer].Volume = 1.0f * GLOBAL_SE_VOLUME ;

			// 再生位置を決める
			audio.transform.position = soundPosition;

			//再生
			audio.PlayDelayed( delay );
			// Returns the layer used, so the caller can later stop it or change its volume.
			return layer;
		}

		public static void StopSE( int layer )
		{
			if( isShuttingDown ) { return ; }
			Instance._StopSE( layer ) ;
		}

		private void _StopSE( int layer )
		{
			// Stops only the given layer.
			_seObjectList[ layer ].Source.Stop() ;
		}

		public static void StopSE()
		{
			if( isShuttingDown ) { return ; }
			Instance._StopSE() ;
		}

		private void _StopSE()
		{
			// Stops all SE_LAYER_MAX layers, automatic and manual alike.
			foreach( var se in _seObjectList )
			{
				if( se.Source != null )
				{
					se.Source.Stop() ;
				}
			}
		}
			
		public static bool IsPlaySE( int layer )
		{
			if( isShuttingDown ) { return false ; }
			return Instance._IsPlaySE( layer ) ;
		}

		/// <summary>
		/// Check SE is play.
		/// </summary>
		private bool _IsPlaySE( int layer )
		{
			return _seObjectList[layer].Source.isPlaying;
		}

		public static AudioSource GetSESource( int layer )
		{
			if( isShuttingDown ) { return null ; }
			return Instance._GetSESource( layer ) ;
		}

		private AudioSource _GetSESource( int layer )
		{
			// -1 is the failure value from PlaySE and gives null.
			if( layer < 0 )
			{
				return null ;
			}
			return _seObjectList[ layer ].Source;
		}

		public static void SetSEVolume( int layer, float volume )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetSEVolume( layer, volume ) ;
		}

		private void _SetSEVolume( int layer, float volume )
		{
			// The given volume is scaled by the global SE volume, for example 0.8 with a global of
			// 0.5 sets 0.4. A later PlaySE on the layer sets it back to the global value.
			_seObjectList[ layer ].Volume = volume * GLOBAL_SE_VOLUME ;
		}

		//======================================================================
		// Voice
		//======================================================================
		public static int PlayVoice( AudioClip ac )
		{
			if( isShuttingDown ) { return 0 ; }
			return Instance._PlayVoice( ac, -1 ) ;
		}
		public static int PlayVoice( AudioClip ac, int layer )
		{
			if( isShuttingDown ) { return 0 ; }
			return Instance._PlayVoice( ac, layer ) ;
		}

		private int _PlayVoice( AudioClip ac, int layer )
		{
			// A null clip is logged and returns -1 without touching any layer.
			if( ac == null )
			{
				Debug.LogError( "PlayVoice: audio clip is null" )	;
				return -1 ;
			}

			// -1だったらから聞こえていない所を探して再生する
			if( layer == -1 )
			{
				// Auto mode. When every voice layer is busy, layer stays -1 and nothing plays.
				layer = _GetEmptyVoiceLayer() ;
			}

			// 再生
			if( layer >= 0 )
			{
				SoundObject	obj = _voiceObjectList[ layer ];
				obj.Source.clip	= ac;
				obj.Source.loop	= false;
				// The voice volume is set to the global voice volume each time, so earlier changes
				// to this layer do not carry over.
				obj.Volume = 1.0f * GLOBAL_VOICE_VOLUME ;

				obj.Source.Play();
			}

			// Returns the layer used, or -1 when no voice was started.
			return layer ;
		}

		public static bool IsPlayVoice( int layer )
		{
			if( isShuttingDown ) { return false ; }
			return Instance._IsPlayVoice( layer ) ;
		}

		/// <summary>
		/// Check voice is play.
		/// </summary>
		private bool _IsPlayVoice( int layer )
		{
			return _voiceObjectList[layer].Source.isPlaying;
		}
			
		public static int GetEmptyVoiceLayer()
		{
			if( isShuttingDown ) { return -1 ; }
			return Instance._GetEmptyVoiceLayer() ;
		}

		private int _GetEmptyVoiceLayer()
		{
			int layer = -1 ;
			// Searches voice layers from 0 upward and returns the first one not playing, or -1
			// when all are busy.
			for( int i=0; i<_voiceObjectList.Length; i++ )
			{
				if( i > VOICE_LAYER_MAX )
				{
					// 4以降は手動
					break;
				}
				if( _voiceObjectList[i].Source.isPlaying == false )
				{
					layer = i;
					break;
				}
			}
			return layer ;
		}


		public static AudioSource GetVoiceSource( int layer )
		{
			if( isShuttingDown ) { return null ; }
			return Instance._GetVoiceSource( layer ) ;
		}

		private AudioSource _GetVoiceSource( int layer )
		{
			// 自動なら空きを探す
			if( layer == -1 )
			{
				// Goes through the static wrapper, which also gives -1 during shutdown, so this
				// then returns null.
				layer = GetEmptyVoiceLayer();
				if( layer == -1 )
				{
					return null ;
				}
			}
			return _voiceObjectList[ layer ].Source;
		}


		public static void StopVoice( int layer )
		{
			if( isShuttingDown ) { return ; }
			Instance._StopVoice( layer ) ;
		}

		private void _StopVoice( int layer )
		{
			_voiceObjectList[ layer ].Source.Stop() ;
		}

		public static void StopVoice()
		{
			if( isShuttingDown ) { return ; }
			Instance._StopVoice() ;
		}

		private void _StopVoice()
		{
			foreach( var voice in _voiceObjectList )
			{
				if( voice.Source != null )
				{
					voice.Source.Stop() ;
				}
			}
		}


		public static void SetPitch( float pitch )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetPitchAll( pitch ) ;
		}

		/// <summary>
		/// Applies one pitch to BGM and to every SE and voice layer. -1 selects all layers.
		/// </summary>
		private void _SetPitchAll( float pitch )
		{
			_SetBGMPitch( pitch ) ;
			_SetSEPitch( pitch, -1 ) ;
			_SetVoicePitch( pitch, -1 ) ;
		}

		public static void SetBGMPitch( float pitch )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetBGMPitch( pitch ) ;
		}

		private void _SetBGMPitch( float pitch )
		{
			bgmSource.pitch = pitch;
		}

		public static void SetSEPitch( float pitch, int layer = -1 )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetSEPitch( pitch, layer ) ;
		}

		private void _SetSEPitch( float pitch, int layer )
		{
			for( int i=0; i<_seObjectList.Length; i++ )
			{
				// layer -1 or any negative value changes every layer; otherwise only the matching
				// index changes.
				if( layer >= 0 )
				{
					if( layer != i )
					{
						continue ;
					}
				}

				_seObjectList[i].Source.pitch = pitch;
			}
		}
		public static void SetVoicePitch( float pitch, int layer = -1 )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetVoicePitch( pitch, layer ) ;
		}

		private void _SetVoicePitch( float pitch, int layer )
		{
			for( int i=0; i<_voiceObjectList.Length; i++ )
			{
				if( layer >= 0 )
				{
					if( layer != i )
					{
						continue ;
					}
				}

				_voiceObjectList[i].Source.pitch = pitch;
			}
		}

		/// <summary>
		/// The defaults turn spatialization off and make the source fully 2D, with Unity's usual 1
		/// and 500 distances. -1 applies this to every voice layer.
		/// </summary>
		public static void SetVoiceSpatializer( bool spatialize = false, float spatialBlend = 0.0f, float minDistance = 1.0f, float maxDistance = 500.0f, int layer = -1 )
		{
			if( isShuttingDown ) { return ; }
			Instance._SetVoiceSpatializer( spatialize, spatialBlend, minDistance, maxDistance, layer ) ;
		}
		private void _SetVoiceSpatializer( bool spatialize, float spatialBlend, float minDistance, float maxDistance, int layer )
		{
			for( int i=0; i<_voiceObjectList.Length; i++ )
			{
				if( layer >= 0 )
				{
					if( layer != i )
					{
						continue ;
					}
				}

				var source = _voiceObjectList[ i ].Source ;
				source.spatialize	= spatialize ;
				source.spatialBlend	= spatialBlend ;
				source.minDistance	= minDistance ;
				source.maxDistance	= maxDistance ;
			}
		}

		/// <summary>
		/// Base BGM volume stored on _bgmObject. Setting it writes the source volume without the
		/// global factor until the next UpdateBGMVolume.
		/// </summary>
		private float bgmVolume {
			get{ return _bgmObject.Volume ; }
			set{ _bgmObject.Volume = value ; }
		}

		private AudioSource	bgmSource
		{
			get { return _bgmObject.Source ; }
		}

		//----------------------------------------------------------------------
		private enum FadeMode
		{
			/// <summary>
			/// NONE means no fade. FADE_OUT stops the BGM when it finishes, and FADE_IN just
			/// returns to NONE.
			/// </summary>
			NONE ,
			FADE_OUT,
			FADE_IN ,
		}

		/// <summary>
		/// Pairs an AudioSource with a stored volume. The Volume setter writes straight to Source,
		/// so Source must be assigned first, as CreateSoundObject does.
		/// </summary>
		private class SoundObject
		{
			public	SoundObject()
			{
				Source = null ;
				_volume = 1.0f ;
			}

			public	AudioSource	Source { get; set ; }
			
			private	float		_volume ;
			public float Volume
			{
				get{ return _volume ; }
				set
				{
					_volume	= value ;
					Source.volume = _volume ;
				}
			}
		}

		private class VoiceObject
		{
			public	VoiceObject()
			{
				AudioObject = null ;
				_volume = 1.0f ;
			}

			public	AudioSource	AudioObject { get; set ; }

			private	float		_volume ;
			public float Volume
			{
				get{ return _volume ; }
				set
				{
					_volume	= value ;
					AudioObject.volume = _volume ;
				}
			}
		}
		//----------------------------------------------------------------------
		private class SoundGroup
		{
			private Dictionary<string, AudioClip> _dataMap;

			public SoundGroup(Dictionary<string, AudioClip> _dataMap)
			{
				this._dataMap = _dataMap;
			}

			public AudioClip GetSoundEffect(string name)
			{
				AudioClip clip = null;
				if (!_dataMap.TryGetValue(name, out clip))
				{
					DebugManager.DrawDebugMessageBox("SoundEffect not found : " + name, 3);
				}
				return clip;
			}

			public void ClipRelease()
			{
				foreach (var o in _dataMap)
				{
					Resources.UnloadAsset(o.Value);
				}
				this._dataMap.Clear();
			}

			public bool IsContains( string name )
			{
				AudioClip clip = null;
				return _dataMap.TryGetValue(name, out clip) ;
			}
		}
		//----------------------------------------------------------------------
	}
}
