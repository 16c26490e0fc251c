namespace GameEnum
{
    /// <summary>
    /// The two lower-case members are sent by the server by name.
    /// </summary>
    public enum BattleVoiceScene
    {
        START,
        COME_TURN,
        ATTACK,
        CRITICAL,
        DAMAGE,
        CRITICAL_DAMAGE,
        DYING,
        LONG_WAIT,
        LOSE_COMMAND_1,
        WAVE_CLEAR,
        WIN_DOWN,
        boss_win,
        boss_lose,
    }
}
