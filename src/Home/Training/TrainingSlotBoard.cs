/*
 * Forwards slot setup and display events to a fixed list of training slot buttons. Initialize
 * pairs status i with button i, so there must be at least as many buttons as statuses. Extra
 * buttons keep their old state, and a null or empty list changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Training
{
    /// <summary>
    /// TrainingSlotButtonを管理.
    /// </summary>
    public class TrainingSlotBoard : MonoBehaviourExtend
    {
        [SerializeField]
        private List<TrainingSlotButton> _buttons = new List<TrainingSlotButton>();
        [SerializeField]
        private UILabel subtitle;

        public void Initialize(List<TrainingStatus> list, System.Action<string, TrainingDefine.TrainingStateType> onClick)
        {
            var length = list != null ? list.Count : 0;
            if (list == null || length == 0)
            {
                return;
            }

            for (int i = 0; i < length; i++)
            {
                _buttons[i].Initialize(list[i], onClick);
            }
        }

        /// <summary>
        /// フッター表示が完了しHOMEの操作が完全に有効になったタイミングのイベントハンドル.
        /// </summary>
        public void InitializeOnHomeEnableComplete()
        {
            var length = _buttons.Count;

            for (int i = 0; i < length; i++)
            {
                _buttons[i].OnHomeEnableComplete();
            }
        }

        /// <summary>
        /// スロットボードの画面が非表示になった際のイベントハンドラ.
        /// </summary>
        public void OnTrainingDisplayDisable()
        {
            if (_buttons == null || _buttons.Count == 0)
            {
                return;
            }

            int length = _buttons.Count;
            for (int i = 0; i < length; i++)
            {
                _buttons[i].OnTrainingDisplayDisable();
            }
        }

        public UIWidget GetFirstButtonWidget()
        {
            // Throws when no buttons are set; otherwise returns the first button's UISprite as its
            // widget, or null if the button has none.
            TrainingSlotButton button = _buttons[0];
            return button.GetComponent<UISprite>();
        }
    }
}
