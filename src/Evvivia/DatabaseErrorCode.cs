namespace Evvivia
{
    /// <summary>
    /// Error codes are dotted strings grouped by prefix. These classes hold only constants and
    /// static checks, and the protected constructor lets subclasses add groups.
    /// </summary>
    public class DatabaseErrorCode
    {
        public const string DatabaseNameNotFound = "evvivia.database.name_not_found";

        protected DatabaseErrorCode()
        {}

        /// <summary>
        /// Returns true if the error code defines a database error.
        /// </summary>
        public static bool Defines(string code)
        {
            return code != null && code.StartsWith("evvivia.database.");
        }

        /// <summary>
        /// Each subclass's Contains widens this check to include its own prefix as well.
        /// </summary>
        internal static bool Contains(string code)
        {
            return Defines(code);
        }
    }
}
