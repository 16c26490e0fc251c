// Part of the server stand-in: the exchange (exchangeGetItemList, exchangeGetCurrentItemList, exchangeExecute). What each
// exchange offers, its stock and its price (exchange materials, items, or points: coins or luna) are the exchange master's
// (data/master-exchange.json, tables "exchange" and "exchange_material"); the user's exchange materials and how often
// each offer was taken are kept in data/exchange.json, the points in the user's base.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject ExchangeState(Call call)
        {
            if (!(call.State.Data["exchange"] is JObject state)) call.State.Data["exchange"] = state = new JObject();
            if (!(state["materials"] is JObject)) state["materials"] = new JObject();
            if (!(state["exchanged"] is JObject)) state["exchanged"] = new JObject();
            return state;
        }

        static int ExchangeMaterialOwned(Call call, string id) => (int?)ExchangeState(call)["materials"][id] ?? 0;

        static void AddExchangeMaterial(Call call, string id, int n) => ExchangeState(call)["materials"][id] = ExchangeMaterialOwned(call, id) + n;

        static int ExchangeItemOwned(Call call, string id) =>
            (int?)OwnedList(call, "items").Cast<JObject>().FirstOrDefault(o => (string)o["item_id"] == id)?["quantity"] ?? 0;

        // The user's points by type: SELL_POINT (coins from selling cards) and LUNA are the user's base's.
        static string ExchangePointField(string type) => type == "SELL_POINT" ? "sell_point" : type.ToLowerInvariant();

        static int ExchangePointOwned(Call call, string type) => (int?)User(call)["base"][ExchangePointField(type)] ?? 0;

        static IEnumerable<JObject> Exchanges(Call call)
        {
            ulong now = NowMs();
            JToken rows = null;
            foreach (var file in call.State.Data.Properties())
                if (rows == null && file.Name.StartsWith("master")) rows = file.Value["exchange"];
            return (rows as JArray ?? new JArray()).Cast<JObject>().Where(e =>
                ((ulong?)e["detail"]?["term"]?["start"] ?? 0) <= now && (((ulong?)e["detail"]?["term"]?["end"] ?? 0) == 0 || (ulong)e["detail"]["term"]["end"] > now));
        }

        // The stock left of an offer (the master's stock less what was taken; a master stock below 1 has no limit: -1).
        static int ExchangeStock(Call call, JObject offer)
        {
            int stock = (int?)offer["stock"] ?? 0;
            return stock < 1 ? -1 : Math.Max(0, stock - ((int?)ExchangeState(call)["exchanged"][(string)offer["exchange_item_id"]] ?? 0));
        }

        // One offer as the exchange screens read it: its materials with what the user holds of each (stock).
        static JObject ExchangeOffer(Call call, JObject offer)
        {
            var materials = new JArray();
            var consumptions = offer["consumptions"] as JObject ?? new JObject();
            foreach (JObject m in consumptions["exchange_material"] as JArray ?? new JArray())
                materials.Add(new JObject
                {
                    ["exchange_material_id"] = m["exchange_material_id"], ["quantity"] = m["quantity"], ["stock"] = ExchangeMaterialOwned(call, (string)m["exchange_material_id"]),
                    ["consumption_type"] = "EXCHANGE_MATERIAL", ["type"] = "EXCHANGE_MATERIAL", ["item_id"] = "",
                });
            foreach (JObject m in consumptions["item"] as JArray ?? new JArray())
                materials.Add(new JObject
                {
                    ["exchange_material_id"] = "", ["quantity"] = m["quantity"], ["stock"] = ExchangeItemOwned(call, (string)m["item_id"]),
                    ["consumption_type"] = "ITEM", ["type"] = "ITEM", ["item_id"] = m["item_id"],
                });
            // A coin (SELL_POINT) or luna price: what the user holds of that point.
            foreach (JObject m in consumptions["point"] as JArray ?? new JArray())
                materials.Add(new JObject
                {
                    ["exchange_material_id"] = "", ["quantity"] = m["quantity"], ["stock"] = ExchangePointOwned(call, (string)m["type"]),
                    ["consumption_type"] = "POINT", ["type"] = m["type"], ["item_id"] = "",
                });
            return new JObject
            {
                ["exchange_item_id"] = offer["exchange_item_id"], ["stock"] = ExchangeStock(call, offer), ["monthly_stock"] = -1, ["daily_stock"] = -1, ["materials"] = materials,
            };
        }

        // body {exchange_id}: the offers of one exchange.
        static JToken exchangeGetItemList(Call call)
        {
            var exchange = Exchanges(call).FirstOrDefault(e => (string)e["exchange_id"] == (string)call.Body["exchange_id"]);
            return new JObject { ["list"] = new JArray(((exchange?["exchange_items"] as JArray) ?? new JArray()).Cast<JObject>().Select(o => ExchangeOffer(call, o))) };
        }

        // The offers of every exchange open now.
        static JToken exchangeGetCurrentItemList(Call call) => new JObject
        {
            ["event_list"] = new JArray(Exchanges(call).Select(e => new JObject
            {
                ["exchange_id"] = e["exchange_id"],
                ["list"] = new JArray(((e["exchange_items"] as JArray) ?? new JArray()).Cast<JObject>().Select(o => ExchangeOffer(call, o))),
            })),
        };

        // body {exchange_id, exchange_item_id, amount}: takes the offer `amount` times within its stock, spending its
        // materials (exchange materials and items) and giving its reward each time.
        static JToken exchangeExecute(Call call)
        {
            var exchange = Exchanges(call).FirstOrDefault(e => (string)e["exchange_id"] == (string)call.Body["exchange_id"]);
            var offer = ((exchange?["exchange_items"] as JArray) ?? new JArray()).Cast<JObject>().FirstOrDefault(o => (string)o["exchange_item_id"] == (string)call.Body["exchange_item_id"])
                ?? throw new ApiError(400, "exchange.exchange_limit", "no such exchange offer");
            int amount = (int?)call.Body["amount"] ?? 1;
            int stock = ExchangeStock(call, offer);
            if (amount < 1 || (stock >= 0 && stock < amount)) throw new ApiError(400, "exchange.exchange_limit", "the offer's stock is short");
            var consumptions = new JObject { ["exchange_material"] = new JArray(), ["item"] = new JArray() };
            foreach (JObject m in offer["consumptions"]?["exchange_material"] as JArray ?? new JArray())
            {
                string id = (string)m["exchange_material_id"];
                int n = (int)m["quantity"] * amount;
                if (ExchangeMaterialOwned(call, id) < n) throw new ApiError(400, "exchange_material.limit", "not enough " + id);
                AddExchangeMaterial(call, id, -n);
                ((JArray)consumptions["exchange_material"]).Add(new JObject { ["exchange_material_id"] = id, ["quantity"] = n, ["current"] = ExchangeMaterialOwned(call, id) });
            }
            foreach (JObject m in offer["consumptions"]?["item"] as JArray ?? new JArray())
                ((JArray)consumptions["item"]).Add(GiftSpendItem(call, (string)m["item_id"], (int)m["quantity"] * amount)["item"][0]);
            foreach (JObject m in offer["consumptions"]?["point"] as JArray ?? new JArray())
            {
                string type = (string)m["type"];
                int n = (int)m["quantity"] * amount;
                if (ExchangePointOwned(call, type) < n) throw new ApiError(400, "exchange_material.limit", "not enough " + type);
                User(call)["base"][ExchangePointField(type)] = ExchangePointOwned(call, type) - n;
                if (consumptions["point"] == null) consumptions["point"] = new JArray();
                ((JArray)consumptions["point"]).Add(new JObject { ["type"] = type, ["quantity"] = n, ["current"] = ExchangePointOwned(call, type) });
            }
            var opened = new Dictionary<string, int>();
            for (int k = 0; k < amount; k++)
                GiftGiveRewards(call, offer["reward"]?["normal"] as JObject, opened, new JArray(), new JArray());
            var exchanged = (JObject)ExchangeState(call)["exchanged"];
            exchanged[(string)offer["exchange_item_id"]] = ((int?)exchanged[(string)offer["exchange_item_id"]] ?? 0) + amount;
            var rewards = (JObject)offer["reward"]?.DeepClone() ?? new JObject();
            foreach (var list in (rewards["normal"] as JObject)?.Properties().Select(p => p.Value).OfType<JArray>() ?? Enumerable.Empty<JArray>())
                foreach (JObject r in list)
                    if (r["quantity"] != null) r["quantity"] = r["quantity"].Type == JTokenType.Integer ? (JToken)((int)r["quantity"] * amount) : (float)r["quantity"] * amount;
            return new JObject { ["success"] = true, ["rewards"] = rewards, ["consumptions"] = consumptions };
        }
    }
}
