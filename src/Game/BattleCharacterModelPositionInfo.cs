/*
 * Read-only model offset; the three coordinates are also combined into a Vector3.
 */
using UnityEngine;

namespace Game
{
	public class BattleCharacterModelPositionInfo
	{
		private BattleCharacterModelPositionData _data;

		public BattleCharacterModelPositionInfo( BattleCharacterModelPositionData data )
		{
			// A null data is replaced with a default instance, so the getters can always read
			// coordinates.
			this._data = data ?? new BattleCharacterModelPositionData();
		}

		public float positionX
		{
			get { return this._data.positionX; }
		}

		public float positionY
		{
			get { return this._data.positionY; }
		}

		public float positionZ
		{
			get { return this._data.positionZ; }
		}

		public Vector3 position
		{
			get { return new Vector3( this._data.positionX, this._data.positionY, this._data.positionZ ); }
		}
	}
}
