/*
 * Keeps a stack of ConditionData records so conditional blocks can nest: Begin pushes a new
 * record, Get reads the innermost one and End pops it. Each record holds command indices in the
 * order they were added, plus a cursor and an executed flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace ScriptEngine.Story
{
	using TalsaRa;

	public class ConditionManager : AbstractManager<StoryEngine>
	{
		//========================================
		#region === fields/properties ===
		//========================================
		protected Stack<ConditionData> conditionList;
		public Stack<ConditionData> ConditionList
		{
			get { return this.conditionList ?? (this.conditionList = new Stack<ConditionData>()); }
		}
		#endregion
		

		#region === methods ===
		//========================================
		public ConditionData Begin()
		{
			ConditionData data = new ConditionData();
			this.ConditionList.Push(data);
			return data;
		}

		public ConditionData Get()
		{
			// Peek and Pop throw InvalidOperationException on an empty stack, so Get and End each
			// need an earlier matching Begin.
			return this.ConditionList.Peek();
		}

		public ConditionData End()
		{
			return this.ConditionList.Pop();
		}

		protected override void OnClear()
		{
			if (this.conditionList == null)
			{
				return;
			}
			this.conditionList.Clear();
		}
		#endregion
	}
	

	public class ConditionData
	{
		protected List<int> indices;
		protected int position;

		protected bool isExecuted;
		public bool IsExecuted { get { return this.isExecuted; } }

		public ConditionData()
		{
			this.indices = new List<int>();
			this.position = 0;
		}

		public void AddIndex(int commandIndex)
		{
			this.indices.Add(commandIndex);
		}

		public int GetNextIndex()
		{
			// The cursor is pre-incremented, so the first call returns the second index added.
			// Example: indices [10, 15, 20] give 15, then 20, then an ArgumentOutOfRangeException.
			return this.indices[++this.position];
		}

		public int GetLastIndex()
		{
			return this.indices[this.indices.Count - 1];
		}

		public void Execute()
		{
			this.isExecuted = true;
		}

		public void Reset()
		{
			// Rewinds the cursor and the flag but keeps the recorded indices.
			this.position = 0;
			this.isExecuted = false;
		}
	}
}
