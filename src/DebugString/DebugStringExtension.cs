namespace DebugString
{
    /// <summary>
    /// Colours for debug log text (rich-text color tags in the console).
    /// </summary>
    public static class DebugStringExtension
    {
        /// <summary>
        /// The text wrapped in a red color tag.
        /// </summary>
        public static string Red(this string text)
        {
            return "<color=red>" + text + "</color>";
        }
    }
}
