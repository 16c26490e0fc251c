/*
 * A draggable cheer-item icon that can be dropped on a character to spend that cheer. A press asks
 * the owning TrainingCheerItemList for its single selection slot; if granted, it records the
 * pointer height, shows a selection marker prefab and claims the slot. Dragging hides the marker,
 * stops the scroll view from following and raises depth. A drop fires onCheer only when
 * enableCheer is set, the surface has an ImtimacyView parent and the pointer ended far enough
 * above the press. Release frees the list's slot again.
 */
namespace Home.Training
{
    using System;
    using System.Collections;

    using TalsaRa;
    using TalsaRa.InvokeExtension;

    using UnityEngine;

    public class TrainingCheerIcon : TrainingDragDropBase
    {
        /// <summary>
        /// Minimum upward travel from press to drop for a drop to count as a cheer. For example, a
        /// press at y=300 needs a drop above y=500.
        /// </summary>
        private const float ADDITIONAL_POSITION = 200f;
        private const float MOVE_START_DISTANCE = 50f;

        [SerializeField]
        private UIWidget _mWidget;
        [SerializeField]
        private GameObject _selectPref;
        [SerializeField]
        private UIDragScrollView _dragScrollView;

        [SerializeField]
        private UISprite _itemTexure;

        /// <summary>
        /// Fires on every press, before the selection check, so it runs even when another icon
        /// holds the selection.
        /// </summary>
        public Action onPress;
        public Action onDragDropStartHandler;
        public Action onDragDropReleaseHandler;

        public Action<string> onSelect;
        public Action<string, string> onCheer;

        public String cheerId { get; private set; }
        /// <summary>
        /// Set by TrainingCheerItemButton from the user's support points; while false, no drop can
        /// fire onCheer.
        /// </summary>
        public bool enableCheer;

        private bool isMoving;
        private bool isSelect;

        /// <summary>
        /// Written only by presses that pass EnableSelect, so a blocked press leaves the earlier
        /// value in place.
        /// </summary>
        private float _touchStartPosition;

        /// <summary>
        /// The marker instance, parented under this icon; CreateSelect's null check keeps it to one
        /// at a time.
        /// </summary>
        GameObject _select;

        TrainingCheerItemList _trainingCheerItemList;

        public void SetUp(String cheerId, TrainingCheerItemList list)
        {
            this.cheerId = cheerId;
            _itemTexure.spriteName = TrainingHelper.GetTrainingCheerIconPath(cheerId);
            _trainingCheerItemList = list;
            // Sets the base class's drag restriction to Vertical.
            this.restriction = Restriction.Vertical;
        }

        protected override void Awake()
        {
            base.Awake();
            this.isMoving = false;
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnPress(bool isPressed)
        {
            base.OnPress(isPressed);
        }

        protected override void OnPress()
        {
            base.OnPress();
            onPress.InvokeSafe();
            // EnableSelect is true when no id is held or this id is held, so a press while another
            // icon is held stops here.
            if (!_trainingCheerItemList.EnableSelect(cheerId))
            {
                return;
            }
            _touchStartPosition = InputManager.position.y;
            onSelect.InvokeSafe(cheerId);
            CreateSelect();
            // The list stores the id only when its slot is empty, so the first icon pressed keeps
            // it until OnRelease resets it.
            _trainingCheerItemList.SetSelectedCheerId(cheerId);
        }

        protected override void DragDropStart()
        {
            onDragDropStartHandler.InvokeSafe();
            // OnRelease reads this flag to tell a tap from a drag.
            isMoving = true;
            if (_select != null)
            {
                _select.SetActive(false);
            }
            _dragScrollView.enabled = false;
            // Lifts the icon above its siblings while dragged; both exit paths of
            // OnDragDropRelease subtract the same 50.
            AddDepth(50);
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            if (!isMoving)
            {
                // A release with no drag start is reported to the list as NO_DRAG.
                _trainingCheerItemList.OnErrorAction(TrainingDefine.CHEER_ERROR_TYPE.NO_DRAG);
            }
            isMoving = false;
            _dragScrollView.enabled = true;
            // Frees the list's slot so any icon can be pressed next.
            _trainingCheerItemList.ResetSelectedCheerId();
        }

        protected override void OnDragDropRelease(GameObject surface)
        {
            base.OnDragDropRelease(surface);
            onDragDropReleaseHandler.InvokeSafe();
            // Unaffordable or off-target drops skip the cheer but still restore depth and the
            // selection marker.
            if (!enableCheer || surface == null)
            {
                AddDepth(-50);
                StartCoroutine(_ActiveSelect());
                return;
            }
            if (onCheer != null)              
            {
                // Strictly greater: a press at 300 and a drop at exactly 500 does nothing.
                if (InputManager.position.y > _touchStartPosition + ADDITIONAL_POSITION)
                {
                    // Searches upward from the dropped-on surface; a surface with no ImtimacyView
                    // above it gives no cheer.
                    var trainingCheerCharacter =  surface.GetComponentInParent<ImtimacyView>();
                    if( trainingCheerCharacter != null )
                    {
                        onCheer(cheerId, trainingCheerCharacter.characterId);
                    }
                }
            }
            AddDepth(-50);
            StartCoroutine(_ActiveSelect());
        }

        private IEnumerator _ActiveSelect()
        {
            // After the 0.1 s wait the marker reappears, unless DestroySelect cleared it in the
            // meantime.
            yield return new WaitForSeconds(0.1f);
            if (_select != null)
            {
                _select.SetActive(true);
            }
        }

        protected override void OnDragDropMove(Vector2 delta)
        {
            // Ignores delta and puts the icon at the pointer position scaled by lossyScale, with z
            // set to 0.
            transform.position = new Vector3(InputManager.position.x * transform.lossyScale.x, InputManager.position.y * transform.lossyScale.y, 0);
        }

        public void DestroySelect()
        {
            if (_select != null)
            {
                Destroy( _select);
                _select = null;
            }
        }
        
        public void CreateSelect()
        {
            if (_select == null)
            {
                _select = Instantiate(_selectPref);
                // Passing false keeps the prefab's local transform, so it sits relative to this
                // icon.
                _select.transform.SetParent(this.transform, false);
            }
        }

    }
}
