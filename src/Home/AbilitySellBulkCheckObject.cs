/*
 * Holds nine toggle elements, three for parameters and six for rarities, for the bulk sell
 * selection, and turns their state into filter lists. Each element toggles on click. Start calls
 * SetViewMode(true) on all parameters and on N, HN and R, and SetViewMode(false) on HR, SR and
 * SSR.
 */
using TalsaRa;
using System.Collections.Generic;
using UnityEngine;
using GameEnum;

namespace Home
{
    public class AbilitySellBulkCheckObject : MonoBehaviourExtend
    {
        /// <summary>
        /// Indexed by ElementType, so the serialized array must follow that order and hold at least
        /// nine entries.
        /// </summary>
        [SerializeField]
        private AbilitySortElementObject[] _element;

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

        void Start()
        {
            
            for (int i = 0; i < _element.Length; i++)
            {
                // Copied on each pass so each closure toggles its own element instead of reading
                // the loop's final index.
                int index = i;
                _element[i].button.onClick = () =>
                {
                    _element[index].ToggleView();
                };
            }

            InitCheckElement();
        }

        /// <summary>
        /// Returns the parameters whose element is not IsEnable; with all three enabled the list is
        /// empty.
        /// </summary>
        public List<Parameter> GetParameterFilter()
        {
            var filter = new List<Parameter>();
            if (!_element[(int)ElementType.HEALTH].IsEnable) filter.Add(Parameter.HEALTH);
            if (!_element[(int)ElementType.ATTACK].IsEnable) filter.Add(Parameter.ATTACK);
            if (!_element[(int)ElementType.DEFENSE].IsEnable) filter.Add(Parameter.DEFENSE);
            return filter;
        }

        /// <summary>
        /// Same rule for rarities: if only HR, SR and SSR are not IsEnable, the result is [HR, SR,
        /// SSR], in enum order.
        /// </summary>
        public List<AbilityRarity> GetRarityFilter()
        {
            var filter = new List<AbilityRarity>();
            if (!_element[(int)ElementType.N].IsEnable) filter.Add(AbilityRarity.N);
            if (!_element[(int)ElementType.HN].IsEnable) filter.Add(AbilityRarity.HN);
            if (!_element[(int)ElementType.R].IsEnable) filter.Add(AbilityRarity.R);
            if (!_element[(int)ElementType.HR].IsEnable) filter.Add(AbilityRarity.HR);
            if (!_element[(int)ElementType.SR].IsEnable) filter.Add(AbilityRarity.SR);
            if (!_element[(int)ElementType.SSR].IsEnable) filter.Add(AbilityRarity.SSR);
            return filter;
        }

        public void AllClear()
        {
            foreach (var element in _element)
            {
                element.SetViewMode(false);
            }
        }

        public void AllCheck()
        {
            foreach (var element in _element)
            {
                element.SetViewMode(true);
            }
        }

        private void InitCheckElement()
        {
            _element[(int)ElementType.HEALTH].SetViewMode(true);
            _element[(int)ElementType.ATTACK].SetViewMode(true);
            _element[(int)ElementType.DEFENSE].SetViewMode(true);

            _element[(int)ElementType.N].SetViewMode(true);
            _element[(int)ElementType.HN].SetViewMode(true);
            _element[(int)ElementType.R].SetViewMode(true);

            _element[(int)ElementType.HR].SetViewMode(false);
            _element[(int)ElementType.SR].SetViewMode(false);
            _element[(int)ElementType.SSR].SetViewMode(false);
        }

    }
}
