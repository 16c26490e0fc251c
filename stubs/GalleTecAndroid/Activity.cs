// Stands in for the sign-in SDK's native (Android) side: the player activity (UnityPlayer.currentActivity) with the SDK's
// nsNewClient_* methods. Sign-in signs in a local user (uid and token made once, kept in the app's data folder), and
// answers, as the SDK does, by a JSON message to the named game object's method on the next frame. No account, web
// login, store or payment service here: those answer failure/cancel (never paid); logs, push and notifications do nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using UnityEngine;

namespace GalleTecAndroid
{
    public class Activity : JavaObject
    {
        /// <summary>Registers the player class whose currentActivity is this activity (as the device's player does).</summary>
        public static void Install() => EngineHost.JavaClasses["com.unity3d.player.UnityPlayer"] = new UnityPlayer();

        class UnityPlayer : JavaClass
        {
            readonly Activity m_Activity = new Activity();
            public override object GetStatic(string fieldName) => fieldName == "currentActivity" ? m_Activity : null;
        }

        public override object Call(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "nsNewClient_Auth": Answer(args, SignIn()); break;
                // (object, method): no web login on this device: failed.
                case "nsNewClient_WebLogin": Answer(args, Reply(0, "info", "no web login")); break;
                // No account service to switch or bind to: cancelled.
                case "nsNewClient_switchAndBindAcc": Answer(args, Reply(0, "info", "")); break;
                // No store to rate in: cancelled (info 0).
                case "nsNewClient_StarRating": Answer(args, Reply(0, "info", 0)); break;
                // No billing service: the purchase fails, nothing is paid.
                case "nsNewClient_BuyProduct": Answer(args, Reply(0, "info", "billing unavailable")); break;
                // The payment page gives no result.
                case "nsNewClient_MycardPurchase": Answer(args, Reply(-99, "info", "no payment service")); break;
                case "nsNewClient_TransferAccount": Answer(args, Reply(0, "info", "no account service")); break;
            }
            return null;
        }

        static Dictionary<string, object> Reply(int code, string key, object value) => new Dictionary<string, object> { ["code"] = code, [key] = value };

        // The local user: made on the first sign-in and kept, so later starts sign in the same user.
        static Dictionary<string, object> SignIn()
        {
            string file = Path.Combine(Application.persistentDataPath, "galletec-user.json");
            Dictionary<string, string> user = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : null;
            if (user == null || !user.ContainsKey("uid") || !user.ContainsKey("token"))
            {
                user = new Dictionary<string, string>
                {
                    ["uid"] = (100000000 + RandomNumberGenerator.GetInt32(900000000)).ToString(),
                    ["token"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                };
                File.WriteAllText(file, JsonSerializer.Serialize(user));
            }
            return new Dictionary<string, object> { ["code"] = 1, ["uid"] = user["uid"], ["name"] = "", ["photo"] = "", ["token"] = user["token"] };
        }

        // As the engine's UnitySendMessage: (object name, method name) are the call's first two arguments; the message
        // reaches the active object of that name on the main loop's next frame.
        static void Answer(object[] args, Dictionary<string, object> reply)
        {
            string objectName = args.Length > 0 ? args[0] as string : null, method = args.Length > 1 ? args[1] as string : null;
            if (objectName == null || method == null) return;
            string json = JsonSerializer.Serialize(reply);
            EngineLoop.PostToMainThread(() => GameObject.Find(objectName)?.SendMessage(method, json, SendMessageOptions.DontRequireReceiver));
        }
    }
}
