// Part of the server stand-in: the API methods of abilities (a character's six ability slots, enhance, sell, reset).
// Each changes State.Data["user"] ("abilities", each character's "abilities" slots, base luna, items); costs and
// values from the ability_parameter master (effect_type, rarity, base_value → per level: value, luna, sell).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject OwnedAbility(Call call, string userAbilityId) =>
            OwnedList(call, "abilities").OfType<JObject>().FirstOrDefault(a => (string)a["user_ability_id"] == userAbilityId)
            ?? throw new ApiError(400, "ability.not_have", "no ability " + userAbilityId);

        // The ability's level row of its ability_parameter table (as AbilityHelper finds it), or null.
        static JObject AbilityLevel(Call call, JObject ability, int level)
        {
            foreach (var file in call.State.Data.Properties())
                if (file.Name == "master" || file.Name.StartsWith("master-"))
                    foreach (var row in (file.Value["ability_parameter"] as JArray ?? new JArray()).OfType<JObject>())
                        if ((string)row["effect_type"] == (string)ability["main_effect"]?["effect_type"] &&
                            (string)row["rarity"] == (string)ability["rarity"] && (int?)row["base_value"] == (int?)ability["base_value"])
                            return (row["parameters"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(p => (int)p["level"] == level);
            return null;
        }

        static void SetAbilityLevel(Call call, JObject ability, int level)
        {
            ability["level"] = level;
            var row = AbilityLevel(call, ability, level);
            if (row != null && ability["main_effect"] is JObject main) main["value"] = row["value"];
            ability["time"] = ability["time"] ?? new JObject();
            ability["time"]["update"] = NowMs();
        }

        static JObject AbilityEffects(JObject ability) => new JObject
        {
            ["level"] = ability["level"],
            ["main_effect"] = ability["main_effect"]?.DeepClone(),
            ["sub_effects"] = ability["sub_effects"]?.DeepClone() ?? new JArray(),
        };

        // Puts the ability in the character's slot (position "ability0".."ability5"; "" empties it), taking it out of any
        // other slot first: an ability is worn by one character at one place.
        static void SetAbilitySlot(Call call, string characterId, string position, string userAbilityId)
        {
            var character = OwnedCharacter(call, characterId);
            if (!string.IsNullOrEmpty(userAbilityId))
            {
                OwnedAbility(call, userAbilityId);
                foreach (JObject c in OwnedList(call, "characters"))
                    foreach (var slot in (c["abilities"] as JObject ?? new JObject()).Properties())
                        if ((string)slot.Value == userAbilityId) slot.Value = "";
            }
            if (!(character["abilities"] is JObject slots)) character["abilities"] = slots = new JObject();
            slots[position] = userAbilityId ?? "";
        }

        // body {character_id, abilities: [{position, user_ability_id}]}.
        static JToken abilitySet(Call call)
        {
            foreach (var a in call.Body["abilities"] as JArray ?? new JArray())
                SetAbilitySlot(call, (string)call.Body["character_id"], (string)a["position"], (string)a["user_ability_id"]);
            return new JObject { ["success"] = true };
        }

        // body {list: [{character_id, abilities: [{position, user_ability_id}]}]} (a deck's characters at once).
        static JToken abilityMultiSet(Call call)
        {
            foreach (var item in call.Body["list"] as JArray ?? new JArray())
                foreach (var a in item["abilities"] as JArray ?? new JArray())
                    SetAbilitySlot(call, (string)item["character_id"], (string)a["position"], (string)a["user_ability_id"]);
            return new JObject { ["success"] = true };
        }

        // No body: every character's slots are emptied.
        static JToken abilityUnsetAll(Call call)
        {
            foreach (JObject c in OwnedList(call, "characters"))
                c["abilities"] = new JObject(Enumerable.Range(0, GameDefine.ABILITY_SET_MAX).Select(i => new JProperty("ability" + i, "")));
            return new JObject { ["success"] = true };
        }

        // body {base}: one level up (to GameDefine.ABILITY_LV_MAX, 10) for the next level's luna.
        static JToken abilityEnhance(Call call)
        {
            var ability = OwnedAbility(call, (string)call.Body["base"]);
            int level = (int)ability["level"];
            if (level >= GameDefine.ABILITY_LV_MAX) throw new ApiError(400, "ability.already_max_level", "ability at max level");
            var before = AbilityEffects(ability);
            int luna = (int?)AbilityLevel(call, ability, level + 1)?["luna"] ?? 0;
            GainLuna(call, -luna);
            SetAbilityLevel(call, ability, level + 1);
            ability["continuous_fail_count"] = 0;
            return new JObject
            {
                ["success"] = true, ["great_success"] = false, ["before"] = before, ["after"] = AbilityEffects(ability),
                ["consumptions"] = new JObject { ["point"] = new JArray(new JObject { ["type"] = "LUNA", ["quantity"] = luna, ["current"] = User(call)["base"]["luna"] }) },
            };
        }

        // body {base}: back to level 1 for one of the settings' reset item (ability.reset_item_id), when it names one.
        static JToken abilityReset(Call call)
        {
            var ability = OwnedAbility(call, (string)call.Body["base"]);
            var consumptions = new JObject();
            string itemId = (string)MasterRow(call, "settings", "key", "ability.reset_item_id")?["str_value"];
            if (!string.IsNullOrEmpty(itemId))
            {
                GainItem(call, itemId, -1);
                consumptions["item"] = new JArray(new JObject { ["item_id"] = itemId, ["quantity"] = 1,
                    ["current"] = OwnedList(call, "items").First(i => (string)i["item_id"] == itemId)["quantity"] });
            }
            SetAbilityLevel(call, ability, 1);
            return new JObject { ["after"] = new JObject { ["level"] = 1 }, ["consumptions"] = consumptions };
        }

        // body {user_ability_ids, price}: the abilities leave the user (and their slots) for the sum of their levels' sell.
        static JToken abilitySell(Call call)
        {
            int value = 0;
            foreach (string id in call.Body["user_ability_ids"] as JArray ?? new JArray())
            {
                var ability = OwnedAbility(call, id);
                value += (int?)AbilityLevel(call, ability, (int)ability["level"])?["sell"] ?? 0;
                foreach (JObject c in OwnedList(call, "characters"))
                    foreach (var slot in (c["abilities"] as JObject ?? new JObject()).Properties())
                        if ((string)slot.Value == id) slot.Value = "";
                ability.Remove();
            }
            GainLuna(call, value);
            return new JObject();
        }
    }
}
