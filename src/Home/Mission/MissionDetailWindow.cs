/*
 * Shows a mission's details in a common window. OnAwake sizes the window and creates the
 * MissionDetailContent body. Create then sets the title and passes the mission, home scene manager
 * and web action to that body.
 */
namespace Home.Mission
{
    using UnityEngine;
    using TalsaRa;
    using System;
    using Network;
    
    public class MissionDetailWindow : DalnomexCommonWindowBase
    {
        private MissionDetailContent _content;

        /// <summary>
        /// 生成
        /// </summary>
        public static MissionDetailWindow Create(GameObject parent, MissionListDetailInfo mission, HomeSceneManager manager, Action<MissionListDetailInfo> webOpenAction)
        {
            MissionDetailWindow window = Create<MissionDetailWindow>(parent);
            
            // The title is hidden the same way as the description for secret, incomplete missions.
            if (mission.mission.isSecret && !mission.progressComplete)
            {
                window.SetTitle(Localize.Get("home.mission.secret"));
            }
            else
            {
                window.SetTitle(mission.mission.name);
            }
            window.SetContent(mission, manager, webOpenAction);

            return window;
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            isShowCloseButton = false; // 個別で配置する（ミッションが達成軍完了シーンで利用するため）
            
            // 高さは中身で自動調整
            this.SetWindowSize<MissionDetailWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M);

            // SetContent relies on this body existing, so it can only be called after OnAwake has
            // run.
            _content = MissionDetailContent.Create(gameObject);
        }
        
        public MissionDetailWindow SetContent(MissionListDetailInfo mission, HomeSceneManager manager, Action<MissionListDetailInfo> webOpenAction)
        {
            // Passes this window so the body's button can close it before jumping.
            _content.SetContent(mission, this, manager, webOpenAction);
            return this;
        }

        public GameObject GetRootObject()
        {
            return rootObject;
        }
    }
}
