/*
 * Builds the defeat window shown after losing a tower floor. The window creates its content from a
 * Resources prefab and puts it inside its own body, hides the corner close button and adds a
 * single close button. A press on the floor-info button passes through two callbacks: the button
 * calls the content's OnClickFloorBtn, which the window points at its own _ClickFloorBtn, which
 * then calls the window's OnClickFloorBtn. SetData sets the title from the stage's name and passes
 * the tips text and stamina refund on to the content.
 */
using System;
using GameEnum;
using Network;
using TalsaRa;

namespace Home.Tower
{
    public class TowerLoserContent : MonoBehaviourExtend
    {
        [UnityEngine.SerializeField]
        private DalnomexButtonBase floorInfoBtn = null;
        [UnityEngine.SerializeField]
        private UILabel tipsText = null;
        [UnityEngine.SerializeField]
        private UISprite tipsFrame = null;
        [UnityEngine.SerializeField]
        private UILabel staminaReturnMessage = null;
        [UnityEngine.SerializeField]
        private UILabel notice = null;
        [UnityEngine.SerializeField]
        private UISprite infoButton = null;

        public Action OnClickFloorBtn = null;

        public static TowerLoserContent Create(UnityEngine.GameObject parent)
        {
            // The prefab is loaded and cloned on each call. The clone takes the parent's local
            // transform and layer so that it draws inside the window.
            var content = UnityEngine.Object.Instantiate<TowerLoserContent>(UnityEngine.Resources.Load<TowerLoserContent>("Prefabs/Window/Quest/TowerLoserContent"));
            content.MoveParentWithLocalTransform(parent);
            content.SetLayer(parent.layer);

            return content;
        }

        private void Start()
        {
            // The floor button is wired in Start, so presses arrive only once the component has
            // started.
            floorInfoBtn.onClick = _OnClickFloorBtn;
        }

        public void SetData(string tips, int staminaReturn)
        {
            tipsText.text = tips;
            tipsText.MakePixelPerfect();
            // A positive refund fills the localized refund message. Zero or less hides that label
            // and moves the tips frame, notice and info button to fixed absolute anchor offsets
            // instead.
            if (staminaReturn > 0)
            {
                staminaReturnMessage.text = Localize.Get("tower.result.stamina_return", staminaReturn);
            }
            else
            {
                staminaReturnMessage.gameObject.SetActive(false);
                tipsFrame.topAnchor.absolute = -35;
                tipsFrame.bottomAnchor.absolute = -280;
                notice.topAnchor.absolute = 148;
                notice.bottomAnchor.absolute = 128;
                infoButton.topAnchor.absolute = 112;
                infoButton.bottomAnchor.absolute = 62;
            }
        }

        private void _OnClickFloorBtn()
        {
            // A null callback makes the press do nothing.
            if (OnClickFloorBtn != null)
                OnClickFloorBtn();
        }
    }

    public class TowerLoserWindow : DalnomexCommonWindowBase
    {
        /// <summary>
        /// The outer callback for the floor-info button. The content reaches it through
        /// _ClickFloorBtn.
        /// </summary>
        public Action OnClickFloorBtn = null;

        private TowerLoserContent _content = null;

        public static TowerLoserWindow Create(UnityEngine.GameObject parent)
        {
            return Create<TowerLoserWindow>(parent);
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            isShowCloseButton = false;

            _content = TowerLoserContent.Create(gameObject);
            _content.OnClickFloorBtn = _ClickFloorBtn;

            this
                .SetWindowSize(WindowSize.SIZE_M, 618)
                .SetTitle(Localize.Get("tower.result.lose.title"))
                .AddButton(ButtonType.SINGLE_CLOSE, () => Close())
                .AddContents(_content.gameObject);
        }

        public void SetData (string tips, string stageId, int staminaReturn)
        {
            // The title changes from the default lose title to the stage name. The stage id must
            // exist in master data, because its name is read without a null check.
            var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(stageId);
            this.SetTitle(stageInfo.name);
            _content.SetData(tips, staminaReturn);
        }

        protected void _ClickFloorBtn()
        {
            if (OnClickFloorBtn != null)
                OnClickFloorBtn();
        }
    }
}
