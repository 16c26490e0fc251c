using UnityEngine;

namespace ScriptEngine.Story
{
	/// <summary>
	/// Plays the common system sounds (ok, back, change, popup) during a story. While the story's
	/// audio is held with Pause, system sounds are still heard: they ignore the listener's pause.
	/// </summary>
	public class SystemSEManager : AbstractManager<StoryEngine>
	{
		public static readonly string Ok = Dalnomex.ResourceDefine.SE.Common.OK;
		public static readonly string Back = Dalnomex.ResourceDefine.SE.Common.BACK;
		public static readonly string Change = Dalnomex.ResourceDefine.SE.Common.CHANGE;
		public static readonly string Popup = Dalnomex.ResourceDefine.SE.Common.POPUP;

		protected bool isRegistered;

		/// <summary>
		/// Makes the system sounds playable for the loaded story, with the audio not held.
		/// </summary>
		public void Register()
		{
			this.isRegistered = true;
			AudioListener.pause = false;
		}

		public void Play(string name)
		{
			if (!this.isRegistered)
			{
				return;
			}
			int layer = TalsaRa.SoundManager.PlaySE(Dalnomex.ResourceDefine.SE.Common.GROUP_NAME, name);
			if (layer >= 0)
			{
				TalsaRa.SoundManager.GetSESource(layer).ignoreListenerPause = true;
			}
		}

		public void Pause()
		{
			AudioListener.pause = true;
		}

		public void Resume()
		{
			AudioListener.pause = false;
		}

		protected override void OnClear()
		{
			this.Resume();
			this.isRegistered = false;
		}
	}
}
