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

		protected override void OnClear()
		{
			// The camera (the play mode picked, the VR rig, its place) is the VR my page's, set before its scenes, and stays
			// through a scene's clear as through its load: the camera manager is left out of the managers cleared.
			managers.Remove(typeof(CameraManager));
			base.OnClear();
		}
	}
}
