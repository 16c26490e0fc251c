/*
 * Maps label names to command indices: Register appends a name-and-index pair and GetLabelIndex
 * looks one up by name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScriptEngine.Story
{
	using TalsaRa;

	public class LabelManager : AbstractManager<StoryEngine>
	{
		//========================================
		#region === fields/properties ===
		//========================================
		protected List<LabelData> labelList;
		#endregion
		

		#region === methods ===
		//========================================
		public void Register(string name, int index)
		{
			if (this.labelList == null)
			{
				this.labelList = new List<LabelData>();
			}
			// Duplicate names are not rejected; a lookup returns the first pair registered under
			// that name.
			this.labelList.Add(new LabelData{ Name = name, Index = index });
		}

		public int GetLabelIndex(string name)
		{
			if (this.labelList != null)
			{
				LabelData find = this.labelList.Find(x => x.Name == name);
				if (find != null)
				{
					return find.Index;
				}
			}
			// -1 means there is no such label, which is also the result before any Register call.
			return -1;
		}

		protected override void OnClear()
		{
			if (this.labelList == null)
			{
				return;
			}
			this.labelList.Clear();
		}
		#endregion
	}
	
	public class LabelData
	{
		public string Name { get; set; }
		public int Index { get; set; }
	}
}
