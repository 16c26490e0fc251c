/*
 * Wraps a BattleApiCacheData and reads or overwrites its two cache-key strings. The update methods
 * write straight into the shared data object, so any other holder of that object sees the new
 * keys.
 */
using UnityEngine;

namespace Game
{
	public class BattleApiCacheInfo
	{
		private BattleApiCacheData _data;

		public BattleApiCacheInfo(BattleApiCacheData data)
		{
			this._data = data;
		}

		public string reviveCacheKey
		{
			get
			{
				return this._data.reviveCacheKey;
			}
		}

		public string battleEndCacheKey
		{
			get
			{
				return this._data.battleEndCacheKey;
			}
		}

		public void UpdateReviveCacheKey(string xCacheKey)
		{
			this._data.reviveCacheKey = xCacheKey;
		}

		public void UpdateBattleEndCacheKey(string xCacheKey)
		{
			this._data.battleEndCacheKey = xCacheKey;
		}
	}
}
