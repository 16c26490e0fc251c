/*
 * Builds the single scrollable cell of the options list by stacking three option groups
 * vertically: sound, battle and notification. It passes initialize, reset-to-default, save and
 * change-callback calls on to each group in that order. The cell's height and the list of each
 * group's base widget are gathered as the groups are added.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TalsaRa;

namespace Home.Option
{
    public class OptionRealCell : TalsaRa.ListRealCellBase
    {
        /// <summary>
        /// Vertical gap added after each group.
        /// </summary>
        public const int CELL_MERGIN = 10;
        private List<OptionContentGroup> _groups;
        private List<UIWidget> _baseWidgets;
        #region Public 

        /// <summary>
        /// Write-only. It assigns the same callback to every group.
        /// </summary>
        public System.Action onChange { set { foreach (var g in _groups) { g.onChange = value; } } }
        /// <summary>
        /// True as soon as any one group reports a change.
        /// </summary>
        public bool changed { get { foreach (var g in _groups) { if (g.changed) return true; } return false; } }
        public int height { get; private set; }

        #region private 

        /// <summary>
        /// Places the new group directly under the ones already added, at y equal to minus the
        /// current height. It then grows the height by that group's widget height plus the gap.
        /// </summary>
        private void AddGroup<T>() where T : OptionContentGroup
        {
            UnityEngine.GameObject child = new UnityEngine.GameObject(typeof(T).ToString());
            AddChildWithLocalTransform(child.gameObject);
            child.transform.localPosition = new UnityEngine.Vector3(0, -height, 0);
            T com = child.AddComponent<T>();
            com.OnCreate();
            _groups.Add(com);
            _baseWidgets.Add(com.baseWidget);
            height += (com.baseWidget.height + CELL_MERGIN);
        }

        void Awake()
        {
            _groups = new List<OptionContentGroup>();
            _baseWidgets = new List<UIWidget>();
            // Starts at a 5-unit top offset. Example: group heights of 100, 200 and 150 put the
            // groups at -5, -115 and -325, and the total height ends at 485.
            height = 5;
            AddGroup<OptionContentSoundGroup>();
            AddGroup<OptionContentBattleGroup>();
            AddGroup<OptionContentNotiGroup>();
            // Shifts every group up by half the total height, using integer division, to centre
            // the stack. With a total of 485, each group moves up by 242.
            foreach(OptionContentGroup group in this._groups)
            {
                UnityEngine.Vector3 pos = group.transform.localPosition;
                pos.y += (height / 2);
                group.transform.localPosition = pos;
            }
        }

        #endregion

        public void Initialize()
        {
            foreach (var g in _groups)
            {
                g.OnInitialize();
            }
        }

        public void InitializeSetting()
        {
            foreach (var g in _groups)
            {
                g.OnInitializeSetting();
            }
        }

        /// <summary>
        /// Yields each group's save in turn, so one group finishes before the next starts.
        /// </summary>
        public IEnumerator Save()
        {
            foreach (var g in _groups)
            {
                yield return g.OnSave();
            }
        }

        public List<UIWidget> GetCellWidgetList()
        {
            return  _baseWidgets;
        }
        #endregion
    }
}
