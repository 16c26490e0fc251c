// Stands in for AVPro Video's MediaPlayer component (the plug-in's file is not among the game's copies).
// No picture is decoded: opening a clip reads the movie's file (a local file, or a URL fetched over HTTP as the
// plug-in streams it) and takes its length from the MP4 movie header ('moov'/'mvhd'); the clip is then ready, plays
// over the frames' time and finishes at its end (or starts again when looping). A file that cannot be had, or that
// is no MP4 movie, raises an Error (LoadFailed). Events are raised from Update, as the plug-in does.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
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

    private static readonly HttpClient s_Http = new HttpClient();

    private OpenedClip _clip = null;
    private Task<byte[]> _loading = null;
    private readonly Queue<KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>> _pending = new Queue<KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>>();

    public MediaPlayerEvent Events { get { return m_events; } }

    public IMediaControl Control { get { return _clip; } }

    public IMediaInfo Info { get { return _clip; } }

    public IMediaProducer TextureProducer { get { return _clip; } }

    /// <summary>
    /// Opens a clip; returns false (and raises Error on the next update) when a local file cannot be found. A URL is
    /// fetched first: the clip opens (or fails) when its answer comes.
    /// </summary>
    public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true) {
        CloseVideo();
        m_VideoLocation = location;
        m_VideoPath = path;
        m_AutoStart = autoPlay;

        string fullPath = GetFilePath(path, location);
        if (!string.IsNullOrEmpty(fullPath) && IsUrl(fullPath)) {
            _loading = s_Http.GetByteArrayAsync(fullPath);
            return true;
        }
        if (string.IsNullOrEmpty(fullPath) || !File.Exists(fullPath)) {
            Raise(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
            return false;
        }
        return Open(File.ReadAllBytes(fullPath));
    }

    private bool Open(byte[] movie) {
        float durationMs = MovieDurationMs(movie);
        if (durationMs < 0f) {
            Debug.LogWarning("MediaPlayer: " + m_VideoPath + " is no MP4 movie");
            Raise(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
            return false;
        }
        _clip = new OpenedClip(this, durationMs);
        _clip.SetLooping(m_Loop);
        _clip.SetVolume(m_Volume);
        Debug.Log("MediaPlayer: opened " + m_VideoPath + " (" + durationMs / 1000f + " s)");
        Raise(MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
        Raise(MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
        if (m_AutoStart) {
            Play();
        }
        return true;
    }

    /// <summary>
    /// The movie's length from its movie header (the 'mvhd' box in 'moov': time scale and duration), -1 for no movie.
    /// </summary>
    public static float MovieDurationMs(byte[] data) {
        int moov = FindBox(data, 0, data.Length, "moov");
        int mvhd = moov < 0 ? -1 : FindBox(data, moov + 8, moov + (int)ReadUInt(data, moov, 4), "mvhd");
        if (mvhd < 0 || mvhd + 12 > data.Length) {
            return -1f;
        }
        int version = data[mvhd + 8];
        int at = mvhd + 12 + (version == 1 ? 16 : 8);
        if (at + (version == 1 ? 12 : 8) > data.Length) {
            return -1f;
        }
        ulong timescale = ReadUInt(data, at, 4);
        ulong duration = ReadUInt(data, at + 4, version == 1 ? 8 : 4);
        return timescale == 0 ? -1f : duration * 1000f / timescale;
    }

    private static int FindBox(byte[] data, int start, int end, string type) {
        for (int at = start; at + 8 <= end && at + 8 <= data.Length; ) {
            long size = (long)ReadUInt(data, at, 4);
            if (System.Text.Encoding.ASCII.GetString(data, at + 4, 4) == type) {
                return at;
            }
            if (size < 8) {
                return -1;
            }
            at += (int)size;
        }
        return -1;
    }

    private static ulong ReadUInt(byte[] data, int at, int bytes) {
        ulong value = 0;
        for (int i = 0; i < bytes && at + i < data.Length; i++) {
            value = (value << 8) | data[at + i];
        }
        return value;
    }

    public void CloseVideo() {
        _loading = null;
        if (_clip != null) {
            Debug.Log("MediaPlayer: closed " + m_VideoPath);
            Raise(MediaPlayerEvent.EventType.Closing, ErrorCode.None);
        }
        _clip = null;
    }

    /// <summary>Plays from where the clip stands (from the start once it has finished).</summary>
    public void Play() {
        if (_clip == null) {
            m_AutoStart = true;
            return;
        }
        if (_clip.IsFinished()) {
            _clip.Seek(0f);
        }
        _clip.Start();
        Raise(MediaPlayerEvent.EventType.Started, ErrorCode.None);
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
        if (_loading != null && _loading.IsCompleted) {
            Task<byte[]> loaded = _loading;
            _loading = null;
            if (loaded.Status == TaskStatus.RanToCompletion) {
                Open(loaded.Result);
            } else {
                Debug.LogWarning("MediaPlayer: " + m_VideoPath + " cannot be had: " + loaded.Exception?.GetBaseException().Message);
                Raise(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
            }
        }
        // A playing clip moves on with the frames' time, and finishes (or starts again) at its end.
        if (_clip != null && _clip.IsPlaying() && _clip.Advance(Time.deltaTime * 1000f)) {
            Debug.Log("MediaPlayer: played " + m_VideoPath + " to its end");
            Raise(MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }
        int count = _pending.Count;
        for (int i = 0; i < count && _pending.Count > 0; i++) {
            KeyValuePair<MediaPlayerEvent.EventType, ErrorCode> e = _pending.Dequeue();
            m_events.Invoke(this, e.Key, e.Value);
        }
    }

    private void OnDestroy() {
        CloseVideo();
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
    /// A clip of the movie's length with no pictures: its position, volume and looping are kept.
    /// </summary>
    private class OpenedClip : IMediaControl, IMediaInfo, IMediaProducer {

        private readonly MediaPlayer _owner;
        private readonly float _durationMs;
        private bool _looping;
        private float _volume = 1f;
        private float _timeMs;
        private bool _playing;
        private bool _finished;

        public OpenedClip(MediaPlayer owner, float durationMs) {
            _owner = owner;
            _durationMs = durationMs;
        }

        /// <summary>Moves the position on; true when it reaches the end (a looping clip goes on from the start).</summary>
        public bool Advance(float ms) {
            _timeMs += ms;
            if (_timeMs < _durationMs) {
                return false;
            }
            if (_looping && _durationMs > 0f) {
                _timeMs %= _durationMs;
                return false;
            }
            _timeMs = _durationMs;
            Finish();
            return true;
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
        public float GetDurationMs() { return _durationMs; }

        public Texture GetTexture(int index = 0) { return null; }
        public int GetTextureFrameCount() { return 0; }
        public long GetTextureTimeStamp() { return 0; }
        public bool RequiresVerticalFlip() { return false; }
    }
}

} // namespace RenderHeads.Media.AVProVideo
