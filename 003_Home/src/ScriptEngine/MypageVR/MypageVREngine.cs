using ScriptEngine.Story;

namespace ScriptEngine.MypageVR
{
	/// <summary>
	/// マイページVR用のコンテンツエンジン(ステートマシンエンジン)です
	/// </summary>
	public class MypageVREngine : StoryEngine
	{
		public MypageVREngine()
		{
		}

		public MypageVRUIManager MypageVRUI { get { return GetManager<MypageVRUIManager>(); } }
		public MypageVRActorManager MypageVRActor { get { return GetManager<MypageVRActorManager>(); } }

		protected override void OnLoad()
		{
            // Registers the system sound effects when the engine loads.
            SystemSE.Register();
        }
	}
}
