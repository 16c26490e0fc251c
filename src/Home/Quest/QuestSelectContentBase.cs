/*
 * Base class for the pages of the quest select screen. It hands out the shared list area, list
 * panel, list object and tab list that belong to the parent QuestSelectDisplay. The lifecycle
 * hooks run as SetupStart (a coroutine that enables the panel), SetupComplete, EndTaskStart, then
 * EndTaskComplete, which disables the panel again. The CorrectRate overloads turn a target cell
 * into a scroll rate from 0 to 1 between the list's edges.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Network;
using Home.BattleSetting;

namespace Home.Quest
{
    using Network;

    public class QuestSelectContentBase : MonoBehaviourExtend
    {
        [SerializeField] protected UIPanel _panel;
        [SerializeField] protected QuestSelectDisplay questSelectDisplay;

        [SerializeField] protected UIWidget container;

        public UIPanel panel
        {
            get
            {
                return _panel;
            }
        }

        public ListDragArea listArea
        {
            get
            {
                return questSelectDisplay.listArea;
            }
        }

        public UIPanel listPanel
        {
            get
            {
                return questSelectDisplay.listAreaPanel;
            }
        }

        public ListDragObject listObject
        {
            get
            {
                return questSelectDisplay.listObject;
            }
        }

        /// <summary>
        /// Subclasses override this; the base reports AREA.
        /// </summary>
        public virtual SelectState selectState
        {
            get
            {
                return SelectState.AREA;
            }
        }

        public ScrollListTab tabList
        {
            get
            {
                return questSelectDisplay.scrollTabList;
            }
        }

        public virtual IEnumerator SetupStart()
        {
            panel.enabled = true;
            yield break;
        }

        public virtual void SetupComplete()
        {
        }

        public virtual void EndTaskStart()
        {
        }

        public virtual void EndTaskComplete()
        {
            panel.enabled = false;
        }

        protected List<UIWidget> GetCellWidgets()
        {
            return questSelectDisplay.GetCellWidgets();
        }

        /// <summary>
        /// Puts the panel at the origin when center is true, otherwise one screen width to the
        /// right.
        /// </summary>
        public void MoveContent(bool center)
        {
            var pos = Vector3.zero;
            if (!center) {
                pos.x = ScreenManager.ScreenSize.x;
            }
            panel.transform.localPosition = pos;
        }

        /// <summary>
        /// Index 0, an empty list or an index out of range gives 0. The last cell's y is used as
        /// the origin. For example, with edges 0 and 100, last cell y -300 and target y -250, pos =
        /// 100 + 250 - 300 = 50, which gives a rate of 0.5.
        /// </summary>
        protected float CorrectRate(int targetIndex, List<ListVirtualCellBase> virtualCells) {
            if (targetIndex <= 0 || virtualCells.Count <= 0 || targetIndex >= virtualCells.Count)
                return 0.0f;

            // もっとも最小スクロール位置のオブジェクト
            float start = virtualCells[virtualCells.Count - 1].VirtualPosition.y;

            // もっとも左のスクロールエッジ
            float edgeStart = listObject.edgeStart;

            // もっとも右のスクロールエッジ
            float edgeEnd = listObject.edgeEnd;

            // 左:0.0 右:1.0 にクランプする目標初期位置
            float pos = Mathf.Clamp(edgeEnd - virtualCells[targetIndex].VirtualPosition.y + start, edgeStart, edgeEnd);

            return Mathf.Clamp01((pos - edgeStart) / (edgeEnd - edgeStart));
        }

        /// <summary>
        /// Assumes evenly spaced cells, with the last one at edgeEnd. For example, with edges 0 and
        /// 400, 10 cells, target 7 and size 100, pos = 400 - 2*100 = 200, which gives 0.5. The last
        /// cell gives 1, and targets further back clamp to 0.
        /// </summary>
        protected float CorrectRate(int targetIndex, int maxCellCount, float cellSize) {
            // もっとも左のスクロールエッジ
            float edgeStart = listObject.edgeStart;

            // もっとも右のスクロールエッジ
            float edgeEnd = listObject.edgeEnd;

            // 左:0.0 右:1.0 にクランプする目標初期位置
            float pos = Mathf.Clamp(edgeEnd - (maxCellCount - 1 - targetIndex) * cellSize, edgeStart, edgeEnd);

            return Mathf.Clamp01((pos - edgeStart) / (edgeEnd - edgeStart));
        }

        /// <summary>
        /// True until the user's tutorial is marked cleared.
        /// </summary>
        protected bool IsTutorial {
            get {
                return !DalnomexDataManager.GetUser().tutorial.isCleared;
            }
        }

        protected TutorialInfoController TutorialController {
            get {
                return questSelectDisplay.GetTutorialController();
            }
        }

        /// <summary>
        /// The base does nothing; pages override this to script their tutorial steps.
        /// </summary>
        protected virtual IEnumerator PlayMainTutorialCoroutine() {
            yield break;
        }

        /// <summary>
        /// Runs the tutorial coroutine on this component, so it stops if this object is disabled or
        /// destroyed.
        /// </summary>
        public void PlayMainTutorial() {
            this.StartCoroutine(PlayMainTutorialCoroutine());
        }
    }
}
