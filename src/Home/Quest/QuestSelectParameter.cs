/*
 * Carries the arguments for opening the quest select display: the state to show, the selected
 * quest data and the return type. The area type starts as NORMAL until SetTargetAreaType changes
 * it. Supporters are stored only through SetReservedSupporters, which keeps its own copy of the
 * list.
 */
using System.Collections.Generic;
using TalsaRa;

namespace Home.Quest
{
	public class QuestSelectParameter : IDisplayChangeParameter
	{
		public SelectQuestDto selectData { get; private set; }
		public SelectState targetState { get; private set; }
		public ReturnQuestType returnType { get; private set; }
		public GameEnum.AreaType targetAreaType { get; private set; }
		public GameEnum.AreaEventDisplayType targetAreaEventType { get; private set; }

		// 戦闘支援
		public List<Network.SupporterInfo> reservedSupporters { get; private set; }

		/// <summary>
		/// Forwards to the full constructor with ReturnQuestType.NONE.
		/// </summary>
		public QuestSelectParameter(SelectState targetState, SelectQuestDto selectData)
			: this(targetState, selectData, ReturnQuestType.NONE)
		{
		}

		public QuestSelectParameter(SelectState targetState, SelectQuestDto selectData, ReturnQuestType returnType)
		{
			this.selectData = selectData;
			this.targetState = targetState;
			this.returnType = returnType;
			this.targetAreaType = GameEnum.AreaType.NORMAL;
		}


		/// <summary>
		/// Sets both area values at once and returns this, so the call can be chained onto the
		/// constructor.
		/// </summary>
		public QuestSelectParameter SetTargetAreaType(GameEnum.AreaType type, GameEnum.AreaEventDisplayType eventDisplayType)
		{
			targetAreaType = type;
			targetAreaEventType = eventDisplayType;
			return this;
		}

		/// <summary>
		/// A null list is ignored and leaves any earlier copy in place. Otherwise the list is
		/// copied, so later changes to the caller's list don't reach this object.
		/// </summary>
		public void SetReservedSupporters(List<Network.SupporterInfo> supporters)
		{
			if(supporters != null)
			{
				reservedSupporters = new List<Network.SupporterInfo>(supporters);
			}
		}
	}
}
