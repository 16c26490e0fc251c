// Part of the server stand-in: the quartz shop's lists (userPackageInfo, userPurchaseList) from data/shop.json: the
// packages and the quartz packs on sale. Buying one goes through billing (ApiCharge.cs), which is never paid.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JToken userPackageInfo(Call call) => new JObject { ["package_data"] = call.State.Data["shop"]?["packages"]?.DeepClone() ?? new JArray() };

        static JToken userPurchaseList(Call call) => new JObject { ["purchase_data"] = call.State.Data["shop"]?["purchases"]?.DeepClone() ?? new JArray() };
    }
}
