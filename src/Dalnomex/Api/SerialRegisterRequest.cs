/*
 * Builds the serialRegister request from a serial id and a serial code, and pairs it with a
 * SerialRegisterResponse. The two strings are held until body is read, when they become the
 * serial_id and serial_code entries of a new dictionary. CreateAPI wraps the request and the
 * response in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class SerialRegisterRequest : IApiRequestMethod
    {
        string _serial_id;
        string _serial_code;

        public SerialRegisterRequest(string serial_id, string serial_code, int seq = 0)
        {
            _serial_id = serial_id;
            _serial_code = serial_code;
            sequence = seq;
        }

        public string method
        {
            get { return "serialRegister"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // The two keys are fixed and distinct, so Add never meets a duplicate key, and a
                // null id or code is stored as a null value.
                _dictionary.Add("serial_id", _serial_id);
                _dictionary.Add("serial_code", _serial_code);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string serial_id, string serial_code,
            Action<SerialRegisterResponseDto> onSuccess, int seq = 0)
        {
            SerialRegisterRequest request = new SerialRegisterRequest(serial_id, serial_code, seq);
            SerialRegisterResponse response = new SerialRegisterResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
