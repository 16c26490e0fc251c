using System;
using TalsaRa;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Body of the dropout confirmation: the message and the drops that giving up loses.
    /// Height is read from this widget, so one is always present on the object.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class BattleUIDropoutConfirmContent : MonoBehaviourExtend, IBattleUIPopupContent
    {
        public event Action onDropout;
        public event Action onCancel;

        [SerializeField]
        private UILabel _messageLabel;
        [SerializeField]
        private BattleUIDropRewardArea _dropRewardArea;

        private readonly static string _PREFAB_PATH = "Prefabs/Window/BattleUIDropoutConfirmContent";

        public static BattleUIDropoutConfirmContent Create()
        {
            var resource = Resources.Load<BattleUIDropoutConfirmContent>(_PREFAB_PATH);
            return Instantiate(resource);
        }

        public int Height
        {
            get { return _Widget.height; }
        }

        public BattleUIDropRewardArea DropReward
        {
            get { return _dropRewardArea; }
        }

        private UIWidget _widget = null;
        private UIWidget _Widget
        {
            get { return _widget != null ? _widget : (_widget = WeakAddComponent<UIWidget>(this)); }
        }

        public void Initialize(BattleFixedInfo battleFixedInfo)
        {
            // Arena battles give up the match, other battles the quest.
            var isArena = battleFixedInfo != null && battleFixedInfo.situation.battleType == GameEnum.BattleType.ARENA;
            _messageLabel.text = Localize.Get(isArena ? "game.dropout_confirm_message_arena" : "game.dropout_confirm_message");
        }

        /// <summary>
        /// The player chose to give up.
        /// </summary>
        public void Dropout()
        {
            if (onDropout != null)
            {
                onDropout();
            }
        }

        /// <summary>
        /// The player chose to go on.
        /// </summary>
        public void Cancel()
        {
            if (onCancel != null)
            {
                onCancel();
            }
        }

        private void OnDestroy()
        {
            onDropout = null;
            onCancel = null;
            _messageLabel = null;
            _dropRewardArea = null;
        }
    }
}
