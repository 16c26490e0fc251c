/*
 * Drives a scrolling list that shows either the list of events or the stages of one selected
 * event, using a fixed pool of eight real cells. InitStoryList builds the pool and must run first;
 * CreateStoryCells stores the event data, and _UpdateCells turns the current mode into the virtual
 * cell list handed to the base list. Choosing an event in event view records SelectedEventId,
 * which stage view later looks up in _events when ChangeList switches modes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Dalnomex.Api;
using GameEnum;
using Network;

namespace Home.Playback
{
    public class EventStoryDragArea : TalsaRa.ListDragArea
    {
        /// <summary>
        /// LIST_TOP_EVENT_MARGIN builds the event-view size changer and LIST_STAGE_EVENT_MARGIN the
        /// stage-view one in InitStoryList; both share LIST_BOTTOM_MARGIN.
        /// </summary>
        private const float LIST_TOP_EVENT_MARGIN = 178f;
        private const float LIST_STAGE_EVENT_MARGIN = 320f;
        private const float LIST_BOTTOM_MARGIN = 246f;

        private const int MAX_CELL_NUM = 8;

        // Elements
        [SerializeField] private UIPanel _panel;
        [SerializeField] private EventStoryRealCell _prefab;

        [SerializeField] private EventBannerHolder _eventBanners;
        
        // Members
        private ListAreaSizeChanger _areaRect;
        private ListAreaSizeChanger _stageRect;

        /// <summary>
        /// Holds the list passed to CreateStoryCells by reference, so later changes to that list
        /// are seen when stage view looks up an event.
        /// </summary>
        private List<UserEventStoriesInfo> _events = new List<UserEventStoriesInfo>();
        private List<EventStoryRealCell> _realCells = new List<EventStoryRealCell>();
        private List<EventStoryVirtualCell> _eventCells = new List<EventStoryVirtualCell>();

        /// <summary>
        /// True for the list of events, false for the stages of SelectedEventId; it picks the
        /// callback in _OnSelectCell, the data in _UpdateCells and the widget in
        /// GetRealCellWidgets.
        /// </summary>
        private bool _isEventView = true;

        public string SelectedEventId { get; private set; }
        public int ContentsCount { get; private set; }

        public Action<EventStoryVirtualCell> OnStoryCellClick { get; set; }
        public Action<EventStoryVirtualCell> OnEventCellClick { get; set; }

        public void InitStoryList()
        {
            // Setup
            _areaRect = new ListAreaSizeChanger(LIST_TOP_EVENT_MARGIN, LIST_BOTTOM_MARGIN);
            _stageRect = new ListAreaSizeChanger(LIST_STAGE_EVENT_MARGIN, LIST_BOTTOM_MARGIN);
            
            // Clearing first empties _realCells, so a repeated call starts the pool from zero
            // before adding eight new cells.
            ClearStoryList();

            // Create fixed cell
            for (int i = 0; i < MAX_CELL_NUM; i++)
            {
                EventStoryRealCell cell = Instantiate(_prefab);
                cell.OnSelectCell = _OnSelectCell;
                
                CellAdd(cell);
                _realCells.Add(cell);
            }

            SelectedEventId = null;

            // Scroll bar
            if (ScrollBar != null)
            {
                ListAreaSizeChanger.SetScrollBarParameter(ScrollBar);
                ScrollBar.SetHide();
            }
        }

        public void ClearStoryList()
        {
            ContentsCount = 0;

            ListClear();

            _events.Clear();
            _realCells.Clear();
            _eventCells.Clear();
        }

        public void CreateStoryCells(List<UserEventStoriesInfo> stories, string eventId = null)
        {
            ListHide();
            
            _RealCellsInitialize();

            SelectedEventId = eventId;
            
            _events = stories;
            // A null or empty eventId shows the events themselves; a non-empty one shows the
            // stages of that event, found in stories by eventId.
            _isEventView = string.IsNullOrEmpty(eventId);

            ContentsCount = 0;

            _eventCells.Clear();

            for (int i = 0; i < stories.Count; i++)
            {
                var data = new EventStoryVirtualCell(i, stories[i]);
                _eventCells.Add(data);
            }
            
            ContentsCount = _eventCells.Count;

            // Update virtual cell
            SetVirtualCellList(_UpdateCells());

            // Initialize position
            SetInitialize();

            ListShow();
        }

        void _OnSelectCell(EventStoryVirtualCell vCell)
        {
            // In stage view the tapped stage goes straight to OnStoryCellClick and SelectedEventId
            // is left unchanged.
            if (_isEventView == false)
            {
                if (OnStoryCellClick != null)
                {
                    OnStoryCellClick(vCell);
                }

                return;
            }

            SelectedEventId = vCell.EventId;
            
            if (OnEventCellClick != null)
            {
                OnEventCellClick(vCell);
            }

            // After an event is chosen, OnStoryCellClick receives null, marking that no stage is
            // selected yet.
            if (OnStoryCellClick != null)
            {
                OnStoryCellClick(null);
            }
        }

        public void ChangeList(PlaybackDisplay.PlaybackView type)
        {
            _isEventView = (type == PlaybackDisplay.PlaybackView.PLAYBACK_EVENT_TITLE);
            
            // The list is not shown again in this method; ListAnimation(true) is what calls
            // ListShow.
            ListHide();

            if (_isEventView)
            {
                _areaRect.ApplyTo(this);
            }
            else
            {
                _stageRect.ApplyTo(this);
            }

            _RealCellsInitialize();
            SetVirtualCellList(_UpdateCells());
            
            SetInitialize();
        }

        void _RealCellsInitialize()
        {
            foreach (var cell in _realCells)
            {
                cell.Initialize(this);
            }
        }

        List<TalsaRa.ListVirtualCellBase> _UpdateCells()
        {
            List<TalsaRa.ListVirtualCellBase> newList = new List<TalsaRa.ListVirtualCellBase>();
            ContentsCount = 0;

            if (_isEventView)
            {
                foreach (var cell in _eventCells)
                {
                    newList.Add(cell);
                }
            }
            else
            {
                // Stage view with a SelectedEventId that matches no event, including null, gives
                // an empty list and ContentsCount 0.
                var stories = _events.Find(item => item.eventId == SelectedEventId);
                if (stories == null)
                {
                    return newList;
                }
                
                for (int i = 0; i < stories.stages.Count; i++)
                {
                    var data = new EventStoryVirtualCell(i, stories.stages[i]);
                    newList.Add(data);
                }
            }
            
            // ContentsCount follows the mode: three events with five stages in the selected one
            // give 3 in event view and 5 in stage view.
            ContentsCount = newList.Count;

            return newList;
        }

        public Sequence ListAnimation(bool show)
        {
            Sequence viewSeq = DOTween.Sequence();

            if(show)
            {
                viewSeq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetRealCellWidgets(), false);
                
                // Before the fade starts, the scroll bar background anchors are refreshed so
                // scrollBaseLength is read from its current height.
                viewSeq.PrependCallback(() =>
                {
                    if (ScrollBar != null)
                    {
                        ScrollBar.scrollBarBack.UpdateAnchors();
                        ScrollBar.scrollBaseLength = ScrollBar.scrollBarBack.height;
                    }
                });
                
                // When the fade ends, the scroll bar parameters are set again and the bar hidden,
                // as in InitStoryList.
                viewSeq.AppendCallback(() =>
                {
                    if (ScrollBar != null)
                    {
                        ListAreaSizeChanger.SetScrollBarParameter(ScrollBar);
                        ScrollBar.SetHide();
                    }
                });

                ListShow();
            }
            else
            {
                viewSeq = DalnomexCommonAnimation.CommonTransition.FadeSlideOut(GetRealCellWidgets());
            }

            return viewSeq;
        }

        List<UIWidget> GetRealCellWidgets()
        {
            List<UIWidget> result = new List<UIWidget>();

            foreach(var cell in _realCells)
            {
                UIWidget widget = (!_isEventView) ? cell.StageWidget : cell.AreaWidget;
                // The position is reset to the origin so every fade-slide starts from the same
                // place, whatever an earlier animation left.
                widget.transform.localPosition = Vector3.zero;
                
                result.Add(widget);
            }

            return result;
        }

        public void GetBannerTexture2D(string path, Action<Texture2D> onLoadFinished)
        {
            _eventBanners.GetBannerTexture2D(path, onLoadFinished);
        }
    }
}
