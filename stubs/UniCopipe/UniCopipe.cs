// Stands in for the UniCopipe clipboard plug-in: the device clipboard is a text kept for the run.
public static class UniCopipe
{
    static string clipboard = string.Empty;

    /// <summary>The clipboard's text; setting it copies.</summary>
    public static string Value
    {
        get { return clipboard; }
        set { clipboard = value ?? string.Empty; }
    }
}
