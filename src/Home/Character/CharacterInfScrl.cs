/*
 * Fills an infinite horizontal scroll with one cell per master character, rotated so that the
 * requested character lands in cell 0. It reports scroll start, scroll end and the centered
 * character to its owner through callbacks. CreateCharacterCells must run first: it builds the
 * cells, hooks the base class center and move-end callbacks, and waits until every created cell
 * has loaded its first image. StartAnimation then fades the cells in and shows their buttons. Only
 * after that does it hook the drag-start and center-finished handlers.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using Network;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

namespace Home.Character
{
    public class CharacterInfScrl : AbstInfiniteScroll<CharacterListCell>
    {
        const float CELL_WIDTH = 200f;

        protected override float cellSize { get { return CELL_WIDTH; } }

        [SerializeField]
        private CharacterListCell   _cellPrefab = null;
        [SerializeField]
        private UILabel     _messageText = null;

        public string CenterCharacterId { get; private set; }
        public int CenterIndex { get; private set; }

        public Action<string> OnCellClick { get; set; }
        public Action<string> OnReadBtnClick { get; set; }

        /// <summary>
        /// Null until CreateCharacterCells runs, and null again after ClearCharacterCells.
        /// </summary>
        ReadOnlyCollection<Network.CharacterInfo>   _charaInfos = null;
        /// <summary>
        /// This offset is added to each cell index so that cell 0 shows the requested character. It
        /// is not reset, so if no id matches it keeps its earlier value.
        /// </summary>
        int _charaIndex = 0;

        /// <summary>
        /// Holds the cells created in this pass until the intro animation has shown their buttons.
        /// </summary>
        List<CharacterListCell> _startList = new List<CharacterListCell>();

        /// <summary>
        /// Counts created cells whose first image has not loaded yet; CreateCharacterCells waits
        /// for it to reach zero.
        /// </summary>
        int _loadCount = 0;

        public Action<string>  OnStartAnimationFinished { get; set; }
        public Action           OnScrollStarted { get; set; }
        public Action<string>   OnScrollFinished { get; set; }

        public IEnumerator CreateCharacterCells(string charaId)
        {
            _charaInfos = DalnomexDataManager.GetMaster().characterList;

            if( _charaInfos.Count == 0)
            {
                Debug.LogError("CharacterMaster is empty.");
                yield break;
            }

            // The loop does not break, so with duplicate ids the last match wins.
            foreach( var cInfo in _charaInfos)
            {
                if( cInfo.characterId == charaId)
                    _charaIndex = _charaInfos.IndexOf(cInfo);
            }

            _startList.Clear();
            CreateCells(_charaInfos.Count
                , _cellPrefab
                , OnCreateCellObject);
            
            onChangeCenter     = _UpdateCenterIndex;
            onMoveEndCell   = ChangeCellStatus;

            //  初期化
            CenterIndex = 0;
            CenterCharacterId = charaId;
            // If any created cell never reports its first image load, this wait does not end.
            yield return new WaitUntil(()=> { return (_loadCount <= 0); });
        }

        void OnCreateCellObject(ScrollCellParam param)
        {
            var cell = param.component;
            cell.ClickAction = OnCellClick;
            cell.ReadAction  = OnReadBtnClick;
            // Each cell clears this callback after its first load, so the counter drops exactly
            // once per cell.
            cell.OnFirstImageLoaded = _OnFirstImageLoaded;
            _startList.Add(cell);
            // The counter rises before ChangeCellStatus starts the image load, so it still
            // balances to zero even when a load completes immediately.
            _loadCount += 1;
            ChangeCellStatus(param);
        }

        void _OnFirstImageLoaded()
        {
            _loadCount -= 1;
        }

        void _UpdateCenterIndex(ScrollCellParam param)
        {
            if( param == null)
                return;
            CenterIndex = param.index;
            var cell = param.component;
            CenterCharacterId = cell.CharacterId;
        }

        void ChangeCellStatus(ScrollCellParam param)
        {
            if( param == null)
                return;
            var cell = param.component;
            // The rotated index wraps once. For example, with 10 characters and _charaIndex 7,
            // cell 5 gives 12, minus 10, so the cell shows character 2. An index of 2 × Count or
            // more would not be wrapped.
            int index = param.index + _charaIndex;
            if(index >= _charaInfos.Count)
                index -= _charaInfos.Count;
            cell.SetupCellParam(_charaInfos[index]);
        }

        public void ClearCharacterCells()
        {
            Reset();
            _startList.Clear();
            _charaInfos = null;
        }

        public void MoveLeftOnce()
        {
            if(OnScrollStarted != null)
                OnScrollStarted();
            MoveCenterCellOnce(true);
        }

        public void MoveRightOnce()
        {
            if(OnScrollStarted != null)
                OnScrollStarted();
            MoveCenterCellOnce(false);
        }

        public void StartAnimation()
        {
            List<UIWidget> widgets = new List<UIWidget>();
            foreach(var cell in _startList)
                widgets.Add(cell.ImageWidget);
                
            // The callback runs only after the fade-zoom of every start cell has finished.
            var seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(widgets);
            seq.AppendCallback(()=>{
                if(OnStartAnimationFinished != null)
                    OnStartAnimationFinished(CenterCharacterId);

                foreach(var cell in _startList)
                    cell.DispButtons();
                _startList.Clear();

                // Drag start and centering end are hooked only here, so these handlers do not fire
                // during the intro fade.
                onDragStarted = _OnScrollStarted;
                onCenterOnChildFinished = _OnScrollFinished;
            });
            seq.Play();
        }

        void _OnScrollStarted()
        {
            TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME
                , DalnomexResourceDefine.SE.Common.SWIPE);

            if(OnScrollStarted != null)
                OnScrollStarted();
        }

        void _OnScrollFinished()
        {
            if(OnScrollFinished != null)
                OnScrollFinished(CenterCharacterId);
        }
    }
}
