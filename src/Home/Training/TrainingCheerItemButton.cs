/*
 * Binds one cheer entry to its TrainingCheerIcon and labels. Initialize wires the icon's callbacks
 * and fills in the name, the time in minutes and the price. It then compares the user's
 * supportPoint with the price to set the unavailable base and the icon's enableCheer. The list
 * calls SelectedItem on every button, so only the matching icon keeps a marker. UpdateOnApiCall
 * re-runs the affordability check after points change.
 */
namespace Home.Training
{
    using System;
    using TalsaRa;
    using TalsaRa.InvokeExtension;
    using UnityEngine;
    using Dalnomex.Api;

    [RequireComponent(typeof(TrainingCheerIcon))]
    public class TrainingCheerItemButton : MonoBehaviour
    {
        private UITexture _icon;

        [SerializeField]
        private UILabel _name;
        [SerializeField]
        private UILabel _shortcatTime;
        [SerializeField]
        private UILabel _needPoint;

        [SerializeField]
        private TrainingCheerIcon _cheerIcon;

        [SerializeField]
        private UISprite _enableBase;
        [SerializeField]
        private UISprite _unableBase;

        TrainingCheerItemList _trainingCheerItemList;

        private UIWidget _widget;

        private string _cheerId;

        public bool enabledCollider
        {
            // Passes straight through to the icon's collider flag;
            // TrainingCheerItemList.ButtonTween turns it off for the duration of its tween.
            get { return _cheerIcon.enabledCollider; }
            set { _cheerIcon.enabledCollider = value; }
        }

        private int _point;

        public Action OnDragDropStartHandler;
        public Action OnDragDropEndHandler;

        private void Start()
        {
            // Assigned in Start, so GetWidget returns null if called before Start runs.
            _widget = GetComponent<UIWidget>();
        }

        public void Initialize(string cheerId, string name, ulong time, int point, Action<string, string> onClick,  Action<string> onSelectedItem, TrainingCheerItemList list)
        {
            _cheerIcon = GetComponent<TrainingCheerIcon>();
            _cheerId = cheerId;
            _cheerIcon.SetUp(cheerId, list);
            _cheerIcon.onPress = () =>
            {
                // Press reports this button's id; the list passes its SelectedItem here, which
                // broadcasts the id to every button.
                onSelectedItem(_cheerId);
            };
            // These handlers are copied at this moment, so they must be assigned before
            // Initialize, as the list does.
            _cheerIcon.onDragDropStartHandler = OnDragDropStartHandler;
            _cheerIcon.onDragDropReleaseHandler =  OnDragDropEndHandler;
            _cheerIcon.onCheer = onClick;
            _trainingCheerItemList = list;

            // Time is taken as milliseconds and truncated to minutes: 180000 gives "-3" and 90000
            // gives "-1".
            ulong min = time / 1000 / 60;
            _name.text = name;
            _shortcatTime.text = "-" + min;
            _needPoint.text = Localize.Get("training.cheer_item_price", point);
            _point = point;
            UpdateUI();
        }

        public void SelectedItem(String cheerId)
        {
            // While some other icon holds the list's selection, markers are left as they are.
            if (!_trainingCheerItemList.EnableSelect(cheerId))
            {
                return;
            }
            if (_cheerIcon == null)
            {
                return;
            }
            if (cheerId == _cheerId)
            {
                _cheerIcon.CreateSelect();
            }
            else
            {
                _cheerIcon.DestroySelect();
            }
        }

        public UIWidget GetWidget()
        {
            return _widget;
        }

        private void UpdateUI()
        {
            _unableBase.gameObject.SetActive(!EnableCheer());
            // Example: with 40 points held and a price of 50, the unavailable base shows and drops
            // do not cheer.
            _cheerIcon.enableCheer = EnableCheer();
        }

        public bool UpdateOnApiCall()
        {
            UpdateUI();
            // Always reports true after refreshing.
            return true;
        }

        bool EnableCheer()
        {
            var holdingPoint = DalnomexDataManager.GetUser().supportPoint;
            return holdingPoint >= _point;
        }
    }
}
