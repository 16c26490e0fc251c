// Part of the server stand-in: the tutorial's API methods (HomeTutorialManager, TutorialDisplay, TutorialNameChangeWindow,
// BattleManager and the training's tutorial steps, the popup tutorials). Data: data/tutorial.json (State.Data["tutorial"]:
// the assets the tutorial downloads first, the step that clears each tutorial, the stories by the main tutorial's step).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static JObject Tutorial(Call call) => (JObject)call.State.Data["tutorial"];

        static JArray UserTutorials(Call call)
        {
            var b = (JObject)User(call)["base"];
            if (!(b["tutorial"] is JArray tutorials)) b["tutorial"] = tutorials = new JArray();
            return tutorials;
        }

        // The assets the tutorial downloads while the opening movie plays (tutorial.json "assets").
        static JToken tutorialAssetList(Call call) => new JObject { ["list"] = Tutorial(call)["assets"]?.DeepClone() ?? new JArray() };

        // {tutorial_id, step, character_id, name} → the user's tutorial goes on to the step (a tutorial with no row yet, as a
        // new user's "main", starts at 0; the main one's start gives the welcome quartz, the settings' tutorial.reward_quartz
        // that the tutorial's reward window shows); its last step (tutorial.json "last_step") clears it. The character chosen in
        // the tutorial becomes the user's favorite: one the user holds (the select offers the master's DOG team, which a new
        // user holds, data/newuser.json: this call refreshes only the user's base); a name becomes the user's name.
        static JToken tutorialProceed(Call call)
        {
            string id = (string)call.Body["tutorial_id"];
            string character = (string)call.Body["character_id"];
            if (!string.IsNullOrEmpty(character)) OwnedCharacter(call, character);
            var t = UserTutorials(call).OfType<JObject>().FirstOrDefault(o => (string)o["tutorial_id"] == id);
            var rewards = new JObject();
            if (t == null && id == "main")
            {
                rewards["normal"] = new JObject { ["quartz"] = new JArray(new JObject { ["quantity"] = SettingInt(call, "tutorial.reward_quartz", 0), ["description"] = "" }) };
                QuestGive(call, (JObject)rewards["normal"]);
            }
            if (t == null) UserTutorials(call).Add(t = new JObject { ["tutorial_id"] = id, ["step"] = 0, ["is_cleared"] = false });
            int step = (int?)call.Body["step"] ?? 0;
            t["step"] = Math.Max((int)t["step"], step);
            if (step >= ((int?)Tutorial(call)["last_step"]?[id] ?? int.MaxValue)) t["is_cleared"] = true;
            if (!string.IsNullOrEmpty(character)) Home(call)["favorites"] = new JArray(character);
            if (!string.IsNullOrEmpty((string)call.Body["name"])) User(call)["base"]["name"] = call.Body["name"];
            return new JObject { ["success"] = true, ["rewards"] = rewards };
        }

        // The story of the main tutorial's step the user is at (tutorial.json "stories"), else the smallest that plays.
        static JToken tutorialStoryStart(Call call)
        {
            int step = (int?)UserTutorials(call).OfType<JObject>().FirstOrDefault(o => (string)o["tutorial_id"] == "main")?["step"] ?? 0;
            return new JObject { ["content"] = (string)Tutorial(call)["stories"]?[step.ToString()] ?? "[wait time=0]\n" };
        }
    }
}
