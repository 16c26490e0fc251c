// Part of the server stand-in: the API methods of cards, decks, characters and dresses (deck edit, card list, sell,
// enhance, limit break, lock, dressing). Each changes State.Data["user"] as the game's rules imply; the game reads the
// changed user data back through the user* methods its connections queue after them.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JArray OwnedList(Call call, string name)
        {
            if (!(User(call)[name] is JArray list)) User(call)[name] = list = new JArray();
            return list;
        }

        static JObject OwnedCard(Call call, string userCardId) =>
            OwnedList(call, "cards").OfType<JObject>().FirstOrDefault(c => (string)c["user_card_id"] == userCardId)
            ?? throw new ApiError(400, "proteus.parameter_invalid", "no card " + userCardId);

        static JObject OwnedCharacter(Call call, string characterId) =>
            OwnedList(call, "characters").OfType<JObject>().FirstOrDefault(c => (string)c["character_id"] == characterId)
            ?? throw new ApiError(400, "proteus.parameter_invalid", "no character " + characterId);

        static JObject MasterCard(Call call, JObject card) => MasterRow(call, "card", "card_id", (string)card["card_id"]) ?? new JObject();

        // A new card's skill levels, as the game's SkillsInfo.GetFirstSkillLevelList counts them: 1 for each skill its card
        // master has, 0 for none.
        static JObject FirstSkillLevels(Call call, string cardId)
        {
            var skills = MasterRow(call, "card", "card_id", cardId)?["skills"];
            return new JObject(new[] { "skill1", "skill2", "skill3" }.Select(k => new JProperty(k, string.IsNullOrEmpty((string)skills?[k]) ? 0 : 1)));
        }

        // The settings master's value of a key, else the game's own default (GameDefine reads them the same way).
        static int SettingInt(Call call, string key, int fallback)
        {
            var row = MasterRow(call, "settings", "key", key);
            return (int?)row?["int_value"] ?? fallback;
        }

        // The exp each level starts at for a rarity (master card_exp), as CardExpDefine reads it.
        static List<int> CardExpTable(Call call, int rarity) =>
            (MasterRow(call, "card_exp", "rarity", rarity.ToString())?["levels"] as JArray ?? new JArray())
            .Select(l => (int)l["exp"]).ToList();

        // GameDefine.MAX_CARD_LEVEL: the level cap by rarity and phase.
        static int CardMaxLevel(int rarity, int phase) => GameDefine.MAX_CARD_LEVEL[Math.Clamp(rarity, 1, 4)][Math.Clamp(phase, 0, GameDefine.MAX_CARD_PHASE)];

        // CardExpDefine.GetLevel: the count of level thresholds the exp has reached, within the phase's cap (exp stops there).
        static void AddCardExp(Call call, JObject card, int rarity, int exp)
        {
            var table = CardExpTable(call, rarity);
            int cap = Math.Min(CardMaxLevel(rarity, (int)card["phase"]), Math.Max(table.Count, 1));
            int total = (int)card["exp"] + exp;
            if (table.Count >= cap) total = Math.Min(total, table[cap - 1]);
            int level = table.Count(t => t <= total);
            card["exp"] = total;
            card["level"] = Math.Max(1, Math.Min(level, cap));
            card["time"] = card["time"] ?? new JObject();
            card["time"]["update"] = NowMs();
        }

        static void GainLuna(Call call, int luna)
        {
            var b = (JObject)User(call)["base"];
            if ((int)b["luna"] + luna < 0) throw new ApiError(400, "proteus.parameter_invalid", "not enough luna");
            b["luna"] = (int)b["luna"] + luna;
        }

        static void GainItem(Call call, string itemId, int quantity)
        {
            var items = OwnedList(call, "items");
            var owned = items.OfType<JObject>().FirstOrDefault(i => (string)i["item_id"] == itemId);
            int have = (int?)owned?["quantity"] ?? 0;
            if (have + quantity < 0) throw new ApiError(400, "item.not_have", "not enough " + itemId);
            if (owned == null) items.Add(owned = new JObject { ["item_id"] = itemId, ["time"] = new JObject { ["create"] = NowMs() } });
            owned["quantity"] = have + quantity;
            owned["time"]["update"] = NowMs();
        }

        // Cards in any deck can't be sold or used up.
        static bool InDeck(Call call, string userCardId) =>
            (User(call)["deck"] as JObject ?? new JObject()).Properties().Where(p => p.Value is JObject)
            .SelectMany(p => p.Value["cards"] as JArray ?? new JArray())
            .Any(slot => (string)slot["main"]?["user_card_id"] == userCardId ||
                         (slot["sub"] as JArray ?? new JArray()).Any(s => (string)s["user_card_id"] == userCardId));

        static JObject RemoveMaterialCard(Call call, string userCardId)
        {
            var card = OwnedCard(call, userCardId);
            if ((bool?)card["locked"] == true || InDeck(call, userCardId))
                throw new ApiError(400, "proteus.parameter_invalid", "card " + userCardId + " is locked or in a deck");
            card.Remove();
            return card;
        }

        // body {name, cards: [{main: user_card_id, sub: [user_card_id]}]}: the deck's slots as the user's cards.
        static JToken deckSet(Call call)
        {
            string name = (string)call.Body["name"];
            JObject Slot(string id) => string.IsNullOrEmpty(id) ? null : new JObject { ["user_card_id"] = id, ["card_id"] = OwnedCard(call, id)["card_id"] };
            var cards = new JArray();
            foreach (var slot in call.Body["cards"] as JArray ?? new JArray())
                cards.Add(new JObject
                {
                    ["main"] = Slot((string)slot["main"]),
                    ["sub"] = new JArray((slot["sub"] as JArray ?? new JArray()).Select(s => Slot((string)s)).Where(s => s != null)),
                });
            var deck = (JObject)User(call)["deck"];
            deck[name] = new JObject { ["cards"] = cards, ["time"] = new JObject { ["update"] = NowMs() } };
            return new JObject { ["success"] = true };
        }

        // body {name}: the deck in use.
        static JToken deckSelect(Call call)
        {
            string name = (string)call.Body["name"];
            var deck = (JObject)User(call)["deck"];
            if (!(deck[name] is JObject)) throw new ApiError(400, "proteus.parameter_invalid", "no deck " + name);
            deck["current"] = name;
            return new JObject { ["success"] = true };
        }

        // body {user_card_ids, price, is_sell_point}: the cards leave the user; luna by CardSellDisplay.CalcSellPrice
        // (settings card.price_coefficient.<rarity>: initial + (level - 1) * rate), or the cards' sell points.
        static JToken cardSell(Call call)
        {
            bool isPoint = (bool?)call.Body["is_sell_point"] ?? false;
            int value = 0;
            foreach (string id in call.Body["user_card_ids"] as JArray ?? new JArray())
            {
                var card = RemoveMaterialCard(call, id);
                var master = MasterCard(call, card);
                int rarity = (int?)master["rarity"] ?? 1;
                if (isPoint) { value += (int?)master["sell_point"] ?? 0; continue; }
                int[] initial = { 500, 1000, 10000, 50000 }, rate = { 7, 11, 45, 80 };
                if (rarity >= 1 && rarity <= 4)
                    value += SettingInt(call, $"card.price_coefficient.{rarity}.initial_price", initial[rarity - 1])
                           + ((int)card["level"] - 1) * SettingInt(call, $"card.price_coefficient.{rarity}.increase_rate", rate[rarity - 1]);
            }
            var b = (JObject)User(call)["base"];
            string field = isPoint ? "sell_point" : "luna";
            b[field] = ((int?)b[field] ?? 0) + value;
            var point = new JObject { ["type"] = isPoint ? "SELL_POINT" : "LUNA", ["quantity"] = value, ["current"] = b[field] };
            return new JObject { ["rewards"] = new JObject { ["normal"] = new JObject { ["point"] = new JArray(point) } } };
        }

        // body {base, materials: user_card_ids}: the materials are used up; the base card gains
        // CardDisplayUtil.CalcGainEnhanceExp of each (the exp its level starts at * coefficient + initial exp, by rarity).
        static JToken cardEnhanceByCard(Call call)
        {
            var card = OwnedCard(call, (string)call.Body["base"]);
            var before = card.DeepClone();
            int[] initial = { 100, 300, 1500, 1800 }, coef = { 500, 600, 840, 1344 };
            int exp = 0;
            foreach (string id in call.Body["materials"] as JArray ?? new JArray())
            {
                var material = RemoveMaterialCard(call, id);
                int rarity = (int?)MasterCard(call, material)["rarity"] ?? 1, r = Math.Clamp(rarity, 1, 4) - 1;
                var table = CardExpTable(call, rarity);
                int level = (int)material["level"];
                int start = table.Count >= level && level >= 1 ? table[level - 1] : 0;
                exp += (int)Math.Round(start * SettingInt(call, $"card.enhance_exp_coefficient.{r + 1}.material_coefficient", coef[r]) / 10000f
                                       + SettingInt(call, $"card.enhance_exp_coefficient.{r + 1}.initial_exp", initial[r]), MidpointRounding.ToEven);
            }
            AddCardExp(call, card, (int?)MasterCard(call, card)["rarity"] ?? 1, exp);
            return new JObject { ["success_type"] = "SUCCESS", ["before"] = before, ["after"] = card.DeepClone() };
        }

        // body {base, items: one item id per unit}: each unit is used up and gives its master effect.exp.
        static JToken cardEnhanceByItem(Call call)
        {
            var card = OwnedCard(call, (string)call.Body["base"]);
            var before = card.DeepClone();
            int exp = 0;
            var used = new Dictionary<string, int>();
            foreach (string id in call.Body["items"] as JArray ?? new JArray())
            {
                GainItem(call, id, -1);
                exp += (int?)MasterRow(call, "item", "item_id", id)?["effect"]?["exp"] ?? 0;
                used[id] = used.GetValueOrDefault(id) + 1;
            }
            AddCardExp(call, card, (int?)MasterCard(call, card)["rarity"] ?? 1, exp);
            var items = new JArray(used.Select(u => new JObject
            {
                ["item_id"] = u.Key, ["quantity"] = u.Value,
                ["current"] = OwnedList(call, "items").First(i => (string)i["item_id"] == u.Key)["quantity"],
            }));
            return new JObject
            {
                ["success_type"] = "SUCCESS", ["before"] = before, ["after"] = card.DeepClone(),
                ["consumptions"] = new JObject { ["item"] = items },
            };
        }

        // body {base}: the next phase, for what the card's card_material row asks at its phase (items and luna).
        static JToken cardLimitbreak(Call call)
        {
            var card = OwnedCard(call, (string)call.Body["base"]);
            var master = MasterCard(call, card);
            int phase = (int)card["phase"];
            var material = MasterRow(call, "card_material", "card_material_id", (string)master["material"]);
            var consumptions = material?["phase"]?[phase]?["consumptions"] as JObject;
            if (phase >= GameDefine.MAX_CARD_PHASE || consumptions == null) throw new ApiError(400, "proteus.parameter_invalid", "no limit break for " + card["user_card_id"]);
            var before = card.DeepClone();
            var used = new JObject { ["item"] = new JArray(), ["point"] = new JArray() };
            foreach (var item in consumptions["item"] as JArray ?? new JArray())
            {
                GainItem(call, (string)item["item_id"], -(int)item["quantity"]);
                ((JArray)used["item"]).Add(new JObject { ["item_id"] = item["item_id"], ["quantity"] = item["quantity"],
                    ["current"] = OwnedList(call, "items").First(i => (string)i["item_id"] == (string)item["item_id"])["quantity"] });
            }
            foreach (var point in consumptions["point"] as JArray ?? new JArray())
                if ((string)point["type"] == "LUNA")
                {
                    GainLuna(call, -(int)point["quantity"]);
                    ((JArray)used["point"]).Add(new JObject { ["type"] = "LUNA", ["quantity"] = point["quantity"], ["current"] = User(call)["base"]["luna"] });
                }
            card["phase"] = phase + 1;
            card["time"]["update"] = NowMs();
            return new JObject { ["before"] = before, ["after"] = card.DeepClone(), ["consumptions"] = used };
        }

        // body {user_card_id, lock}.
        static JToken cardChangeStatus(Call call)
        {
            OwnedCard(call, (string)call.Body["user_card_id"])["locked"] = (bool)call.Body["lock"];
            return new JObject { ["success"] = true };
        }

        // body {user_id, user_card_id}: a card of the user or of another user the user's data names (a friend's or
        // supporter's card in data/home.json).
        static JToken cardGet(Call call)
        {
            string id = (string)call.Body["user_card_id"];
            if ((string)User(call)["base"]["user_id"] == (string)call.Body["user_id"]) return OwnedCard(call, id).DeepClone();
            var found = (call.State.Data["home"] ?? new JObject()).SelectTokens("$..[?(@.user_card_id == '" + id.Replace("'", "") + "')]")
                .OfType<JObject>().FirstOrDefault(c => c["card_id"] != null);
            if (found == null) throw new ApiError(404, "proteus.parameter_invalid", "no card " + id);
            var card = (JObject)found.DeepClone();
            card["level"] = card["level"] ?? 1; card["exp"] = card["exp"] ?? 0; card["phase"] = card["phase"] ?? 0;
            card["skill_levels"] = card["skill_levels"] ?? FirstSkillLevels(call, (string)card["card_id"]);
            return card;
        }

        // body {character_id}: the character's new story is seen.
        static JToken characterMark(Call call)
        {
            OwnedCharacter(call, (string)call.Body["character_id"])["has_new_character_story"] = false;
            return new JObject { ["success"] = true };
        }

        // body {character_id, dresses: [{dress_type, dress_id}]}: the character wears them (owned dresses only).
        static JToken characterSetDress(Call call)
        {
            var character = OwnedCharacter(call, (string)call.Body["character_id"]);
            var owned = OwnedList(call, "dresses").Select(d => (string)d["dress_id"]).ToHashSet();
            var dresses = new JArray();
            foreach (var d in call.Body["dresses"] as JArray ?? new JArray())
            {
                if (!owned.Contains((string)d["dress_id"])) throw new ApiError(400, "dress.not_have", "no dress " + d["dress_id"]);
                dresses.Add(new JObject { ["dress_type"] = d["dress_type"], ["dress_id"] = d["dress_id"] });
            }
            character["dresses"] = dresses;
            return new JObject { ["success"] = true };
        }

        // body {character_id}: the character's new dresses are seen.
        static JToken dressMark(Call call)
        {
            OwnedCharacter(call, (string)call.Body["character_id"])["has_new_dress"] = false;
            return new JObject { ["success"] = true };
        }
    }
}
