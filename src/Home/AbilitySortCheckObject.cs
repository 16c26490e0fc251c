/*
 * Holds the checkboxes for three parameters and six rarities and converts them to and from filter
 * lists. Start makes every element toggle itself when tapped. GetParameterFilter and
 * GetRarityFilter list the items whose boxes are not checked. SetCheckElement does the reverse,
 * checking all boxes and then unchecking each listed item, so filters read back after it match the
 * lists it was given. AllClear and AllCheck set every box at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home
{
	public class AbilitySortCheckObject : TalsaRa.MonoBehaviourExtend
	{
		/// <summary>
		/// This array is indexed by ElementType, so it must hold its entries in the enum's order,
		/// HEALTH through SSR, nine in all.
		/// </summary>
		[SerializeField]
		private AbilitySortElementObject[] _element;

		/// <summary>
		/// Each value's position is the index of its element in _element.
		/// </summary>
		private enum ElementType
		{
			HEALTH,
			ATTACK,
			DEFENSE,
			N,
			HN,
			R,
			HR,
			SR,
			SSR,
		}

		private void Start()
		{
			for (int i = 0; i < _element.Length; i++) {
				var label = _element[i];
				// A copy of i is captured so that each handler toggles its own element, not the
				// loop's final index.
				var index = i;
				label.button.onClick = ()=>{
					_element[index].ToggleView();
				};
			}
		}

		public List<GameEnum.Parameter> GetParameterFilter()
		{
			var filter = new List<GameEnum.Parameter>();

			// An unchecked box puts its parameter into the filter; with all three boxes checked,
			// the list is empty.
			if (!_element[(int)ElementType.HEALTH].IsEnable) {
				filter.Add(GameEnum.Parameter.HEALTH);
			}
			if (!_element[(int)ElementType.ATTACK].IsEnable) {
				filter.Add(GameEnum.Parameter.ATTACK);
			}
			if (!_element[(int)ElementType.DEFENSE].IsEnable) {
				filter.Add(GameEnum.Parameter.DEFENSE);
			}

			return filter;
		}

		public List<GameEnum.AbilityRarity> GetRarityFilter()
		{
			var filter = new List<GameEnum.AbilityRarity>();
			// Rarities follow the same rule: an unchecked rarity is listed and a checked one is
			// not.
			if (!_element[(int)ElementType.N].IsEnable) {
				filter.Add(GameEnum.AbilityRarity.N);
			}
			if (!_element[(int)ElementType.HN].IsEnable) {
				filter.Add(GameEnum.AbilityRarity.HN);
			}
			if (!_element[(int)ElementType.R].IsEnable) {
				filter.Add(GameEnum.AbilityRarity.R);
			}
			if (!_element[(int)ElementType.HR].IsEnable) {
				filter.Add(GameEnum.AbilityRarity.HR);
			}
			if (!_element[(int)ElementType.SR].IsEnable) {
				filter.Add(GameEnum.AbilityRarity.SR);
			}
			if (!_element[(int)ElementType.SSR].IsEnable) {
				filter.Add(GameEnum.AbilityRarity.SSR);
			}

			return filter;
		}

		public void AllClear()
		{
			foreach (var item in _element) {
				item.SetViewMode(false);
			}
		}

		public void AllCheck()
		{
			foreach (var item in _element) {
				item.SetViewMode(true);
			}
		}

		public void SetCheckElement(List<GameEnum.Parameter> parameterList,List<GameEnum.AbilityRarity> rarityList)
		{
			// Starting from all checked means any item that is absent from both lists ends up
			// checked.
			foreach (var item in _element) {
				item.SetViewMode(true);
			}

			foreach (var element in parameterList) {
				// Values with no case here leave their boxes checked, and duplicate values simply
				// uncheck the same box again.
				switch (element) {
				case GameEnum.Parameter.HEALTH:
					_element [(int)ElementType.HEALTH].SetViewMode (false);
					break;
				case GameEnum.Parameter.ATTACK:
					_element [(int)ElementType.ATTACK].SetViewMode (false);
					break;
				case GameEnum.Parameter.DEFENSE:
					_element [(int)ElementType.DEFENSE].SetViewMode (false);
					break;
				}
			}

            foreach (var element in rarityList)
            {
                switch (element)
                {
                    case GameEnum.AbilityRarity.N:
                        _element[(int)ElementType.N].SetViewMode(false);
                        break;
                    case GameEnum.AbilityRarity.HN:
                        _element[(int)ElementType.HN].SetViewMode(false);
                        break;
                    case GameEnum.AbilityRarity.R:
                        _element[(int)ElementType.R].SetViewMode(false);
                        break;
                    case GameEnum.AbilityRarity.HR:
                        _element[(int)ElementType.HR].SetViewMode(false);
                        break;
                    case GameEnum.AbilityRarity.SR:
                        _element[(int)ElementType.SR].SetViewMode(false);
                        break;
                    case GameEnum.AbilityRarity.SSR:
                        _element[(int)ElementType.SSR].SetViewMode(false);
                        break;
                }
            }
		}
	}
}
