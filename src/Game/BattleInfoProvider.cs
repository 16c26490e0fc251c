using System.Collections;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Gives the battle scene its BattleInfo from the locally saved battle: the fixed data saved at
	/// quest/arena start, and the execute data if a battle of that same start (same token) was
	/// left midway. Without matching execute data a new battle begins.
	/// </summary>
	public class BattleInfoProvider : TalsaRa.MonoBehaviourExtend
	{
		public BattleInfo Info { get; private set; }

		/// <summary>
		/// True when the saved battle in progress is picked up again.
		/// </summary>
		public bool IsResumeBattle { get; private set; }

		public IEnumerator BuildBattleDataCoroutine()
		{
			Info = null;
			IsResumeBattle = false;
			// The battle takes the start's info (kept for it since the quest start): the title sees no start
			// left over once a battle has run, only the saved battle.
			DalnomexDataManager.GetQuestStartinfo(true);

			BattleFixedData fixedData;
			BattleExecuteData executeData;
			if (!DalnomexDataManager.LoadBattleResumeData(out fixedData, out executeData) || fixedData == null)
			{
				Debug.LogError("BattleInfoProvider: no battle data saved.");
				yield break;
			}

			if (executeData != null && executeData.CheckToken(fixedData.token))
			{
				IsResumeBattle = true;
				Info = new BattleInfo(fixedData, executeData);
			}
			else
			{
				Info = new BattleInfo(fixedData);
			}
		}
	}
}
