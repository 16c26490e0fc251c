namespace ScriptEngine
{
    /// <summary>
    /// The kinds of value a Literal holds.
    /// </summary>
    public enum LiteralType
    {
        Null,
        Number,
        String,
        Boolean,
    }
}
