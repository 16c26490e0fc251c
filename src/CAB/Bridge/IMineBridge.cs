namespace CAB.Bridge {
    /// <summary>
    /// A bridge that reports how long the app was in use: told when the app comes to the front and
    /// when it leaves it (or quits), with the seconds it was active.
    /// </summary>
    public interface IMineBridge {
        void OnApplicationLaunch();
        void OnApplicationStop(int activeSeconds, bool isQuit);
    }
}
