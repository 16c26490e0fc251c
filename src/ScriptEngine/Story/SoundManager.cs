/*
 * Plays BGM, sound effects and voices on fixed pools of AudioPlayer channels created in Awake,
 * with one pool per category sized by its channel field. Each category keeps a list of SoundData
 * that pairs an id with the player it occupies, in the order playback started. A play call first
 * stops the same id, then takes an idle player or evicts the oldest entry. The completion
 * callbacks handed to each player call the matching Stop method, which removes the entry from its
 * list. While any voice is active the BGM master volume is ducked. Seek, pause, resume and fade
 * calls look up entries by id and silently ignore unknown ids.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace ScriptEngine.Story
{
	// サウンド
	public class SoundManager : AbstractManager<StoryEngine>
	{
		// BGMの同時再生数.
		[SerializeField]
		[Range(1, 4)]
		protected int bgmChannels = 1;
		// BGMマスター音量.
		[SerializeField]
		[Range(0, 1)]
		protected float masterBgmVolume = 1;
		// BGMのリスト.
		protected List<SoundData> bgmList = new List<SoundData>();
		// BGMのプレイヤー.
		protected List<AudioPlayer> bgmPlayerList = new List<AudioPlayer>();

		// SEの同時再生数.
		[Range(1, 16)]
		[SerializeField]
		protected int seChannels = 4;
		// SEのマスター音量.
		[SerializeField]
		[Range(0, 1)]
		protected float masterSeVolume = 1;
		// SEのリスト.
		protected List<SoundData> seList = new List<SoundData>();
		// SEのプレイヤー.
		protected List<AudioPlayer> sePlayerList = new List<AudioPlayer>();

		// ボイスの同時再生数.
		[SerializeField]
		[Range(1, 8)]
		protected int voiceChannels = 2;
		// ボイスのマスター音量.
		[SerializeField]
		[Range(0, 1)]
		protected float masterVoiceVolume = 1;
		// ボイスのリスト.
		protected List<SoundData> voiceList = new List<SoundData>();
		// ボイスのプレイヤー.
		protected List<AudioPlayer> voicePlayerList = new List<AudioPlayer>();

		// 立体音響の有効フラグ.
		protected bool isSpatializationEnabled;

		// ダック音量.
		[SerializeField]
		[Range(0, 1)]
		protected float duckingRatio = 0.5f;
		// ダック開始時にかかる時間.
		[SerializeField]
		[Range(0, 5)]
		protected float duckInDuration = 0.2f;
		// ダック終了時にかかる時間.
		[SerializeField]
		[Range(0, 5)]
		protected float duckOutDuration = 0.2f;

		// BGMのマスター音量.
		public float MasterBGMVolume
		{
			get { return masterBgmVolume; }
			set {
				// Out-of-range values are clamped, so 1.5 becomes 1. The value is written straight
				// to every BGM player, which replaces any ducked level on them.
				masterBgmVolume = Mathf.Clamp01(value);
				bgmPlayerList.ForEach(x => x.MasterVolume = masterBgmVolume);
			}
		}
		// SEのマスター音量.
		public float MasterSEVolume
		{
			get { return masterSeVolume; }
			set {
				masterSeVolume = Mathf.Clamp01(value);
				sePlayerList.ForEach(x => x.MasterVolume = masterSeVolume);
			}
		}
		// ボイスのマスター音量.
		public float MasterVoiceVolume
		{
			get { return masterVoiceVolume; }
			set {
				masterVoiceVolume = Mathf.Clamp01(value);
			 	voicePlayerList.ForEach(x => x.MasterVolume = masterVoiceVolume);
			}
		}

		// BGMを再生する.
		public AudioPlayer PlayBGM(string id, AudioClip clip, bool loop, float loopStartTime, float loopEndTime, float volume)
		{
			// 既に再生中なら停止する（毎回新しいデータを再生する）.
			StopBGM(id);

			// 未使用のプレイヤーを探す.
			var player = bgmPlayerList.Find(x => !x.IsPlaying);
			// 未使用のプレイヤーが居なければ、最も長く再生しているプレイヤーを停止させて再利用する.
			if (player == null) {
				// Entries are appended at play time, so index 0 is the oldest. Its player is taken
				// before StopBGM removes the entry. With one channel, playing "b" while "a" is
				// playing stops "a" and reuses its player.
				Debug.LogWarningFormat("Over the limit of BGM channels. {0} was stopped", bgmList[0].Id);
				player = bgmList[0].Player;
				StopBGM(bgmList[0].Id);
			}
			// 再生を開始する.
			player.Play(clip, loop, volume, loopStartTime, loopEndTime, 0, () => { StopBGM(id); });
			// 再生中のプレイヤーをリストに登録する.
			bgmList.Add(new SoundData(id, player));
			// プレイヤーを返す.
			return player;
		}
		// BGMの音量をフェードさせる.
		public YieldInstruction FadeBGM(string id, float toVolume, float duration, System.Action callback = null)
		{
			var soundData = bgmList.Find(x => x.Id == id);
			if (soundData == null)
				return null;
			// Fades change the player's own Volume, while ducking changes MasterVolume, so a fade
			// and a duck can run at the same time without overwriting each other.
			return StartCoroutine(FadeVolumeAsync(soundData.Player, toVolume, duration, callback));
		}
		// マスター音量を変更する.
		IEnumerator FadeVolumeAsync(AudioPlayer player, float toVolume, float duration, System.Action callback = null)
		{
			var fromVolume = player.Volume;
			var elapsedTime = 0f;
			// Example: fading from 1 to 0 over 2 seconds gives 0.75 after 0.5 seconds. Scaled
			// deltaTime is used, so a time scale of 0 freezes the fade. With a duration of 0 or
			// less, the volume and callback are applied as soon as the coroutine starts.
			while (elapsedTime < duration) {
				player.Volume = Mathf.Lerp(fromVolume, toVolume, elapsedTime / duration);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			player.Volume = toVolume;
			if (callback != null)
				callback();
		}
		// 現在流れている全てのBGMをフェードさせる.
		public YieldInstruction FadeBGMAll(float toVolume, float duration, System.Action callback = null)
		{
			if (bgmList.Count == 0)
				return null;
			// Every entry except the last is faded without a callback. All fades share the same
			// duration, and only the last one carries the caller's callback.
			for (var i = 0; i < bgmList.Count - 1; ++i) {
				FadeBGM(bgmList[i].Id, toVolume, duration);
			}
			return FadeBGM(bgmList[bgmList.Count - 1].Id, toVolume, duration, callback);
		}
		// フェートしながらBGMを再生する.
		public YieldInstruction FadeInBGM(string id, AudioClip clip, bool loop, float loopStartTime, float loopEndTime, float toVolume, float duration)
		{
			// Starts at volume 0 so that the fade rises from silence to toVolume.
			PlayBGM(id, clip, loop, loopStartTime, loopEndTime, 0);
			return FadeBGM(id, toVolume, duration);
		}
		// フェートしながらBGMを停止する.
		public YieldInstruction FadeOutBGM(string id, float duration)
		{
			return FadeBGM(id, 0, duration, () => { StopBGM(id); });
		}
		// フェートしながら全てのBGMを停止する.
		public YieldInstruction FadeOutBGMAll(float duration)
		{
			YieldInstruction result = null;
			foreach (var data in bgmList.ToArray()) {
				// Each callback removes an entry from bgmList, possibly during this loop, so the
				// loop runs over a copy of the list.
				result = FadeBGM(data.Id, 0, duration, () => { StopBGM(data.Id); });
			}
			// Returns the instruction for the last fade started, or null when no BGM is
			// registered.
			return result;
		}
		// ダックさせる.
		protected void DuckBGMVolume(float toVolume, float duration)
		{
			// 立体音響は対象外
			if (isSpatializationEnabled)
				return;
			// Every BGM player is ducked, including idle ones, so the lowered level also applies
			// to BGM started later.
			foreach (var player in bgmPlayerList) {
				StartCoroutine(DuckBGMVolumeAsync(player, toVolume, duration));
			}
		}
		IEnumerator DuckBGMVolumeAsync(AudioPlayer player, float toVolume, float duration)
		{
			var fromVolume = player.MasterVolume;
			var elapsedTime = 0f;
			while (elapsedTime < duration) {
				player.MasterVolume = Mathf.Lerp(fromVolume, toVolume, elapsedTime / duration);
				// Uses unscaled time, so ducking still progresses while the time scale is 0,
				// unlike FadeVolumeAsync.
				elapsedTime += Time.unscaledDeltaTime;
				yield return null;
			}
			player.MasterVolume = toVolume;
		}

		// BGMの再生位置を変更する.
		public void SeekBGM(string id, float position)
		{
			var data = bgmList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Seek(position);
		}
		// BGMを一時停止する.
		public void PauseBGM(string id)
		{
			var data = bgmList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Pause();
		}
		// BGMを再開する.
		public void ResumeBGM(string id)
		{
			var data = bgmList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Resume();
		}
		// BGMを停止する.
		public void StopBGM(string id)
		{
			var data = bgmList.Find(x => x.Id == id);
			if (data == null)
				return;
			if (data.Player.IsPlaying)
				data.Player.Stop();
			// The entry is removed even when its player was not playing.
			bgmList.Remove(data);
		}
		// 全てのBGMを停止する.
		public void StopBGMAll()
		{
			// 逆ループにして、末尾から停止していく.
			for (int i = bgmList.Count - 1; i >= 0; --i) {
				// Walking backwards keeps the indexes valid while StopBGM removes entries. A
				// forward loop would skip every other entry.
				StopBGM(bgmList[i].Id);
			}
		}
		// 再生中のBGMを取得する.
		public List<string> GetCurrentBGMList()
		{
			var result = new List<string>();
			bgmList.ForEach(data => {
				// Lists only entries whose player reports that it is playing, even though others
				// may still be registered.
				if (data.Player.IsPlaying)
					result.Add(data.Id);
			});
			return result;
		}

		// SEを再生する.
		public AudioPlayer PlaySE(string id, AudioClip clip, bool loop, float volume, float delay, System.Action callback = null)
		{
			// 既に再生中なら停止する（毎回新しいデータを再生する）.
			StopSE(id);

			// 未使用のプレイヤーを探す.
			var player = sePlayerList.Find(x => !x.IsPlaying);
			// 未使用のプレイヤーが居なければ、最も長く再生しているプレイヤーを停止させて再利用する.
			if (player == null) {
				// Same eviction as BGM: the oldest SE entry gives up its player.
				Debug.LogWarningFormat("Over the limit of SE channels. {0} was stopped", seList[0].Id);
				player = seList[0].Player;
				StopSE(seList[0].Id);
			}
			// 再生を開始する.
			player.Play(clip, loop, volume, delay, () => {
				if (callback != null)
					callback();
				StopSE(id);
			});
			// 再生中のプレイヤーをリストに登録する.
			seList.Add(new SoundData(id, player));
			// プレイヤーを返す.
			return player;
		}
		// SEの再生位置を変更する.
		public void SeekSE(string id, float position)
		{
			var data = seList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Seek(position);
		}
		// SEを一時停止する.
		public void PauseSE(string id)
		{
			var data = seList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Pause();
		}
		// SEを再開する.
		public void ResumeSE(string id)
		{
			var data = seList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Resume();
		}
		// SEを停止する.
		public void StopSE(string id)
		{
			var data = seList.Find(x => x.Id == id);
			if (data == null)
				return;
			if (data.Player.IsPlaying)
				data.Player.Stop();
			seList.Remove(data);
		}
		// 全てのSEを停止する.
		public void StopSEAll()
		{
			// 逆ループにして、末尾から停止していく.
			for (int i = seList.Count - 1; i >= 0; --i) {
				StopSE(seList[i].Id);
			}
		}
		// 再生中のSEを取得する.
		public List<string> GetCurrentSEList()
		{
			var result = new List<string>();
			seList.ForEach(data => {
				if (data.Player.IsPlaying)
					result.Add(data.Id);
			});
			return result;
		}

		// Voiceを再生する.
		public AudioPlayer PlayVoice(string id, AudioClip clip, float volume, System.Action callback = null)
		{
			// 既に再生中なら停止する（毎回新しいデータを再生する）.
			StopVoice(id);

			// Ducks only when no voice is active yet. The StopVoice above may have just emptied
			// the list, in which case replaying the only voice ducks again. Example: master 0.8
			// and ratio 0.5 duck the BGM to 0.4, using duckOutDuration.
			if (voiceList.Count == 0)
				DuckBGMVolume(MasterBGMVolume * duckingRatio, duckOutDuration);

			// 未使用のプレイヤーを探す.
			var player = voicePlayerList.Find(x => !x.IsPlaying);
			// 未使用のプレイヤーが居なければ、最も長く再生しているプレイヤーを停止させて再利用する.
			if (player == null) {
				// When every voice channel is busy, the oldest voice is stopped and its player is
				// reused.
				Debug.LogWarningFormat("Over the limit of voice channels. {0} was stopped", voiceList[0].Id);
				player = voiceList[0].Player;
				StopVoice(voiceList[0].Id);
			}
			// 再生を開始する.
			player.Play(clip, false, volume, 0, () => {
				if (callback != null)
					callback();
				// The restore uses duckInDuration and goes back to the current MasterBGMVolume,
				// not to the level the duck started from.
				StopVoice(id);
				// Restores BGM only when the last voice has ended; a voice stopped through
				// StopVoice runs this callback too, as the player's Stop fires it.
				if (voiceList.Count == 0)
					DuckBGMVolume(MasterBGMVolume, duckInDuration);
			});
			// 再生中のプレイヤーをリストに登録する.
			voiceList.Add(new SoundData(id, player));
			// プレイヤーを返す.
			return player;
		}
		// Voiceの再生位置を変更する.
		public void SeekVoice(string id, float position)
		{
			var data = voiceList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Seek(position);
		}
		// Voiceを一時停止する.
		public void PauseVoice(string id)
		{
			var data = voiceList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Pause();
		}
		// Voiceを再開する.
		public void ResumeVoice(string id)
		{
			var data = voiceList.Find(x => x.Id == id);
			if (data == null)
				return;
			data.Player.Resume();
		}
		// Voiceを停止する.
		public void StopVoice(string id)
		{
			var data = voiceList.Find(x => x.Id == id);
			if (data == null)
				return;
			if (data.Player.IsPlaying)
				data.Player.Stop();
			voiceList.Remove(data);
		}
		// 全てのVoiceを停止する.
		public void StopVoiceAll()
		{
			// 逆ループにして、末尾から停止していく.
			for (int i = voiceList.Count - 1; i >= 0; --i) {
				StopVoice(voiceList[i].Id);
			}
		}
		// 再生中のVoiceを取得する.
		public List<string> GetCurrentVoiceList()
		{
			var result = new List<string>();
			voiceList.ForEach(data => {
				if (data.Player.IsPlaying)
					result.Add(data.Id);
			});
			return result;
		}

		// Voiceの立体音響を設定する.
		public void SetVoiceSpatializer(bool spatialize, float spatialBlend, float minDistance, float maxDistance)
		{
			// Applies to every voice player, and only to voice players. While spatialize is true,
			// DuckBGMVolume does nothing, so BGM is neither lowered nor restored.
			voicePlayerList.ForEach(player => {
				player.Source.spatialize = spatialize;
				player.Source.spatialBlend = spatialBlend;
				player.Source.minDistance = minDistance;
				player.Source.maxDistance = maxDistance;
			});
			isSpatializationEnabled = spatialize;
		}

		// 初期化処理.
		protected override void Awake()
		{
			// プレイヤーを生成する.
			var container = new GameObject("AudioPlayer");
			container.transform.SetParent(transform);
			// The channel counts are read once here, so changing the fields later does not resize
			// the pools. Players are named "BGM1", "SE1", "Voice1" and so on.
			for (var i = 0; i < bgmChannels; ++i) {
				bgmPlayerList.Add(AudioPlayer.Create("BGM" + (i + 1), container.transform));
				// Each new player starts at the inspector master volume, matching what the
				// MasterXVolume setters push later.
				bgmPlayerList[i].MasterVolume = masterBgmVolume;
			}
			for (var i = 0; i < seChannels; ++i) {
				sePlayerList.Add(AudioPlayer.Create("SE" + (i + 1), container.transform));
				sePlayerList[i].MasterVolume = masterSeVolume;
			}
			for (var i = 0; i < voiceChannels; ++i) {
				voicePlayerList.Add(AudioPlayer.Create("Voice" + (i + 1), container.transform));
				voicePlayerList[i].MasterVolume = masterVoiceVolume;
			}

		}
		// クリア処理.
		protected override void OnClear()
		{
			// 全てのBGM, SE, Voiceを停止する.
			StopBGMAll();
			// Stopping voices last means their callbacks may restore BGM volume. The spatializer
			// reset that follows turns ducking back on.
			StopSEAll();
			StopVoiceAll();

			// 立体音響はデフォルトに戻しておく.
			SetVoiceSpatializer(false, 0, 1, 500);
		}

		// 再生中の音情報.
		protected class SoundData
		{
			// 音ID.
			public string Id { get; private set; }
			// 音プレイヤー.
			public AudioPlayer Player { get; private set; }
			// コンストラクタ.
			public SoundData(string id, AudioPlayer player)
			{
				// Id and player are fixed at creation; a new entry is created each time a sound
				// starts.
				Id = id;
				Player = player;
			}
		}
	}
}
