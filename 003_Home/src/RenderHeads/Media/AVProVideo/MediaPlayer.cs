// Stands in for AVPro Video's MediaPlayer component (the plug-in's file is not among the game's copies).
// No video is decoded: opening a clip that can be found (a URL, or a file that exists) gives a clip of no
// frames and no length, so it is ready at once and finishes as soon as it plays (unless looping); a file that
// cannot be found raises an Error (LoadFailed). Events are raised from Update, as the plug-in does.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo {

[System.Serializable]
public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode> {

    public enum EventType {
        MetaDataReady,
        ReadyToPlay,
        Started,
        FirstFrameReady,
        FinishedPlaying,
        Closing,
        Error,
        SubtitleChange,
        Stalled,
        Unstalled,
    }
}

public class MediaPlayer : MonoBehaviour {

    public enum FileLocation {
        AbsolutePathOrURL,
        RelativeToProjectFolder,
        RelativeToStreamingAssetsFolder,
        RelativeToDataFolder,
        RelativeToPeristentDataFolder,
    }

    public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
    public string m_VideoPath;
    public bool m_AutoOpen = true;
    public bool m_AutoStart = true;
    public bool m_Loop = false;
    [Range(0f, 1f)]
    public float m_Volume = 1f;

    [SerializeField]
    private MediaPlayerEvent m_events = new MediaPlayerEvent();

    private OpenedClip _clip = null;
    private readonly Queue<KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>> _pending = new Queue<KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>>();

    public MediaPlayerEvent Events { get { return m_events; } }

    public IMediaControl Control { get { return _clip; } }

    public IMediaInfo Info { get { return _clip; } }

    public IMediaProducer TextureProducer { get { return _clip; } }

    /// <summary>
    /// Opens a clip; returns false (and raises Error on the next update) when it cannot be found.
    /// </summary>
    public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true) {
        CloseVideo();
        m_VideoLocation = location;
        m_VideoPath = path;
        m_AutoStart = autoPlay;

        string fullPath = GetFilePath(path, location);
        if (string.IsNullOrEmpty(fullPath) || (!IsUrl(fullPath) && !File.Exists(fullPath))) {
            Raise(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
            return false;
        }

        _clip = new OpenedClip(this);
        _clip.SetLooping(m_Loop);
        _clip.SetVolume(m_Volume);
        Raise(MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
        Raise(MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
        if (autoPlay) {
            Play();
        }
        return true;
    }

    public void CloseVideo() {
        if (_clip != null) {
            Raise(MediaPlayerEvent.EventType.Closing, ErrorCode.None);
        }
        _clip = null;
    }

    public void Play() {
        if (_clip == null) {
            return;
        }
        _clip.Start();
        Raise(MediaPlayerEvent.EventType.Started, ErrorCode.None);
        // With no frames, a clip that does not loop has played to its end straight away.
        if (!_clip.IsLooping()) {
            _clip.Finish();
            Raise(MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }
    }

    public void Pause() {
        if (_clip != null) {
            _clip.Pause();
        }
    }

    public void Stop() {
        if (_clip != null) {
            _clip.Pause();
        }
    }

    public void Rewind(bool pause) {
        if (_clip != null) {
            _clip.Seek(0f);
            if (pause) {
                _clip.Pause();
            }
        }
    }

    private void Update() {
        int count = _pending.Count;
        for (int i = 0; i < count && _pending.Count > 0; i++) {
            KeyValuePair<MediaPlayerEvent.EventType, ErrorCode> e = _pending.Dequeue();
            m_events.Invoke(this, e.Key, e.Value);
        }
    }

    private void OnDestroy() {
        _clip = null;
    }

    private void Raise(MediaPlayerEvent.EventType type, ErrorCode code) {
        _pending.Enqueue(new KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>(type, code));
    }

    private static bool IsUrl(string path) {
        return path.Contains("://");
    }

    public static string GetFilePath(string path, FileLocation location) {
        if (string.IsNullOrEmpty(path)) {
            return path;
        }
        switch (location) {
            case FileLocation.RelativeToProjectFolder:
                return Path.GetFullPath(Path.Combine(Path.Combine(Application.dataPath, ".."), path));
            case FileLocation.RelativeToStreamingAssetsFolder:
                return Path.Combine(Application.streamingAssetsPath, path);
            case FileLocation.RelativeToDataFolder:
                return Path.Combine(Application.dataPath, path);
            case FileLocation.RelativeToPeristentDataFolder:
                return Path.Combine(Application.persistentDataPath, path);
        }
        return path;
    }

    /// <summary>
    /// A clip with no frames: its position, volume and looping are kept.
    /// </summary>
    private class OpenedClip : IMediaControl, IMediaInfo, IMediaProducer {

        private readonly MediaPlayer _owner;
        private bool _looping;
        private float _volume = 1f;
        private float _timeMs;
        private bool _playing;
        private bool _finished;

        public OpenedClip(MediaPlayer owner) {
            _owner = owner;
        }

        public void Start() {
            _playing = true;
            _finished = false;
        }

        public void Finish() {
            _playing = false;
            _finished = true;
        }

        public void Pause() {
            _playing = false;
        }

        public void SetLooping(bool looping) { _looping = looping; }
        public bool IsLooping() { return _looping; }
        public void SetVolume(float volume) { _volume = Mathf.Clamp01(volume); }
        public float GetVolume() { return _volume; }
        public void Seek(float timeMs) { _timeMs = Mathf.Clamp(timeMs, 0f, GetDurationMs()); }
        public float GetCurrentTimeMs() { return _timeMs; }
        public bool IsPlaying() { return _playing; }
        public bool IsFinished() { return _finished; }

        public int GetVideoWidth() { return 0; }
        public int GetVideoHeight() { return 0; }
        public float GetDurationMs() { return 0f; }

        public Texture GetTexture(int index = 0) { return null; }
        public int GetTextureFrameCount() { return 0; }
        public long GetTextureTimeStamp() { return 0; }
        public bool RequiresVerticalFlip() { return false; }
    }
}

} // namespace RenderHeads.Media.AVProVideo
