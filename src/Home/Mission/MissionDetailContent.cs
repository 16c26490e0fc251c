/*
 * Fills the body of a mission detail window: the description, a progress count that sets its own
 * left anchor from its width, a reward thumbnail and label, and a button that leaves for the
 * screen tied to the mission type. SetContent hides the text and the jump target for secret
 * missions not yet completed. GetTargetState maps each mission type to a home screen state and a
 * localization key for the button text. Web transition missions instead call the given action, and
 * either button action first closes the given window.
 */
namespace Home.Mission
{
    using UnityEngine;
    using TalsaRa;
    using Network;
    using System;

    public class MissionDetailContent : MonoBehaviourExtend 
    {
        [SerializeField] private UIWidget thumbanilBase;
        [SerializeField] private UILabel missionDescription;
        [SerializeField] private UILabel rewardLabel;
        [SerializeField] private UILabel progress;
        [SerializeField] private UILabel progressTitle;
        [SerializeField] private UISprite progressBase;
        [SerializeField] private DalnomexButtonBase switchDisplayButton;
        [SerializeField] private UILabel switchDisplayText;
        
        private Action<string> _proceedAction;

        /// <summary>
        /// 生成
        /// </summary>
        public static MissionDetailContent Create(GameObject parent)
        {
            // Loads the prefab from Resources, moves it under the parent keeping its local
            // transform, and takes the parent's layer so it renders with the window.
            MissionDetailContent detail = Instantiate(Resources.Load<MissionDetailContent>("Prefabs/Window/Mission/MissionDetailContent"));
            detail.MoveParentWithLocalTransform(parent);
            detail.SetLayer(parent.layer);
            return detail;
        }

        /// <summary>
        /// コンテンツ初期化
        /// </summary>
        public void SetContent(MissionListDetailInfo mission, MissionDetailWindow window, HomeSceneManager manager, Action<MissionListDetailInfo> webOpenAction)
        {
            // Secret missions show a placeholder until progress is complete; once complete, the
            // real description is shown.
            if (mission.mission.isSecret && !mission.progressComplete)
            {
                missionDescription.text = Localize.Get("home.mission.secret");
            }
            else
            {
                missionDescription.text = mission.mission.description;
            }
            
            //進捗を塗りつぶしている必要があるものを追加した場合は、MissionData.csの_FillProcessiveMissionProgress()も処理を修正すること
            progress.text = string.Format("{0}/{1}", mission.progress, mission.mission.detail.value);
            progress.MakePixelPerfect();
            // The left edge sits the printed text width plus 6 pixels left of the right edge; with
            // the right anchor at -20 and text 40 wide, the left anchor becomes -66. The following
            // anchors are then reset so the title and base follow the resized label.
            progress.leftAnchor.absolute = progress.rightAnchor.absolute - (int)progress.printedSize.x - 6;
            progressTitle.ResetAndUpdateAnchors();
            progressBase.ResetAndUpdateAnchors();
            
            //サムネイル
            DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(thumbanilBase.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
            thumb.SetDepth(3); // 下地よりあとにくるように
            thumb.UpdateReward(mission.mission.rewards);
            // The name and count come from the first normal reward only, while the thumbnail is
            // given the whole reward set.
            string name = RewardHelper.FindRewardNameByFirst(mission.mission.rewards.normal);
            int count = RewardHelper.FindRewardQuantityByFirst(mission.mission.rewards.normal);
            rewardLabel.text = Localize.Get("home.mission.clear_popup.reward_name", name, count);

            //画面情報取得
            var displayTarget = new Tuple<HomeSceneManager.DisplayState, string>(HomeSceneManager.DisplayState.NONE, string.Empty);
            if (!mission.mission.isSecret || mission.progressComplete)
            {
                displayTarget = GetTargetState(mission.mission);
            }

            // The button is hidden only when there is no target and the mission is not a web
            // transition. Web transition maps to NONE in GetTargetState, so it is recognised here
            // by type, even for secret missions.
            if (displayTarget.Item1 == HomeSceneManager.DisplayState.NONE &&
                mission.mission.detail.missionType != GameEnum.MissionType.web_transition)
            {
                switchDisplayButton.gameObject.SetActive(false);
            }
            else
            {
                switchDisplayButton.gameObject.SetActive(true);

                //Web遷移
                if (mission.mission.detail.missionType == GameEnum.MissionType.web_transition)
                {
                    // The window closes before the web action runs, and the action receives the
                    // whole mission entry.
                    switchDisplayButton.onClick = () =>
                    {
                        window.Close();
                        webOpenAction.Invoke(mission);
                    };

                    // The button text comes from the mission data rather than from a localization
                    // key.
                    switchDisplayText.text = mission.mission.detail.message;
                }
                else
                {
                    // Only the mission type is passed on to the target screen.
                    var param = new MissionDetailParameter();
                    param.missionType = mission.mission.detail.missionType;

                    switchDisplayButton.onClick = () =>
                    {
                        window.Close();
                        // The handler captures displayTarget and param from this call, so each
                        // press jumps to the state computed here.
                        manager.SwitchDisplayBlack(displayTarget.Item1, param, null, false);
                    };

                    // Item2 is never empty here, because a NONE target without web transition
                    // hides the button.
                    switchDisplayText.text = Localize.Get(displayTarget.Item2);
                }
            }
        }

        /// <summary>
        /// Groups mission types by the screen where they are progressed, returning that screen's
        /// display state and the button text key; for example, gacha_draw gives GACHA with the
        /// gacha key. Types not listed, web_transition among them, return NONE with an empty key.
        /// </summary>
        private Tuple<HomeSceneManager.DisplayState, string> GetTargetState(MissionInfo mission)
        {
            switch (mission.detail.missionType)
            {
                //能力関連
                case GameEnum.MissionType.ability_enhance:
                case GameEnum.MissionType.ability_sell:
                case GameEnum.MissionType.ability_set:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.ABILITY_TOP,
                        "home.mission.change_display.ability");

                //ARENA関連
                case GameEnum.MissionType.arena_clear:
                case GameEnum.MissionType.arena_win:
                case GameEnum.MissionType.arena_winning_streak:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.ARENA,
                        "home.mission.change_display.arena");
                
                //カード強化／SKILL強化関連
                case GameEnum.MissionType.card_enhance:
                case GameEnum.MissionType.card_level:
                case GameEnum.MissionType.card_level_by_rarity:
                case GameEnum.MissionType.skill_level_up:
                case GameEnum.MissionType.skill_level_max:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.CARD_ENHANCE,
                        "home.mission.change_display.card_enhance");

                //カード限界超え／EX変更関連
                case GameEnum.MissionType.card_limitbreak:
                case GameEnum.MissionType.card_limitbreak_by_rarity:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.CARD_LIMITBREAK,
                        "home.mission.change_display.card_limitbreak");

                //ボンドのうちあわせ関連
                case GameEnum.MissionType.character_dress:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.CHARACTER_LIST,
                        "home.mission.change_display.character_list");

                //デッキ関連
                case GameEnum.MissionType.deck_set:
                case GameEnum.MissionType.deck_subcard:
                case GameEnum.MissionType.deck_subcard_num:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.CARD_DECK,
                        "home.mission.change_display.card_deck");

                //フレンド関連
                case GameEnum.MissionType.friend_follow:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.FRIEND_TOP,
                        "home.mission.change_display.friend");

                //ガチャ関連
                case GameEnum.MissionType.gacha_draw:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.GACHA,
                        "home.mission.change_display.gacha");

                //クエスト関連
                case GameEnum.MissionType.area_clear:
                case GameEnum.MissionType.quest_clear:
                case GameEnum.MissionType.locked_enemy_clear:
                case GameEnum.MissionType.locked_character_clear:
                case GameEnum.MissionType.locked_attribute_clear:
                case GameEnum.MissionType.enemy_kill:
                case GameEnum.MissionType.ec_select_character:
                case GameEnum.MissionType.vtc_total_score:
                case GameEnum.MissionType.story_clear:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.QUEST_TOP,
                        "home.mission.change_display.quest");

                //ストーリー解放関連
                case GameEnum.MissionType.character_story:
                case GameEnum.MissionType.card_story:
                case GameEnum.MissionType.character_story_step:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.STORY_MAP,
                        "home.mission.change_display.story");

                //トレーニング関連
                case GameEnum.MissionType.intimacy_level:
                case GameEnum.MissionType.training_end:
                case GameEnum.MissionType.training_shortcut:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.TRAINING_TOP,
                        "home.mission.change_display.training");

                //VRラウンジ関連
                case GameEnum.MissionType.play_vr_lounge:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.MY_PAGE,
                        "home.mission.change_display.mypage");

                //お気に入り関連
                case GameEnum.MissionType.favorite_set:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.FAVORITE,
                        "home.mission.change_display.favorite");

                // NONE here hides the button unless the type is web_transition.
                default:
                    return new Tuple<HomeSceneManager.DisplayState, string>(
                        HomeSceneManager.DisplayState.NONE,
                        string.Empty);
            }
        }
    }
}
