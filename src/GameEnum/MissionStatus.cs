namespace GameEnum
{
    /// <summary>
    /// Lower case: parsed by name from the server's status.
    /// </summary>
    public enum MissionStatus
    {
        normal,
        open,
        cleared,
        provide,
        received,
    }
}
