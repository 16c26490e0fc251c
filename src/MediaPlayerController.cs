/*
 * Wraps an AVProVideo MediaPlayer in an abstract MonoBehaviour whose subclasses decide where each
 * video frame is drawn. The player component is created lazily on first access. While enabled, the
 * component listens to the player's events. It forwards ready, finished and error to the public
 * delegates, and caches width, height and duration when metadata arrives. Every frame, Update
 * passes the first producer texture, or a black texture if none exists yet, to OnUpdateTexture.
 * Rate-based seeking and position depend on durationSeconds, so they give meaningful results only
 * after MetaDataReady.
 */
using UnityEngine;
using UnityEngine.Events;

using RenderHeads.Media.AVProVideo;

public abstract class MediaPlayerController : MonoBehaviour
{
    #region Public Delegate 
    public delegate void MediaReady(MediaPlayerController controller);
    public delegate void MediaComplete(MediaPlayerController controller);
    public delegate void MediaError(MediaPlayerController controller, ErrorCode code);
    #endregion

    #region Public Field
    public MediaReady onMediaReady;
    public MediaError onMediaError;
    public MediaComplete onMediaFinished;
    #endregion

    #region Unity Field
    MediaPlayer _player = null;
    #endregion

    #region Public Event
    /// <summary>
    /// Adding or removing forwards straight to player.Events, so subscribing also creates the
    /// MediaPlayer if it does not exist yet.
    /// </summary>
    public event UnityAction<MediaPlayer,MediaPlayerEvent.EventType ,ErrorCode> onEvent
    {
        add
        {
            this.player.Events.AddListener(value);
        }
        remove
        {
            this.player.Events.RemoveListener(value);
        }
    }
    #endregion

    #region Public Property
    /// <summary>
    /// On first access this adds a new MediaPlayer component and caches it; it does not reuse one
    /// already on the GameObject.
    /// </summary>
    public MediaPlayer player
    {
        get
        {
            if(_player == null)
            {
                _player = gameObject.AddComponent<MediaPlayer>();
            }
            return _player;
        }
    }
    public int width { get; private set; }
    public int height { get; private set; }
    /// <summary>
    /// Width, height and duration are set only on MetaDataReady and stay 0 until then.
    /// </summary>
    public float durationSeconds { get; private set; }
    #endregion

    #region Unity Function
    private void OnEnable()
    {
        onEvent += OnMediaPlayerEvent;
    }

    private void OnDisable()
    {
        onEvent -= OnMediaPlayerEvent;
    }

    //
    // Unity event functions
    //
    private void Update()
    {
        // The producer is null until a video has been opened, so no texture is pushed before that.
        if (player.TextureProducer != null)
        {
            Texture video = player.TextureProducer.GetTexture(0);
            // Subclasses therefore always receive a non-null texture, even before the first frame
            // is decoded.
            if (video == null)
                video = Texture2D.blackTexture;

            // Render
            OnUpdateTexture(player.TextureProducer, video);
        }
    }
    #endregion

    #region Function
    protected abstract void OnUpdateTexture(IMediaProducer producer, Texture texture);
    #endregion

    #region Public Function
    public void Load(MediaPlayer.FileLocation location, string path)
    {
        // Passes false for auto-play, so Play must be called to start playback.
        player.OpenVideoFromFile(location,path,false);
    }
    public void Play(bool loop)
    {
        // Looping is applied only once Control exists, which means after a video is opened; Play
        // is still called either way.
        if (player.Control != null)
        {
            player.m_Loop = loop;
            player.Control.SetLooping(loop);
        }
        player.Play();
    }
    public void Pause()
    {
        player.Pause();
    }
    public void Stop()
    {
        player.Stop();
    }

    public void SetVolume(float volume)
    {
        if (player.Control != null)
        {
            player.Control.SetVolume(volume);
        }
    }

    public void SeekAtTime(float seconds)
    {
        if (player.Control != null)
        {
            // Converts seconds to the milliseconds that Control.Seek expects, so 2.5 becomes 2500.
            player.Control.Seek(seconds * 1000);
        }
    }

    public void SeekAtRate(float rate)
    {
        // The rate is clamped to 0..1 and then scaled by the duration; 0.5 on a 120 s video seeks
        // to 60 s. Before metadata arrives the duration is 0, so any rate seeks to 0.
        rate = Mathf.Clamp01(rate);
        SeekAtTime(durationSeconds * rate);
    }

    public float GetPlayPositionAtTime()
    {
        if (player.Control != null)
        {
            return player.Control.GetCurrentTimeMs() / 1000f;
        }
        return 0f;
    }

    public float GetPlayPositionAtRate()
    {
        // Guards against dividing by a zero duration before metadata has arrived.
        if (Mathf.Approximately(durationSeconds, 0f))
        {
            return 0f;
        }
        return GetPlayPositionAtTime() / durationSeconds;
    }
    #endregion


    private void OnMediaPlayerEvent(MediaPlayer p, MediaPlayerEvent.EventType t, ErrorCode error)
    {
        switch (t)
        { 
            case MediaPlayerEvent.EventType.ReadyToPlay:
                {
                    if (onMediaReady != null)
                    {
                        onMediaReady(this);
                    }
                }
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                {
                    if (onMediaFinished != null)
                    {
                        onMediaFinished(this);
                    }
                }
                break;
            case MediaPlayerEvent.EventType.Error:
                {
                    if (onMediaError != null)
                    {
                        onMediaError(this, error);
                    }
                }
                break;
            case MediaPlayerEvent.EventType.MetaDataReady:
                {
                    if (player.Info != null)
                    {
                        width = player.Info.GetVideoWidth();
                        height = player.Info.GetVideoHeight();
                        durationSeconds = player.Info.GetDurationMs() / 1000f;
                    }
                }
                break;
        }
    }
}
