/*
 * Hands out integer IDs from 1000 upward, adds ten more free IDs whenever the free list runs
 * empty, and reuses released IDs.
 */
using System.Collections.Generic;
using TalsaRa;

public class EffectSwingGroupId : MonoBehaviourExtendSingleton<EffectSwingGroupId>
{
	public const int EFFECT_SWING_GROUP_START = 1000;

	const int _RESERVE_DISTANCE = 10;

	int _reservedIdDistance = 0;

	readonly List<int> _freeIds = new List<int>();
	readonly List<int> _usedIds = new List<int>();

	void _ExtendFreeIds()
	{
		for (int i=0; (i < _RESERVE_DISTANCE); ++i)
		{
			_freeIds.Add(EFFECT_SWING_GROUP_START + _reservedIdDistance + i);
		}

		_reservedIdDistance += _RESERVE_DISTANCE;
	}

	public int RetainFreeId()
	{
		if (_freeIds.Count == 0)
		{
			_ExtendFreeIds();
		}

		// IDs are taken from the end, so the first block gives 1009 and then 1008; Release ignores
		// IDs that are not in use.
		int index = (_freeIds.Count - 1);
		int id = _freeIds[index];
		_freeIds.RemoveAt(index);
		_usedIds.Add(id);

		return id;
	}

	public void Release(int id)
	{
		if (_usedIds.Remove(id) == true)
		{
			_freeIds.Add(id);
		}
	}
}
