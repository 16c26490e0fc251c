// Part of the server stand-in: invitations (invitationGet, invitationGetRegistrationStatus, invitationRegister). The user's
// own code is user.base.invitation_id; State.Data["invitation"] (data/invitation.json) keeps how many registered with it,
// the code the user registered (once), the other users' codes with their limits, and the quartz a registration gives.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Invitation(Call call) => (JObject)call.State.Data["invitation"];

        // {} → {invitation_id, invitation_count, banners}.
        static JToken invitationGet(Call call) => new JObject
        {
            ["invitation_id"] = User(call)["base"]["invitation_id"],
            ["invitation_count"] = Invitation(call)["invitation_count"],
            ["banners"] = new JArray(),
        };

        // {} → {already_registered}.
        static JToken invitationGetRegistrationStatus(Call call) =>
            new JObject { ["already_registered"] = Invitation(call)["registered_code"]?.Type == JTokenType.String };

        // {invitation_code} → {success}: registers another user's code once; the inviter's count goes up and the user
        // earns reward_quartz.
        static JToken invitationRegister(Call call)
        {
            var inv = Invitation(call);
            string code = (string)call.Body["invitation_code"];
            if (inv["registered_code"]?.Type == JTokenType.String) throw new ApiError(400, "invitation.already_registered", "an invitation code is registered already");
            if (code == (string)User(call)["base"]["invitation_id"]) throw new ApiError(400, "invitation.self", "this is your own invitation code");
            var inviter = inv["codes"].FirstOrDefault(c => (string)c["invitation_id"] == code);
            if (inviter == null) throw new ApiError(404, "not_found", "No user has this invitation code.");
            if ((int)inviter["invitation_count"] >= (int)inviter["limit"]) throw new ApiError(400, "invitation.limit", "this code reached its limit");
            inviter["invitation_count"] = (int)inviter["invitation_count"] + 1;
            inv["registered_code"] = code;
            var quartz = User(call)["quartz"];
            quartz["earned"] = (int)quartz["earned"] + (int)inv["reward_quartz"];
            return new JObject { ["success"] = true };
        }
    }
}
