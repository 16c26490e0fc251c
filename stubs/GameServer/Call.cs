// Part of the server stand-in: one API call of a POST /api request, handed to the handler named as its method.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Call
    {
        public string Method;
        public int Sequence;
        public JObject Body;
        public State State;
        // The whole answer of the request: a handler may add other top-level members to it (a master table under its key).
        public JObject Response;
    }

    // Thrown by a handler: the request answers this HTTP status with the ErrorDto {code, message, detail} the game reads
    // (codes as in the game's Network.NetworkErrorDefine, e.g. "item.not_have").
    public class ApiError : System.Exception
    {
        public readonly int Status;
        public readonly string Code;
        public readonly string Detail;

        public ApiError(int status, string code, string message, string detail = "") : base(message)
        {
            Status = status;
            Code = code;
            Detail = detail;
        }
    }

    // Each API method is a `static JToken <method>(Call call)` in a file of this class; its result goes under the method's name.
    public static partial class Api
    {
    }
}
