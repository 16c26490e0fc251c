using ScriptEngine.Story;

namespace ScriptEngine.MypageVR
{
    /// <summary>
    /// The actors of the my-page VR scenes. Put on the engine in place of ActorManager, it is the
    /// one instance that both the commands (through Actor) and the my-page (through
    /// MypageVRActor) see.
    /// </summary>
    public class MypageVRActorManager : ActorManager
    {
    }
}
