namespace Evvivia
{
    /// <summary>
    /// The one error object of the framework: a dotted code (see DatabaseErrorCode and its
    /// subclasses) and a message. It stands for every error interface, from DatabaseError up to
    /// AssetLoaderError, so one instance can be handed on through each layer.
    /// </summary>
    public class Error : AssetLoaderError
    {
        public Error(string code, string message)
        {
            Code = code;
            Message = message;
        }

        public Error(string code, string format, params object[] args)
            : this(code, string.Format(format, args))
        {
        }

        public string Code { get; private set; }

        public string Message { get; private set; }

        internal static Error CreateDatabaseNotFoundError(string name)
        {
            return new Error(DatabaseErrorCode.DatabaseNameNotFound, "'{0}' is not found in the local database", name);
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1}", Code, Message);
        }
    }
}
