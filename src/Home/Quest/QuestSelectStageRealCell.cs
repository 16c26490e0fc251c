/*
 * A list row that draws whichever stage cell it is bound to and reports taps back. Initialize
 * clones the prefab and stores the tap callback, and Awake routes the base class's ClickAction
 * into _ClickAction. UpdateCellView binds a QuestSelectStageVirtualCell, resizes the row to its
 * CellSize and turns on either the story controller or the battle controller. A tap hands the last
 * bound virtual cell to the callback.
 */
using TalsaRa;
using Home.BattleSetting;
using UnityEngine;

namespace Home.Quest
{
    public class QuestSelectStageRealCell : ListRealCellBase, IQuestRealCellBase
    {
        [SerializeField]
        private UIWidget cell;
        [SerializeField]
        private UIWidget animationBase;

		public UIWidget rootCell { get { return cell; } }

		public float alpha
		{
			get { return cell.alpha; }
			set { cell.alpha = value; }
		}

		public UIWidget animationBaseWidget { get { return animationBase; } }

        private string currentId;

        private QuestSelectStageVirtualCell _virtualStage;

        System.Action<QuestSelectStageVirtualCell> _callback;

        [SerializeField]
        NormalStageCellController battleController;

        [SerializeField]
        StoryStageCellController storyController;

        void Awake()
        {
			ClickAction = _ClickAction;
        }

        /// <summary>
        /// The callback is stored on the clone, not on the prefab, so each instance carries its
        /// own.
        /// </summary>
        public static QuestSelectStageRealCell Initialize(QuestSelectStageRealCell prefab, System.Action<QuestSelectStageVirtualCell> callback)
        {
            var realstage = Instantiate(prefab);
            realstage._callback = callback;
            return realstage;
        }

		protected override void UpdateCellView(ListVirtualCellBase virtualCell)
        {
            // Any other virtual cell type stops here, and the row's widgets keep their previous
            // contents.
            _virtualStage = virtualCell as QuestSelectStageVirtualCell;
            if (null == _virtualStage)
            {
                return;
            }

            // The size is cast to whole pixels: 580×168 stays as is, and a height of 132.7 would
            // become 132.
            cell.height = (int)(_virtualStage.CellSize.y);
            cell.width = (int)(_virtualStage.CellSize.x);

            var stage = _virtualStage.stage;

            // Only STORY mode uses the story controller, which takes no difficulty. Every other
            // mode goes to the battle controller.
            if (stage.mode.type == GameEnum.StageMode.STORY)
            {
                battleController.gameObject.SetActive(false);
                storyController.gameObject.SetActive(true);

                storyController.Setup(stage, _virtualStage.userStage);
            }
            else
            {
                storyController.gameObject.SetActive(false);
                battleController.gameObject.SetActive(true);

                battleController.Setup(stage, _virtualStage.difficulty, _virtualStage.userStage);
            }
        }

        public void _ClickAction(ListRealCellBase realCell)
        {
            if (null != _callback)
            {
                _callback(_virtualStage);
            }
        }
    }
}
