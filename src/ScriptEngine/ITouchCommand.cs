namespace ScriptEngine
{
    /// <summary>
    /// Marks a command that waits on the player's touch to go on.
    /// </summary>
    public interface ITouchCommand
    {
    }
}
