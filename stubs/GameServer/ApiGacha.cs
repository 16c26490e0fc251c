// Part of the server stand-in: the API methods of the gacha screens (gachaList, gachaGet, gachaDraw, gachaAppearanceRate)
// and of an event's box gacha (boxgachaGet, boxgachaGetAppearanceList, boxgachaDraw, boxgachaProceed).
// The series on sale, their slots (draws per pull, consumptions), banners and card rates stand in data/gacha.json; the
// names the screens show in the masters "gacha_series" and "gacha" (data/master-gacha.json). A draw picks cards by the
// series' rates, spends the slot's quartz or item and gives the cards to State.Data["user"] (new user cards, album).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JArray GachaSeriesRows(Call call) => call.State.Data["gacha"]?["series"] as JArray ?? new JArray();

        static JObject GachaSeriesRow(Call call, string seriesId) =>
            GachaSeriesRows(call).OfType<JObject>().FirstOrDefault(s => (string)s["gacha_series_id"] == seriesId)
            ?? throw new ApiError(404, "not_found", "no gacha series " + seriesId);

        static JObject GachaOwnedItem(Call call, string itemId) =>
            (User(call)["items"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(i => (string)i["item_id"] == itemId);

        // The slot's cost: quartz (earned and paid together), paid_quartz (paid only) or an item (UserGachaSlotInfo's price).
        static (string kind, int cost, string itemId) GachaCost(JObject slot)
        {
            var c = slot["consumptions"];
            if (c?["item"] is JArray item && item.Count > 0) return ("item", (int)item[0]["quantity"], (string)item[0]["item_id"]);
            if (c?["paid_quartz"] is JArray paid && paid.Count > 0) return ("paid_quartz", (int)paid[0]["quantity"], null);
            if (c?["quartz"] is JArray quartz && quartz.Count > 0) return ("quartz", (int)quartz[0]["quantity"], null);
            return ("none", 0, null);
        }

        // GachaErrCode: whether the user holds what the slot costs.
        static string GachaErrCode(Call call, JObject slot)
        {
            var (kind, cost, itemId) = GachaCost(slot);
            var quartz = User(call)["quartz"];
            int paid = (int?)quartz?["paid"] ?? 0, earned = (int?)quartz?["earned"] ?? 0;
            switch (kind)
            {
                case "item": return ((int?)GachaOwnedItem(call, itemId)?["quantity"] ?? 0) >= cost ? "NONE" : "ITEM_INSUFFICIENT";
                case "paid_quartz": return paid >= cost ? "NONE" : "QUARTZ_INSUFFICIENT";
                case "quartz": return paid + earned >= cost ? "NONE" : "QUARTZ_INSUFFICIENT";
                default: return "NONE";
            }
        }

        // A slot as the list/get/draw answers show it (GachaListNormalGachasResponseData and its kin).
        static JObject GachaSlot(Call call, JObject slot) => new JObject
        {
            ["gacha_id"] = slot["gacha_id"],
            ["err_code"] = GachaErrCode(call, slot),
            ["draw_count"] = slot["draw_count"],
            ["consumptions"] = slot["consumptions"]?.DeepClone() ?? new JObject(),
            ["draw_remain_count"] = 0,
            ["additional_box_gacha_history"] = new JArray(),
        };

        // body {}: the normal series on sale with their banners and slots; no arena gacha.
        static JToken gachaList(Call call) => new JObject
        {
            ["normal"] = new JArray(GachaSeriesRows(call).OfType<JObject>().Select(s => new JObject
            {
                ["gacha_series_id"] = s["gacha_series_id"],
                ["banners"] = BannersOnServer(s["banners"]),
                ["gachas"] = new JArray(((JArray)s["gachas"]).OfType<JObject>().Select(g => GachaSlot(call, g))),
            })),
            ["arena"] = new JArray(),
        };

        // body {gacha_series_id}: one series as it stands now (after a draw).
        static JToken gachaGet(Call call)
        {
            var s = GachaSeriesRow(call, (string)call.Body["gacha_series_id"]);
            return new JObject
            {
                ["gacha_series_id"] = s["gacha_series_id"],
                ["banners"] = BannersOnServer(s["banners"]),
                ["gachas"] = new JArray(((JArray)s["gachas"]).OfType<JObject>().Select(g => GachaSlot(call, g))),
            };
        }

        // body {gacha_series_id, is_fixed_reward}: the series' cards by rarity (rarity_1..4), each with its rate in percent.
        static JToken gachaAppearanceRate(Call call)
        {
            var s = GachaSeriesRow(call, (string)call.Body["gacha_series_id"]);
            var rates = new JObject();
            foreach (JObject r in s["rates"] as JArray ?? new JArray())
            {
                int rarity = (int?)MasterRow(call, "card", "card_id", (string)r["card_id"])?["rarity"] ?? 1;
                string key = "rarity_" + Math.Clamp(rarity, 1, 4);
                if (!(rates[key] is JObject group)) rates[key] = group = new JObject { ["probability"] = "0", ["cards"] = new JArray() };
                group["probability"] = (double.Parse((string)group["probability"]) + (double)r["rate"]).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
                ((JArray)group["cards"]).Add(new JObject { ["card_id"] = r["card_id"], ["probability"] = ((double)r["rate"]).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture), ["appearance_type"] = "NORMAL" });
            }
            return new JObject
            {
                ["gacha_series"] = new JObject { ["gacha_series_id"] = s["gacha_series_id"], ["is_fixed_reward"] = call.Body["is_fixed_reward"] ?? false },
                ["appearance_rate"] = rates,
            };
        }

        // body {gacha_series_id, gacha_id, draw_count}: spends the slot's cost (quartz: earned first, then paid), draws
        // draw_count cards by the series' rates and gives them to the user as new cards.
        static JToken gachaDraw(Call call)
        {
            var s = GachaSeriesRow(call, (string)call.Body["gacha_series_id"]);
            var slot = ((JArray)s["gachas"]).OfType<JObject>().FirstOrDefault(g => (string)g["gacha_id"] == (string)call.Body["gacha_id"]
                && (int)g["draw_count"] == (int)call.Body["draw_count"]) ?? throw new ApiError(404, "not_found", "no gacha " + call.Body["gacha_id"]);
            var user = User(call);
            var cards = user["cards"] as JArray ?? (JArray)(user["cards"] = new JArray());
            int count = (int)slot["draw_count"];
            if (cards.Count + count > ((int?)user["base"]?["card_limit"] ?? 100))
                throw new ApiError(400, "card.limit", "the card box is full");

            var (kind, cost, itemId) = GachaCost(slot);
            var quartz = (JObject)(user["quartz"] ?? (user["quartz"] = new JObject { ["paid"] = 0, ["earned"] = 0 }));
            int paid = (int?)quartz["paid"] ?? 0, earned = (int?)quartz["earned"] ?? 0;
            JObject item = null;
            ulong now = NowMs();
            switch (kind)
            {
                case "item":
                    item = GachaOwnedItem(call, itemId);
                    if (((int?)item?["quantity"] ?? 0) < cost) throw new ApiError(400, "item.not_have", "not enough " + itemId);
                    item["quantity"] = (int)item["quantity"] - cost;
                    item["time"] = new JObject { ["create"] = item["time"]?["create"] ?? now, ["update"] = now };
                    break;
                case "paid_quartz":
                    if (paid < cost) throw new ApiError(400, "insufficient", "not enough paid quartz");
                    quartz["paid"] = paid - cost;
                    break;
                case "quartz":
                    if (paid + earned < cost) throw new ApiError(400, "insufficient", "not enough quartz");
                    quartz["earned"] = earned - Math.Min(earned, cost);
                    quartz["paid"] = paid - (cost - Math.Min(earned, cost));
                    break;
            }

            var pool = (s["rates"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            double total = pool.Sum(r => (double)r["rate"]);
            var album = user["album_cards"] as JArray ?? (JArray)(user["album_cards"] = new JArray());
            int nextId = cards.OfType<JObject>().Select(c => int.TryParse(((string)c["user_card_id"] ?? "").TrimStart('u', 'c'), out int n) ? n : 0)
                .DefaultIfEmpty(0).Max() + 1;
            var drawn = new JArray();
            for (int i = 0; i < count; i++)
            {
                double roll = Random.Shared.NextDouble() * total;
                var pick = pool.FirstOrDefault(r => (roll -= (double)r["rate"]) < 0) ?? pool.Last();
                string cardId = (string)pick["card_id"];
                bool isNew = !album.Any(a => (string)a["card_id"] == cardId);
                if (isNew) album.Add(new JObject { ["card_id"] = cardId, ["time"] = now });
                cards.Add(new JObject
                {
                    ["user_card_id"] = "uc" + (nextId++).ToString("0000"),
                    ["card_id"] = cardId,
                    ["exp"] = 0,
                    ["level"] = 1,
                    ["phase"] = 0,
                    ["locked"] = false,
                    ["skill_levels"] = FirstSkillLevels(call, cardId),
                    ["time"] = new JObject { ["create"] = now, ["update"] = now },
                });
                drawn.Add(new JObject { ["card_id"] = cardId, ["is_new_card"] = isNew, ["is_bonus"] = false });
            }

            var next = GachaSlot(call, slot);
            next["gacha_series_id"] = s["gacha_series_id"];
            return new JObject
            {
                ["gacha_id"] = slot["gacha_id"],
                ["result"] = new JObject { ["cards"] = drawn, ["others"] = new JArray() },
                ["new_dresses"] = new JArray(),
                ["new_characters"] = new JArray(),
                ["remaining_point"] = new JObject
                {
                    ["quartz"] = new JObject { ["paid"] = quartz["paid"], ["earned"] = quartz["earned"] },
                    ["item"] = item == null ? null : new JObject { ["item_id"] = item["item_id"], ["quantity"] = item["quantity"], ["time"] = item["time"].DeepClone() },
                },
                ["next_gacha"] = next,
                ["is_upper_limit"] = false,
                ["additional_reward"] = new JObject(),
                ["additional_box_gacha_reward"] = new JObject(),
            };
        }

        // A box gacha group (data/gacha.json "box_gachas"): boxes drawn in turn, each a stock of prizes paid with an
        // exchange material. What is left of each box and which box is open are kept in State.Data["gacha"]["box_state"].
        static JObject BoxGroup(Call call, string groupId) =>
            (call.State.Data["gacha"]?["box_gachas"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(g => (string)g["box_gacha_group_id"] == groupId)
            ?? throw new ApiError(404, "not_found", "no box gacha " + groupId);

        static JObject BoxGroupOf(Call call, string boxId) =>
            (call.State.Data["gacha"]?["box_gachas"] as JArray ?? new JArray()).OfType<JObject>()
            .FirstOrDefault(g => ((JArray)g["boxes"]).Any(b => (string)b["box_gacha_id"] == boxId)) ?? throw new ApiError(404, "not_found", "no box " + boxId);

        static JObject BoxState(Call call, JObject group)
        {
            var gacha = (JObject)call.State.Data["gacha"];
            var all = gacha["box_state"] as JObject ?? (JObject)(gacha["box_state"] = new JObject());
            string id = (string)group["box_gacha_group_id"];
            return all[id] as JObject ?? (JObject)(all[id] = new JObject { ["index"] = 0, ["drawn"] = new JObject() });
        }

        // The prizes of a box as the screens read them: stock, how many were drawn, what is left.
        static JArray BoxPrizes(Call call, JObject group, JObject box)
        {
            var drawn = BoxState(call, group)["drawn"][(string)box["box_gacha_id"]] as JArray;
            var list = new JArray();
            int i = 0;
            foreach (JObject p in (JArray)box["prizes"])
            {
                int got = (int?)drawn?[i++] ?? 0;
                list.Add(new JObject { ["quantity"] = p["quantity"], ["draw_count"] = got, ["remaining"] = (int)p["quantity"] - got, ["priority"] = p["priority"] ?? 1, ["reward"] = p["reward"].DeepClone() });
            }
            return list;
        }

        // A box may be left once its special prizes (priority above 1) are drawn, or when it is empty: for the next one, or,
        // the last box, to have it refilled (the game's "Refill box").
        static bool BoxMayLeave(JArray prizes) => prizes.All(p => (int)p["priority"] <= 1 || (int)p["remaining"] == 0);

        static bool BoxIsNext(JObject group, int index, JArray prizes) => index + 1 < ((JArray)group["boxes"]).Count && BoxMayLeave(prizes);

        // body {box_gacha_group_id}: the open box; its round counted from 1, as the game reads it (the last is num_of_gacha).
        static JToken boxgachaGet(Call call)
        {
            var group = BoxGroup(call, (string)call.Body["box_gacha_group_id"]);
            int index = (int)BoxState(call, group)["index"];
            var box = (JObject)group["boxes"][index];
            var prizes = BoxPrizes(call, group, box);
            string material = (string)group["exchange_material_id"];
            return new JObject
            {
                ["current_box_gacha_id"] = box["box_gacha_id"],
                ["draw_limit"] = prizes.Sum(p => (int)p["remaining"]),
                ["image_path"] = box["image_path"] ?? "",
                ["is_next"] = BoxIsNext(group, index, prizes),
                ["is_reset"] = false,
                ["num_of_gacha"] = ((JArray)group["boxes"]).Count,
                ["current_gacha_index"] = index + 1,
                ["term"] = group["term"]?.DeepClone() ?? new JObject { ["start"] = 0, ["end"] = 0 },
                ["prize_list"] = prizes,
                ["consumption"] = new JObject
                {
                    ["exchange_material_id"] = material,
                    ["quantity"] = group["quantity"],
                    ["possession_count"] = ExchangeMaterialOwned(call, material),
                    ["consumption_display_name"] = group["consumption_display_name"] ?? material,
                },
            };
        }

        // body {box_gacha_group_id}: every box of the group with its prizes.
        static JToken boxgachaGetAppearanceList(Call call)
        {
            var group = BoxGroup(call, (string)call.Body["box_gacha_group_id"]);
            return new JObject
            {
                ["list"] = new JArray(((JArray)group["boxes"]).OfType<JObject>().Select(b => new JObject
                {
                    ["box_gacha_id"] = b["box_gacha_id"],
                    ["prize_list"] = BoxPrizes(call, group, b),
                })),
            };
        }

        // body {box_gacha_id, draw_count}: draws prizes from what is left of the open box (each item left equally likely),
        // spends the material (quantity per draw) and gives the prizes to the user.
        static JToken boxgachaDraw(Call call)
        {
            string boxId = (string)call.Body["box_gacha_id"];
            var group = BoxGroupOf(call, boxId);
            var state = BoxState(call, group);
            int index = (int)state["index"];
            var box = (JObject)group["boxes"][index];
            if ((string)box["box_gacha_id"] != boxId) throw new ApiError(400, "invalid", "box " + boxId + " is not open");
            int count = (int)call.Body["draw_count"];
            string material = (string)group["exchange_material_id"];
            int cost = (int)group["quantity"] * count;
            var prizes = BoxPrizes(call, group, box);
            if (count < 1 || count > prizes.Sum(p => (int)p["remaining"])) throw new ApiError(400, "invalid", "cannot draw " + count);
            if (ExchangeMaterialOwned(call, material) < cost) throw new ApiError(400, "exchange_material.limit", "not enough " + material);
            AddExchangeMaterial(call, material, -cost);

            var drawn = state["drawn"][boxId] as JArray ?? (JArray)(state["drawn"][boxId] = new JArray(prizes.Select(p => 0)));
            var normal = new JObject();
            for (int n = 0; n < count; n++)
            {
                int roll = Random.Shared.Next(prizes.Sum(p => (int)p["remaining"]));
                int i = 0;
                while ((roll -= (int)prizes[i]["remaining"]) >= 0) i++;
                prizes[i]["remaining"] = (int)prizes[i]["remaining"] - 1;
                drawn[i] = (int)drawn[i] + 1;
                foreach (var kind in ((JObject)prizes[i]["reward"]["normal"]).Properties())
                    foreach (var r in (JArray)kind.Value)
                        (normal[kind.Name] as JArray ?? (JArray)(normal[kind.Name] = new JArray())).Add(r.DeepClone());
            }
            GiftGiveRewards(call, normal, new Dictionary<string, int>(), new JArray(), new JArray());
            return new JObject
            {
                ["is_empty"] = prizes.All(p => (int)p["remaining"] == 0),
                ["is_next"] = BoxIsNext(group, index, prizes),
                ["rewards"] = new JObject { ["normal"] = normal },
                ["gift"] = new JObject(),
                ["consumptions"] = new JObject { ["exchange_material"] = new JArray(new JObject
                {
                    ["exchange_material_id"] = material, ["quantity"] = cost, ["current"] = ExchangeMaterialOwned(call, material),
                }) },
            };
        }

        // body {box_gacha_id}: the open box is left for the next one, the last one refilled (when it may be left).
        static JToken boxgachaProceed(Call call)
        {
            string boxId = (string)call.Body["box_gacha_id"];
            var group = BoxGroupOf(call, boxId);
            var state = BoxState(call, group);
            int index = (int)state["index"];
            var box = (JObject)group["boxes"][index];
            if ((string)box["box_gacha_id"] != boxId || !BoxMayLeave(BoxPrizes(call, group, box)))
                throw new ApiError(400, "invalid", "box " + boxId + " cannot be left yet");
            if (index + 1 < ((JArray)group["boxes"]).Count) state["index"] = index + 1;
            else ((JObject)state["drawn"]).Remove(boxId);
            return new JObject { ["success"] = true };
        }
    }
}
