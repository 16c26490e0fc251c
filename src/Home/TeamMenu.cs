/*
 * Runs the three-button team menu. SetupMenu anchors the menu strip to a parent and wires each
 * button to report its team. A frame marker is moved under whichever button was chosen last.
 * Clicks are passed to OnClickButton before the marker moves.
 */
namespace Home
{
    using TalsaRa;
    using UnityEngine;

    public class TeamMenu : MonoBehaviourExtend
    {
        [SerializeField]
        private UIWidget _widget;

        [SerializeField]
        private DalnomexButtonBase _dogButton;

        [SerializeField]
        private DalnomexButtonBase _catButton;

        [SerializeField]
        private DalnomexButtonBase _rabbitButton;

        [SerializeField]
        private GameObject _frame;

        private System.Action<ViewType> _onClickButton;

        /// <summary>
        /// Position of the frame inside the button it is attached to.
        /// </summary>
        private readonly Vector3 FRAME_POS = new Vector3(0.3f, -0.4f, 0);

        public enum ViewType
        {
            DOG = 0,
            CAT = 1,
            RABBIT = 2
        }

        public System.Action<ViewType> OnClickButton
        {
            get
            {
                return _onClickButton;
            }

            set
            {
                _onClickButton = value;
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetupMenu(GameObject parent)
        {
            // Left and right are inset 9 from the parent's edges. Bottom and top are both measured
            // from the parent's bottom edge (112 and 186), which gives a strip 74 high.
            _widget.leftAnchor.Set(parent.transform, 0f, 9);
            _widget.rightAnchor.Set(parent.transform, 1f, -9);
            _widget.bottomAnchor.Set(parent.transform, 0f, 112);
            _widget.topAnchor.Set(parent.transform, 0f, 186);
            _widget.ResetAndUpdateAnchors();

            // Assigning onClick replaces any earlier handler, so calling SetupMenu again does not
            // add duplicate handlers.
            _dogButton.onClick = () =>
            {
                ButtonAction(ViewType.DOG);
            };
            _catButton.onClick = () =>
            {
                ButtonAction(ViewType.CAT);
            };
            _rabbitButton.onClick = () =>
            {
                ButtonAction(ViewType.RABBIT);
            };

            // Starts with DOG marked, without calling OnClickButton.
            ChangeMenu(TeamMenu.ViewType.DOG);
        }

        private void ButtonAction(ViewType viewType)
        {
            if (OnClickButton != null)
            {
                OnClickButton(viewType);
            }

            ChangeMenu(viewType);
        }

        private void ChangeMenu(ViewType viewType)
        {
            var button = GetButton(viewType);
            // The frame is reparented under the button and then placed at FRAME_POS in that
            // button's local space.
            _frame.transform.SetParent(button.transform);
            _frame.transform.localPosition = FRAME_POS;
        }

        private DalnomexButtonBase GetButton(ViewType viewType)
        {
            switch (viewType)
            {
                case ViewType.DOG:
                    return _dogButton;
                case ViewType.CAT:
                    return _catButton;
                case ViewType.RABBIT:
                    return _rabbitButton;
            }

            // Values outside the three teams fall back to the dog button.
            return _dogButton;
        }
    }
}
