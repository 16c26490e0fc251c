/*
 * Holds a character model's parts: its filtered resource ids, ear and tail hide flags, shader type
 * and a position offset. The constructor does the filtering and builds the offset.
 */
using System.Collections.ObjectModel;
using UnityEngine;

namespace Game
{
	public class BattleCharacterModelPartsInfo
	{
		private BattleCharacterModelPartsData _data;

		public BattleCharacterModelPartsInfo( BattleCharacterModelPartsData data )
		{
			this._data = data;
			// resourceIds stays null for null or empty input; otherwise it holds only the entries
			// CollectValidModelParts keeps.
			if ( !Utility.IsNullOrEmpty( data.resourceIds ) )
			{
				this.resourceIds = BattleUtility.CollectValidModelParts( data.resourceIds );
			}
			this.offset = new BattleCharacterModelPositionInfo( data.offset );
		}

		public int modelIndex
		{
			get { return this._data.modelIndex; }
		}

		public ReadOnlyCollection<string> resourceIds
		{
			get;
			private set;
		}

		public bool hideEar
		{
			get { return this._data.hideEar; }
		}

		public bool hideTail
		{
			get { return this._data.hideTail; }
		}

		public GameEnum.EnemyShader shaderType
		{
			get { return this._data.shaderType; }
		}

		public BattleCharacterModelPositionInfo offset
		{
			get;
			private set;
		}
	}
}
