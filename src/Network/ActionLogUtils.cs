using System.Collections.Generic;
using CAB.DTO;

namespace Network
{
	/// <summary>
	/// Builds the player action logs the game sends through the platform SDK: one action type per
	/// log, its values in contents.
	/// </summary>
	public static class ActionLogUtils
	{
		private const string SCHEMA_VERSION = "1";

		/// <summary>
		/// The skills used in a battle: for each use, the skill, the wave and the target.
		/// </summary>
		public static ActionLog CreateBattleActionLog(string token, int usedAuto, string[] skillIds, int[] waves, int[] targets)
		{
			var contents = new Dictionary<string, object>();
			contents.Add("battle_id", token);
			contents.Add("used_auto", usedAuto);
			contents.Add("skill_ids", skillIds);
			contents.Add("waves", waves);
			contents.Add("targets", targets);
			return new ActionLog("battle", SCHEMA_VERSION, contents);
		}

		/// <summary>
		/// The battle settings in use (each "1" or "0", the quality by name).
		/// </summary>
		public static ActionLog CreateBattleOptionLog(string battleId, string changeAnim, string attackAnim, string quality, string imageEffect, string autoBattle)
		{
			var contents = new Dictionary<string, object>();
			contents.Add("battle_id", battleId);
			contents.Add("change_anim", changeAnim);
			contents.Add("attack_anim", attackAnim);
			contents.Add("quality", quality);
			contents.Add("image_effect", imageEffect);
			contents.Add("auto_battle", autoBattle);
			return new ActionLog("battle_option", SCHEMA_VERSION, contents);
		}

		/// <summary>
		/// A winner deck was opened: on which page, from where ("before"/"after" a battle) and which
		/// list ("latest"/"top_list").
		/// </summary>
		public static ActionLog CreateTowerWinnerDeckLog(string page, string from, string to)
		{
			var contents = new Dictionary<string, object>();
			contents.Add("page", page);
			contents.Add("from", from);
			contents.Add("to", to);
			return new ActionLog("winner_deck", SCHEMA_VERSION, contents);
		}

		/// <summary>
		/// A story was viewed in VR or gyro mode.
		/// </summary>
		public static ActionLog CreateViewVRLog(string location, string operation, string id)
		{
			var contents = new Dictionary<string, object>();
			contents.Add("location", location);
			contents.Add("operation", operation);
			contents.Add("id", id);
			return new ActionLog("view_vr", SCHEMA_VERSION, contents);
		}

		/// <summary>
		/// A story ended, skipped or not.
		/// </summary>
		public static ActionLog CreateSkipScenarioLog(string id, bool skipped)
		{
			var contents = new Dictionary<string, object>();
			contents.Add("id", id);
			contents.Add("skipped", skipped ? 1 : 0);
			return new ActionLog("skip_scenario", SCHEMA_VERSION, contents);
		}
	}
}
