/*
 * Stores attach effects in a slot array inside BattleUnstableAttachEffectsData and files the live
 * effect objects by target character index. Caching puts the effect data into a free slot, writes
 * the slot number onto the effect as cachingIndex, and files the effect under its target. Later
 * lookups and Remove use that cachingIndex to find the data again. The slot array is created or
 * grown when needed, and Remove sets a slot to null so it can be handed out again.
 */
using System;
using System.Collections.Generic;
using Game.AttachEffect;
using UnityEngine;

namespace Game
{
	public class BattleUnstableAttachEffectsInfo
	{
		private BattleUnstableAttachEffectsData _data;

		private ListValueDictionary<int, AttachEffectBase> _targetAndEffectList;

		public BattleUnstableAttachEffectsInfo(BattleUnstableAttachEffectsData data)
		{
			this._data = data;
			this._targetAndEffectList = new ListValueDictionary<int, AttachEffectBase>();
		}

		/// <summary>
		/// An unknown target gets an empty list stored under its index, so a lookup also adds a
		/// dictionary entry.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<AttachEffectBase> FindEffectsByTarget(int targetIdex)
		{
			List<AttachEffectBase> list;
			if (!this._targetAndEffectList.InnerDictionary.TryGetValue(targetIdex, out list))
			{
				list = new List<AttachEffectBase>(0);
				this._targetAndEffectList[targetIdex] = list;
			}
			return list.AsReadOnly();
		}

		public int Caching(AttachEffectData effectData, AttachEffectBase effect)
		{
			// The slot is chosen first because choosing it may create or replace the array; the
			// write below then goes into the current array.
			int index = this._FindOrCreateEmptyIndex();
			this._data.unstableAttachEffects[index] = effectData;
			this._targetAndEffectList.AddToList(effectData.targetCharacterIndex, effect);
			effect.cachingIndex = index;
			return index;
		}

		public bool RegisterAttachEffectToBattleCharacter(BattleCharacterInfo targetCharacter, AttachEffectBase effect)
		{
			if (targetCharacter == null || effect == null)
			{
				Debug.LogError("(targetCharacter == null) || (effect == null)");
				return false;
			}
			AttachEffectData attachEffectData = this._FindAttachEffectData(effect);
			if (attachEffectData == null)
			{
				Debug.LogError("effectData == null");
				return false;
			}
			targetCharacter.AddAttachEffect(attachEffectData, effect);
			return true;
		}

		public void Remove(AttachEffectBase effect)
		{
			if (effect == null)
			{
				return;
			}
			AttachEffectData attachEffectData = this._FindAttachEffectData(effect);
			if (attachEffectData == null)
			{
				Debug.LogError("not found effectData " + effect);
				return;
			}
			// Nulling the slot makes it free for _FindOrCreateEmptyIndex. The effect's own
			// cachingIndex is not changed here.
			this._data.unstableAttachEffects[effect.cachingIndex] = null;
			this._targetAndEffectList.RemoveInList(attachEffectData.targetCharacterIndex, effect);
		}

		private AttachEffectData _FindAttachEffectData(AttachEffectBase effect)
		{
			// A negative index, or one at or past the array's length, is logged and gives null.
			if (effect.cachingIndex < 0 || this._data.unstableAttachEffects.Length <= effect.cachingIndex)
			{
				Debug.LogError("invalid cachingIndex " + effect.cachingIndex);
				return null;
			}
			return this._data.unstableAttachEffects[effect.cachingIndex];
		}

		private int _FindOrCreateEmptyIndex()
		{
			// When there is no array yet, one of DEFAULT_ARRAY_SIZE is created and slot 0 is
			// handed out.
			if (this._data.unstableAttachEffects == null)
			{
				this._data.unstableAttachEffects = new AttachEffectData[BattleUnstableAttachEffectsData.DEFAULT_ARRAY_SIZE];
				return 0;
			}
			int length = this._data.unstableAttachEffects.Length;
			int index = 0;
			// A slot counts as free when it is null or when its type equals the enum's default
			// value. The scan returns the first such slot.
			while (index < length && this._data.unstableAttachEffects[index] != null && this._data.unstableAttachEffects[index].type != default(AttachEffect.AttachEffectType))
			{
				index++;
			}
			if (index < length)
			{
				return index;
			}
			// When every slot is taken, the entries are copied into an array 12 longer, and the
			// first new slot is returned. For example, a full array of length 8 becomes length 20
			// and slot 8 is returned.
			AttachEffectData[] array = new AttachEffectData[length + 12];
			for (int i = 0; i < length; i++)
			{
				array[i] = this._data.unstableAttachEffects[i];
			}
			this._data.unstableAttachEffects = array;
			return length;
		}
	}
}
