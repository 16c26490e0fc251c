using System;
using Game.AI;

namespace Game
{
	/// <summary>
	/// One seat of the battle (the user, or the computer). When a character of this seat gets its
	/// turn, the AI first works out a move into aiResult, then the seat decides (OnSelect) and
	/// hands its choice to the wave through SelectCommand.
	/// </summary>
	public abstract class BattlePlayerBase : TalsaRa.MonoBehaviourExtend
	{
		protected BattleInfo _battleInfo;

		/// <summary>
		/// Manual target mark the AI follows when it can.
		/// </summary>
		protected TargetingOverriderBase _targetingOverrider;

		/// <summary>
		/// The AI's move for the character whose turn it is.
		/// </summary>
		protected BattleAILogicBase aiResult;

		private Action<BattleSelectCommand> _onCommandSelected;

		public void SetBattleData(BattleInfo info)
		{
			_battleInfo = info;
		}

		/// <summary>
		/// Called by the wave as it starts; commands go to onCommandSelected.
		/// </summary>
		public void InitializeWave(Action<BattleSelectCommand> onCommandSelected)
		{
			_onCommandSelected = onCommandSelected;
		}

		/// <summary>
		/// The character's turn came: the AI picks a move, then the seat chooses.
		/// </summary>
		public void SelectTurn(BattleCharacterInfo character)
		{
			aiResult = BattleAILogicFactory.CreateAILogic(_battleInfo.fixedInfo, character);
			aiResult.customTargetingLogic = _targetingOverrider;
			aiResult.GenerateAIResult(_battleInfo.executeInfo);
			OnSelect(character);
		}

		protected void SelectCommand(int skillIndex, int targetIndex)
		{
			if (_onCommandSelected != null)
			{
				_onCommandSelected(new BattleSelectCommand(this, skillIndex, targetIndex));
			}
		}

		public abstract void OnInitialize();

		public abstract void OnStartWave(BattleWave wave);

		public abstract void RegisterUIInput(BattleWave wave);

		protected abstract void OnSelect(BattleCharacterInfo character);
	}
}
