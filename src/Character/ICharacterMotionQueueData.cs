namespace Character
{
    /// <summary>
    /// A motion waiting in a character's queue: what to play, how to blend into it, and the
    /// callback run when the queue starts it.
    /// </summary>
    public interface ICharacterMotionQueueData
    {
        MotionDefine motion { get; }

        float transitionDuration { get; }

        bool useAdditiveIdle { get; }

        bool resetCSwingForce { get; }

        float delay { get; }

        void Invoke();
    }
}
