// Part of the server stand-in: billing. Nothing is ever paid here: a purchase never verifies, so nothing is granted.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // ChargeCheckResponseDto: under the purchase limit (the store itself then answers; its stand-in never pays).
        public static JToken chargeCheck(Call call) => new JObject { ["success"] = true, ["is_monthly_alert"] = false };

        // ChargeAndroidRegisterResponseDto / ChargeAndappRegisterResponseDto: the id of a new, unpaid transaction.
        public static JToken chargeAndroidRegister(Call call) => new JObject { ["tid"] = Guid.NewGuid().ToString("N") };

        public static JToken chargeAndappRegister(Call call) => new JObject { ["tid"] = Guid.NewGuid().ToString("N") };

        // ChargePurchaseResponseDto: no receipt verifies, so the purchase is not paid and grants nothing.
        public static JToken chargePurchase(Call call) => new JObject { ["success"] = false };

        // ChargeRegisterBonusResponseDto: no paid purchase, so no purchase bonus.
        public static JToken chargeRegisterBonus(Call call) => new JObject { ["success"] = false };
    }
}
