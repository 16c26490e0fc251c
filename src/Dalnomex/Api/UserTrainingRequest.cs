/*
 * Describes the parameterless "userTraining" call as a method name, a caller-chosen sequence
 * number and an empty body; CreateAPI pairs it with a UserTrainingResponse that wraps the success
 * callback, returning both as one ApiMethod.
 */
using TalsaRa.Proteus;
using System;
using System.Collections.Generic;
namespace Dalnomex.Api
{
    public class UserTrainingRequest : IApiRequestMethod
    {
        public UserTrainingRequest(int seq = default(int))
        {
            sequence = seq;
        }

        public string method { get { return "userTraining"; } }

        public int sequence { get; set; }

        public Dictionary<string, object> body {
            get {
                // A new empty dictionary is built on every read, so callers never share one
                // instance.
                var body = new Dictionary<string, object>()
                {

                };
                return body;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(System.Action<UserTrainingResponseDto> onSuccess, int seq = 0)
        {
            UserTrainingRequest request = new UserTrainingRequest(seq);
            UserTrainingResponse response = new UserTrainingResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }

    }
}
