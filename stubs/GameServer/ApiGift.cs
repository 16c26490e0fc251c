// Part of the server stand-in: the gift box (giftSortList, giftOpen, giftHistory), the mission rewards (missionProceed,
// missionProvideRewards), item use (itemUse) and the quartz shop (shopStamina, shopBp, shopExpandCard, shopRevive).
// Gifts and missions live in data/home.json; what they give goes to the user (data/user.json at start); shop prices
// come from the shop master (data/master-shop.json, table "shop_item").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // Gives the normal rewards to the user; adds what was given to `opened` (by GiftOpenedType) and the dresses and
        // characters the user did not have to `newDresses` / `newCharacters`.
        static void GiftGiveRewards(Call call, JObject normal, Dictionary<string, int> opened, JArray newDresses, JArray newCharacters)
        {
            // A null rewards object gives nothing and leaves the tallies untouched;
            // missionProvideRewards passes null when a mission's master row or its normal rewards
            // are missing.
            if (normal == null) return;
            var user = User(call);
            var b = (JObject)user["base"];
            ulong now = NowMs();
            // Tallies the amount given per type across the whole call, since giftOpen and
            // missionProvideRewards pass one dictionary for all their gifts. For example, quartz
            // rewards of 50 and 30 give opened["QUARTZ"] = 80.
            void Add(string type, int n) => opened[type] = (opened.TryGetValue(type, out int had) ? had : 0) + n;
            // Each reward list is optional and a missing one reads as empty. Quartz always goes to
            // the earned pool, never to paid.
            foreach (JObject q in normal["quartz"] as JArray ?? new JArray())
            {
                user["quartz"]["earned"] = (int)user["quartz"]["earned"] + (int)q["quantity"];
                Add("QUARTZ", (int)q["quantity"]);
            }
            foreach (JObject p in normal["point"] as JArray ?? new JArray())
            {
                // The quantity is read through float, so a stored 2.7 gives 2.
                int n = (int)(float)p["quantity"];
                string type = (string)p["type"];
                // Stamina and BP rewards are added without a cap at their max and are tallied as
                // OTHER. A point type not listed here is only tallied and goes to no field.
                if (type == "LUNA") { b["luna"] = (int)b["luna"] + n; Add("LUNA", n); }
                else if (type == "SUPPORT") { b["support_point"] = (int)b["support_point"] + n; Add("SUPPORT", n); }
                else if (type == "STAMINA") { var st = Stamina(call); st["current"] = (int)st["current"] + n; Add("OTHER", n); }
                else if (type == "BP") { b["bp"]["current"] = (int)b["bp"]["current"] + n; Add("OTHER", n); }
                else Add("OTHER", n);
            }
            foreach (JObject i in normal["item"] as JArray ?? new JArray())
            {
                string id = (string)i["item_id"];
                int n = (int)i["quantity"];
                // An item the user does not own gets a new entry with quantity 0 first, so both
                // cases share the addition below.
                var owned = OwnedList(call, "items").Cast<JObject>().FirstOrDefault(o => (string)o["item_id"] == id);
                if (owned == null) OwnedList(call, "items").Add(owned = new JObject { ["item_id"] = id, ["quantity"] = 0, ["time"] = new JObject { ["create"] = now, ["update"] = now } });
                owned["quantity"] = (int)owned["quantity"] + n;
                owned["time"]["update"] = now;
                // The item is tallied as GACHA_TICKET when its master effect category says so,
                // otherwise as ITEM; this includes items missing from the item master.
                Add((string)MasterRow(call, "item", "item_id", id)?["effect"]?["category"] == "GACHA_TICKET" ? "GACHA_TICKET" : "ITEM", n);
            }
            foreach (JObject k in normal["key_item"] as JArray ?? new JArray())
            {
                string id = (string)k["key_item_id"];
                int n = (int)k["quantity"];
                var owned = OwnedList(call, "key_items").Cast<JObject>().FirstOrDefault(o => (string)o["key_item_id"] == id);
                // Key item entries carry no time stamps, unlike items.
                if (owned == null) OwnedList(call, "key_items").Add(owned = new JObject { ["key_item_id"] = id, ["quantity"] = 0 });
                owned["quantity"] = (int)owned["quantity"] + n;
                Add("KEY_ITEM", n);
            }
            foreach (JObject c in normal["card"] as JArray ?? new JArray())
            {
                // A missing quantity, or one below 1, still gives one card.
                int n = Math.Max(1, (int?)c["quantity"] ?? 1);
                for (int k = 0; k < n; k++)
                {
                    var cards = OwnedList(call, "cards");
                    // Strips the leading u and c characters from each user_card_id and takes the
                    // highest number plus one. For example, uc0007 and uc0012 give uc0013, an
                    // empty list gives uc0001, and unparsable ids count as 0. It is recomputed for
                    // each card, so several cards in one reward get consecutive ids.
                    int next = cards.Select(o => int.TryParse(((string)o["user_card_id"] ?? "").TrimStart('u', 'c'), out int v) ? v : 0).DefaultIfEmpty(0).Max() + 1;
                    cards.Add(new JObject
                    {
                        ["user_card_id"] = "uc" + next.ToString("D4"), ["card_id"] = c["card_id"], ["exp"] = 0, ["level"] = Math.Max(1, (int?)c["level"] ?? 1),
                        ["phase"] = 0, ["locked"] = false, ["skill_levels"] = new JObject { ["skill1"] = 1, ["skill2"] = 1, ["skill3"] = 1 },
                        ["time"] = new JObject { ["create"] = now, ["update"] = now },
                    });
                }
                // A card of a character the user did not have brings the character (with the card's dresses on).
                var card = MasterRow(call, "card", "card_id", (string)c["card_id"]);
                // If the card is missing from the master, the cards are still added but no
                // character is.
                string character = (string)card?["character_id"];
                if (character != null && !OwnedList(call, "characters").Any(o => (string)o["character_id"] == character))
                {
                    OwnedList(call, "characters").Add(new JObject
                    {
                        ["character_id"] = character, ["feeling"] = "0", ["is_new"] = true, ["has_new_character_story"] = false, ["has_new_card_story"] = false, ["has_new_dress"] = false,
                        ["intimacy"] = new JObject { ["level"] = 1, ["exp"] = 0, ["min"] = 0, ["max"] = 100 }, ["time"] = new JObject { ["create"] = now, ["update"] = now },
                        ["dresses"] = card["dresses"]?.DeepClone() ?? new JArray(),
                        ["abilities"] = new JObject { ["ability0"] = "", ["ability1"] = "", ["ability2"] = "", ["ability3"] = "", ["ability4"] = "", ["ability5"] = "" },
                        ["sub_card_count"] = 0, ["weapon_effect"] = new JObject { ["value_type"] = "FIXED", ["value"] = 0 },
                    });
                    // Only characters added by this call are reported. A second card of the same
                    // character in the same call finds it already owned.
                    newCharacters.Add(new JObject { ["character_id"] = character });
                }
                Add("CARD", n);
            }
            foreach (JObject d in normal["dress"] as JArray ?? new JArray())
            {
                string id = (string)d["dress_id"];
                // A dress the user already has is not added again or reported as new, but it is
                // still tallied under DRESS.
                if (!OwnedList(call, "dresses").Any(o => (string)o["dress_id"] == id))
                {
                    OwnedList(call, "dresses").Add(new JObject { ["dress_id"] = id, ["time"] = new JObject { ["create"] = now } });
                    newDresses.Add(new JObject { ["dress_id"] = id, ["card_story_id"] = d["card_story_id"] ?? "" });
                }
                Add("DRESS", 1);
            }
            foreach (JObject x in normal["exchange_material"] as JArray ?? new JArray())
            {
                string id = (string)x["exchange_material_id"];
                // The count falls back to the row's max, then to 1.
                int n = (int?)x["quantity"] ?? (int?)x["max"] ?? 1;
                AddExchangeMaterial(call, id, n);
                Add("EXCHANGE_MATERIAL", n);
            }
            foreach (JObject a in normal["ability"] as JArray ?? new JArray())
            {
                // Ability ids are "ua" plus the first 8 hex digits of a new GUID, so they are not
                // sequential like card ids. Every ability is added, even one the user already
                // holds.
                OwnedList(call, "abilities").Add(new JObject { ["user_ability_id"] = "ua" + Guid.NewGuid().ToString("N").Substring(0, 8), ["character_ability_id"] = a["character_ability_id"], ["level"] = 1, ["time"] = new JObject { ["create"] = now } });
                Add("ABILITY", 1);
            }
        }

        /// <summary>
        /// Turns the tallies into one {type, quantity} entry per type.
        /// </summary>
        static JArray GiftOpened(Dictionary<string, int> opened) =>
            new JArray(opened.Select(o => new JObject { ["type"] = o.Key, ["quantity"] = o.Value }));

        // The gift's kind as the box filters it: its own gift_type, else what it gives (cards, abilities, the rest).
        static string GiftKind(JObject g)
        {
            // A gift that gives both cards and abilities counts as CARD. gift_type is only read
            // when the gift gives neither, and OTHER is used when it is missing.
            var normal = g["rewards"]?["normal"] as JObject;
            if ((normal?["card"] as JArray)?.Count > 0) return "CARD";
            if ((normal?["ability"] as JArray)?.Count > 0) return "ABILITY";
            return (string)g["gift_type"] ?? "OTHER";
        }

        // body {limit, offset, sort_type NEW|EXPIRATION, gift_type ALL|CARD|ABILITY|OTHER, order ASC|DESC, card_rarities,
        // ability_rarities}: one page of the gifts in the box (not opened, not past their end).
        static JToken giftSortList(Call call)
        {
            ulong now = NowMs();
            string kind = (string)call.Body["gift_type"] ?? "ALL", sort = (string)call.Body["sort_type"] ?? "NEW", order = (string)call.Body["order"] ?? "DESC";
            int limit = (int?)call.Body["limit"] ?? 0, offset = (int?)call.Body["offset"] ?? 0;
            // Rarities are taken from card_rarities only.
            var rarities = (call.Body["card_rarities"] as JArray)?.Select(r => (int)r).ToList() ?? new List<int>();
            // A gift is in the box when it is not opened and its end time is missing, 0 (no end)
            // or still ahead of now.
            var inBox = HomeList(call, "gifts").Cast<JObject>()
                .Where(g => !((bool?)g["opened"] ?? false) && (((ulong?)g["time"]?["end"] ?? 0) == 0 || (ulong)g["time"]["end"] > now)).ToList();
            // The rarity filter applies only when viewing CARD with rarities given. A gift is kept
            // if any of its cards has a listed rarity, and a card missing from the master counts
            // as rarity 0.
            var shown = inBox.Where(g => kind == "ALL" || GiftKind(g) == kind)
                .Where(g => kind != "CARD" || rarities.Count == 0 || ((JArray)g["rewards"]["normal"]["card"]).Any(c => rarities.Contains((int?)MasterRow(call, "card", "card_id", (string)c["card_id"])?["rarity"] ?? 0)))
                .ToList();
            // For EXPIRATION, gifts with no end time get ulong.MaxValue, so they sort last in ASC
            // and first in DESC. NEW sorts by creation time.
            Func<JObject, ulong> key = sort == "EXPIRATION" ? g => { ulong e = (ulong?)g["time"]?["end"] ?? 0; return e == 0 ? ulong.MaxValue : e; } : g => (ulong?)g["time"]?["create"] ?? 0;
            shown = (order == "ASC" ? shown.OrderBy(key) : shown.OrderByDescending(key)).ToList();
            // A limit of 0 or less returns everything after the offset; for example, offset 20
            // with 25 shown gives the last 5.
            var page = shown.Skip(offset).Take(limit > 0 ? limit : shown.Count);
            // The card count is taken once for the page. A CARD gift is marked not receivable only
            // when the user already holds card_limit or more cards, whatever number of cards the
            // gift gives.
            var cards = OwnedList(call, "cards").Count;
            int cardLimit = (int?)User(call)["base"]["card_limit"] ?? 100;
            return new JObject
            {
                ["list"] = new JArray(page.Select(g =>
                {
                    bool cardFull = GiftKind(g) == "CARD" && cards >= cardLimit;
                    return new JObject
                    {
                        ["gift_id"] = g["gift_id"], ["name"] = g["name"], ["sender_id"] = g["sender_id"] ?? "", ["description"] = g["description"],
                        ["gift_type"] = GiftKind(g), ["err_code"] = cardFull ? "card.limit" : "", ["is_receivable"] = !cardFull,
                        ["rewards"] = g["rewards"]?.DeepClone(), ["time"] = g["time"]?.DeepClone(),
                    };
                })),
                ["page"] = new JObject
                {
                    ["limit"] = limit, ["offset"] = offset, ["total"] = shown.Count, ["is_empty"] = inBox.Count == 0, ["gift_type"] = kind,
                    ["card_rarities"] = new JArray(rarities), ["ability_rarities"] = new JArray(), ["sort_type"] = sort, ["order"] = order,
                },
            };
        }

        // body {gift_ids}: opens each gift still in the box whose rewards the user can take (cards within the card limit):
        // its rewards go to the user and it moves to the history (kept opened, with the time it was opened).
        static JToken giftOpen(Call call)
        {
            var opened = new Dictionary<string, int>();
            var newDresses = new JArray();
            var newCharacters = new JArray();
            string err = "";
            int total = 0;
            int cardLimit = (int?)User(call)["base"]["card_limit"] ?? 100;
            // Ids are handled in the order given. An unknown id is skipped, and so is a repeated
            // one, because its gift is already opened the second time.
            foreach (string id in (call.Body["gift_ids"] as JArray ?? new JArray()).Select(i => (string)i))
            {
                var g = HomeList(call, "gifts").Cast<JObject>().FirstOrDefault(x => (string)x["gift_id"] == id && !((bool?)x["opened"] ?? false));
                if (g == null) continue;
                var normal = g["rewards"]?["normal"] as JObject;
                // Each card entry counts at least one. The check uses the cards held now,
                // including those given by earlier gifts in this call. With limit 100 and 98 held,
                // a 3-card gift is refused but later gifts still open. err keeps card.limit once
                // any gift is refused.
                int newCards = (normal?["card"] as JArray ?? new JArray()).Sum(c => Math.Max(1, (int?)c["quantity"] ?? 1));
                if (newCards > 0 && OwnedList(call, "cards").Count + newCards > cardLimit) { err = "card.limit"; continue; }
                GiftGiveRewards(call, normal, opened, newDresses, newCharacters);
                // Opened gifts stay in the home list with the flag and time set; giftSortList and
                // giftHistory split the list on this flag.
                g["opened"] = true;
                g["opened_time"] = NowMs();
                total++;
            }
            return new JObject { ["err_code"] = err, ["total"] = total, ["opened"] = GiftOpened(opened), ["new_dresses"] = newDresses, ["new_characters"] = newCharacters };
        }

        // body {limit, offset}: one page of the opened gifts, last opened first.
        static JToken giftHistory(Call call)
        {
            int limit = (int?)call.Body["limit"] ?? 0, offset = (int?)call.Body["offset"] ?? 0;
            // The end time is not checked here. A gift without opened_time sorts as 0, so it comes
            // last.
            var done = HomeList(call, "gifts").Cast<JObject>().Where(g => (bool?)g["opened"] ?? false)
                .OrderByDescending(g => (ulong?)g["opened_time"] ?? 0).ToList();
            return new JObject
            {
                ["list"] = new JArray(done.Skip(offset).Take(limit > 0 ? limit : done.Count).Select(g => new JObject
                {
                    ["gift_id"] = g["gift_id"], ["sender_id"] = g["sender_id"] ?? "", ["name"] = g["name"], ["description"] = g["description"],
                    ["gift_type"] = GiftKind(g), ["rewards"] = g["rewards"]?.DeepClone(),
                    ["time"] = new JObject { ["create"] = g["opened_time"] ?? 0 },
                })),
                ["page"] = new JObject { ["total"] = done.Count, ["limit"] = limit, ["offset"] = offset },
            };
        }

        // body {mission_type, mission_id}: a mission the user moves on himself (e.g. opening its page): one step of
        // progress; reaching the master's target clears it.
        static JToken missionProceed(Call call)
        {
            string id = (string)call.Body["mission_id"];
            var m = HomeList(call, "missions").Cast<JObject>().FirstOrDefault(x => (string)x["mission_id"] == id);
            // A missing status counts as open. An unknown mission, or one already cleared or
            // received, is left as it is, and the reply is empty either way.
            if (m != null && ((string)m["status"] ?? "open") == "open")
            {
                // The target is at least 1, and a mission missing from the master gets 1, so the
                // first proceed clears it.
                int target = Math.Max(1, (int?)MasterRow(call, "mission", "mission_id", id)?["detail"]?["target_num"] ?? 1);
                // Progress is capped at the target. With target 3 and progress 2, this call sets 3
                // and clears the mission.
                m["progress"] = Math.Min(target, ((int?)m["progress"] ?? 0) + 1);
                if ((int)m["progress"] >= target) { m["status"] = "cleared"; m["is_complete"] = true; }
            }
            return new JObject();
        }

        // body {mission_ids} (empty: all cleared): the master's rewards of each cleared mission go to the user; it is received.
        static JToken missionProvideRewards(Call call)
        {
            var ids = (call.Body["mission_ids"] as JArray ?? new JArray()).Select(i => (string)i).ToList();
            var opened = new Dictionary<string, int>();
            var newDresses = new JArray();
            var newCharacters = new JArray();
            int total = 0;
            foreach (JObject m in HomeList(call, "missions"))
            {
                // Only cleared missions pay, and each is then marked received, so a mission's
                // rewards are given once. Ids in the list that are not cleared are skipped.
                if ((string)m["status"] != "cleared" || (ids.Count > 0 && !ids.Contains((string)m["mission_id"]))) continue;
                // The rewards come from the mission master row, not from the home entry.
                GiftGiveRewards(call, MasterRow(call, "mission", "mission_id", (string)m["mission_id"])?["rewards"]?["normal"] as JObject, opened, newDresses, newCharacters);
                m["status"] = "received";
                total++;
            }
            return new JObject { ["total"] = total, ["opened"] = GiftOpened(opened), ["new_dresses"] = newDresses, ["new_characters"] = newCharacters, ["is_upper_limit"] = false };
        }

        // Takes `quantity` of an item from the user (item.not_have when short); the consumption the game reads.
        static JObject GiftSpendItem(Call call, string id, int quantity)
        {
            var owned = OwnedList(call, "items").Cast<JObject>().FirstOrDefault(o => (string)o["item_id"] == id);
            // Throws before changing anything, also for a quantity of 0 or less.
            if (quantity <= 0 || owned == null || (int)owned["quantity"] < quantity) throw new ApiError(400, "item.not_have", "not enough " + id);
            owned["quantity"] = (int)owned["quantity"] - quantity;
            owned["time"]["update"] = NowMs();
            // current is the quantity left after spending.
            return new JObject { ["item"] = new JArray(new JObject { ["item_id"] = id, ["quantity"] = quantity, ["current"] = (int)owned["quantity"] }) };
        }

        // body {item_id, quantity}: a stamina (HEAL_STAMINA) or BP (HEAL_BP) item restores its master value per item
        // (stamina may go past its max); the items are spent.
        static JToken itemUse(Call call)
        {
            string id = (string)call.Body["item_id"];
            int quantity = (int?)call.Body["quantity"] ?? 0;
            var effect = MasterRow(call, "item", "item_id", id)?["effect"] as JObject;
            string category = (string)effect?["category"];
            // The category is checked before anything is spent, so an unusable or unknown item
            // costs nothing.
            if (category != "HEAL_STAMINA" && category != "HEAL_BP") throw new ApiError(400, "item.not_have", id + " is not for use here");
            var consumptions = GiftSpendItem(call, id, quantity);
            var b = (JObject)User(call)["base"];
            var point = category == "HEAL_STAMINA" ? Stamina(call) : Bp(call);
            // For example, value 30 with quantity 2 gives 60.
            int gain = ((int?)effect["value"] ?? 0) * quantity;
            // Stamina is not capped; BP is capped at its max, so current 3, max 5 and gain 4 give
            // 5.
            point["current"] = category == "HEAL_STAMINA" ? (int)point["current"] + gain : Math.Min((int)point["max"], (int)point["current"] + gain);
            // Both stamina and BP are returned as copies, whichever one changed.
            return new JObject { ["stamina"] = b["stamina"].DeepClone(), ["bp"] = b["bp"].DeepClone(), ["consumptions"] = consumptions };
        }

        // Spends the quartz price of a shop item (its master row's first quartz; free quartz first, then paid).
        static JObject ShopSpendQuartz(Call call, string shopItemId)
        {
            // A missing shop row throws before any quartz is touched.
            var row = MasterRow(call, "shop_item", "shop_item_id", shopItemId) ?? throw new ApiError(400, "setting.not_found", "no shop item " + shopItemId);
            // A row without a quartz consumption has price 0, so it costs nothing.
            int price = (int?)row["consumption"]?["quartz"]?[0]?["quantity"] ?? 0;
            var quartz = (JObject)User(call)["quartz"];
            int earned = (int)quartz["earned"], paid = (int)quartz["paid"];
            // Throws before changing either pool when earned and paid together fall short.
            if (earned + paid < price) throw new ApiError(400, "quartz.not_enough", "not enough quartz");
            // For example, earned 30, paid 50 and price 50 leave earned 0 and paid 30; the reply
            // shows quartz 30 and paid_quartz 20.
            int fromEarned = Math.Min(earned, price);
            quartz["earned"] = earned - fromEarned;
            quartz["paid"] = paid - (price - fromEarned);
            // The quartz entry is always present, even when it spends 0. A paid_quartz entry
            // appears only when paid quartz was used.
            var spent = new JArray(new JObject { ["quantity"] = fromEarned, ["description"] = row["name"], ["tid"] = "", ["paid"] = 0 });
            var spentPaid = new JArray();
            if (price > fromEarned) spentPaid.Add(new JObject { ["quantity"] = price - fromEarned, ["description"] = row["name"], ["tid"] = "", ["paid"] = price - fromEarned });
            return new JObject { ["quartz"] = spent, ["paid_quartz"] = spentPaid };
        }

        // body {price}: stamina goes up by its max (the recover window shows current -> current + max).
        static JToken shopStamina(Call call)
        {
            // The charge comes from the recover_stamina shop row, not from the body.
            var consumptions = ShopSpendQuartz(call, "recover_stamina");
            var stamina = Stamina(call);
            // For example, current 20 with max 60 becomes 80; there is no cap.
            stamina["current"] = (int)stamina["current"] + (int)stamina["max"];
            return new JObject { ["stamina"] = stamina.DeepClone(), ["consumptions"] = consumptions };
        }

        // body {price}: BP back to its max.
        static JToken shopBp(Call call)
        {
            var consumptions = ShopSpendQuartz(call, "recover_bp");
            var bp = (JObject)User(call)["base"]["bp"];
            // Max keeps a current that is already above max.
            bp["current"] = Math.Max((int)bp["current"], (int)bp["max"]);
            bp["last_recovered"] = NowMs();
            return new JObject { ["bp"] = bp.DeepClone(), ["consumptions"] = consumptions };
        }

        // body {price, amount}: the card box grows by the shop item's quantity.
        static JToken shopExpandCard(Call call)
        {
            var consumptions = ShopSpendQuartz(call, "expand_card_limit");
            var b = (JObject)User(call)["base"];
            // The amount comes from the same shop row the price was read from. A row without a
            // quantity adds 0, yet the price has already been charged.
            int amount = (int?)MasterRow(call, "shop_item", "shop_item_id", "expand_card_limit")?["quantity"] ?? 0;
            // A user without card_limit starts from 100, the same default giftSortList and
            // giftOpen use.
            b["card_limit"] = ((int?)b["card_limit"] ?? 100) + amount;
            return new JObject { ["card_limit"] = b["card_limit"], ["consumptions"] = consumptions };
        }

        // body {price, token}: continuing a battle spends the revive price.
        static JToken shopRevive(Call call) => new JObject { ["consumptions"] = ShopSpendQuartz(call, "revive") };
    }
}
