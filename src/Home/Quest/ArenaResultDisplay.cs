/*
 * Plays the arena battle result screen. OnHomeEnableStartTask loads the arena end data and
 * prepares both result contents; ExecuteResult, the medal getters and the character pick all read
 * that data, so it must run first. ExecuteResult runs its steps in order: optional vibration, the
 * clear animation, the user result, the member result and an optional rival follow window. It then
 * stores the new login times and either switches to the arena display or requests that battle
 * objects be destroyed. On disable, the medal animation and both contents are ended and destroyed.
 */
namespace Home.Quest
{
    using TalsaRa;
    using DG.Tweening;
    using Game;
    using GameEnum;
    using Dalnomex.Api;
    using Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ArenaResultDisplay : BattleResultDisplayBase
    {
        /// <summary>
        /// These medal ids are matched against item_id in the normal battle reward items.
        /// </summary>
        public static readonly string SILVER_MEDAL_ID = "arenamedal-n";
        public static readonly string GOLD_MEDAL_ID = "arenamedal-r";
        /// <summary>
        /// Resources path of the animation instantiated only when a gold medal is awarded.
        /// </summary>
        private static readonly string GOLD_MEDAL_SPINE_PREFAB_PATH = "Prefabs/Spine/item_get";
        [SerializeField]
        private ArenaUserResultContent userResultContent;
        /// <summary>
        /// Exists only after a gold medal animation has been created.
        /// </summary>
        private Spine.Unity.SkeletonAnimation medalSpine;
        private ArenaEndInfo arenaEndData;

        protected override global::Tuple<UserCharacterInfo, List<string>, string> RandomPickPlayerCharacter()
        {
            // True is passed only when the result type is WIN.
            return this.arenaEndData.RandomPickPlayerCharacter(this.resultType == BattleEndType.WIN);
        }

        protected override IEnumerator ExecuteResult()
        {
            // Vibrates only when the device supports it and the local setting allows it.
            if (SystemInfo.supportsVibration && DalnomexDataManager.GetLocalSetting().battleEndVibration)
            {
                Handheld.Vibrate();
            }
            bool completeClearAnimation = false;
            // The callback sets the flag, and WaitUntil checks it every frame, so the user result
            // starts only after the clear animation ends.
            base.StartCoroutine(this.ExcuteClearAnimation(delegate {
                completeClearAnimation = true;
            }));
            yield return new WaitUntil(() => completeClearAnimation);
            yield return base.StartCoroutine(this.ExecuteUserResult());
            yield return base.StartCoroutine(this.ExecuteMemberResult(this.arenaEndData.members, this.arenaEndData.GetIntimacyUpCharacters()));
            if (this.arenaEndData.isRivalFriendRequest)
            {
                yield return base.StartCoroutine(this.FollowRival());
            }
            UnityEngine.Debug.Log(TextUtility.GetUnityColorString(Color.magenta, " Show Arena End "));
            // The login times from the end data are stored before the date-change check runs.
            DalnomexDataManager.GetTimeInfo().UpdateLoginTime(this.arenaEndData.loginTime, this.arenaEndData.nextLoginTime);
            // When the check returns true, the display switches to the arena screen; otherwise
            // only the battle objects are released.
            if (DalnomexErrorUtility.TryCheckChangeDate())
            {
                this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA, null, null, false);
            }
            else
            {
                BattleObjectExporter.RequestDestroy();
            }
        }

        private IEnumerator ExecuteUserResult()
        {
            // Places the content one screen height below its rest position, then slides it to y 0
            // over 0.3 seconds.
            this.userResultContent.contentTransform.localPosition = new Vector3(0f, -ScreenManager.ScreenSize.y, 0f);
            this.userResultContent.panel.enabled = true;
            yield return this.userResultContent.contentTransform.DOLocalMoveY(0f, 0.3f, false).WaitForCompletion();
            yield return base.StartCoroutine(this.userResultContent.ExecuteGradeUpAnimation(this.arenaEndData.status, this.arenaEndData.beforeGradeInfo, this.arenaEndData.afterGradeInfo, this.arenaEndData.promotionRewards));
            yield return base.StartCoroutine(this.userResultContent.ExecuteLevelUpAnimation(this.arenaEndData.user));
            // A level-up window opens only when the level rose; for example, 12 to 13 shows it and
            // 13 to 13 skips it. The coroutine then waits for the window callback plus one second.
            if (this.arenaEndData.user.after.level > this.arenaEndData.user.before.level)
            {
                bool levelWindowWait = false;
                base.CreateUserLevelUpWindow(this.arenaEndData.user, this.arenaEndData.preData.stamina, this.arenaEndData.preData.follow, delegate {
                    levelWindowWait = true;
                });
                yield return new WaitUntil(() => levelWindowWait);
                yield return new WaitForSeconds(1f);
            }
            // The animation plays only when the gold medal quantity is above zero.
            if (this.GetGoldMedal() > 0)
            {
                bool medalSpineComplete = false;
                Sequence medalSeq = null;
                this.medalSpine = UnityEngine.Object.Instantiate<Spine.Unity.SkeletonAnimation>(Resources.Load<Spine.Unity.SkeletonAnimation>(GOLD_MEDAL_SPINE_PREFAB_PATH));
                this.medalSpine.GetComponent<UIUnityRenderer>().depth = 0x23;
                base.AddChildWithLocalTransform(this.medalSpine.gameObject);
                // The flag guard means the medal sequence is built on the first "ui-start" event
                // only, even if the event fires again.
                this.medalSpine.state.Event += delegate (Spine.AnimationState state, int trackIndex, Spine.Event e) {
                    if ((e.Data.Name == "ui-start") && !medalSpineComplete)
                    {
                        medalSpineComplete = true;
                        medalSeq = this.userResultContent.CreateShowGoldMedalSequence();
                    }
                };
                yield return new WaitUntil(() => medalSpineComplete);
                yield return new WaitForSeconds(1f);
                // The sequence is played after the event has fired and one more second has passed.
                yield return medalSeq.Play<Sequence>().WaitForCompletion();
            }
            bool userResultEnd = false;
            // The button callback ends the wait, and the button is then turned off with no
            // callback.
            this.userResultContent.SetExecuteButotn(true, delegate {
                userResultEnd = true;
            });
            yield return new WaitUntil(() => userResultEnd);
            this.userResultContent.SetExecuteButotn(false, null);
            // Slides the content down one screen height in 0.4 seconds, then ends its task and
            // hides it.
            yield return this.userResultContent.transform.DOLocalMoveY(-ScreenManager.ScreenSize.y, 0.4f, false).WaitForCompletion();
            this.userResultContent.EndTask();
            this.userResultContent.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator FollowRival()
        {
            bool wait = false;
            // The rival window shows the rival and the rival's average level.
            ArenaResultRivalWindow w = ArenaResultRivalWindow.Create(base.gameObject, this.arenaEndData.rival, arenaEndData.rivalAverageLevel);
            w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
            {
                // Buttons are disabled first so the choice can only be made once.
                w.ButtonEnabled = false;
                wait = true;
                w.Close();
            });
            w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate
            {
                w.ButtonEnabled = false;
                // Both the success and the failure path end the wait and close the window.
                new FriendFollowConnection(this.arenaEndData.rival.userId, delegate (FriendFollowResponseDto result, MissionCheckResponseDto dto2) {
                    wait = true;
                    w.Close();
                    // The follow response's mission data is applied with true here, unlike the
                    // false used on enable.
                    this.missionHelper.UpdateCheckedMission(dto2, true);
                    return true;
                }, delegate {
                    wait = true;
                    w.Close();
                });
            });
            w.Open();
            // The coroutine ends only after one of the button paths sets the flag.
            yield return new WaitUntil(() => wait);
        }
        /// <summary>
        /// Returns the quantity of the first silver medal item, or 0 when the rewards, the normal
        /// rewards or the item array are null, or when no item matches; for example, items [gold
        /// x2, silver x5] give 5.
        /// </summary>
        public int GetSilverMedal() {
            var Rewards = this.arenaEndData.battleRewards;
            if ((Rewards == null) || (Rewards.normal == null) || (Rewards.normal.item == null)) return 0;
            for (int i = 0; i < Rewards.normal.item.Length; i++) {
                if (Rewards.normal.item[i].item_id == SILVER_MEDAL_ID) {
                    return Rewards.normal.item[i].quantity;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same search as GetSilverMedal, keyed on the gold medal id.
        /// </summary>
        public int GetGoldMedal() {
            var Rewards = this.arenaEndData.battleRewards;
            if ((Rewards == null) || (Rewards.normal == null) || (Rewards.normal.item == null)) return 0;
            for (int i = 0; i < Rewards.normal.item.Length; i++) {
                if (Rewards.normal.item[i].item_id == GOLD_MEDAL_ID) {
                    return Rewards.normal.item[i].quantity;
                }
            }
            return 0;
        }

        protected override void OnHomeDisableCompleteTask()
        {
            if(medalSpine != null) {
                GameObject.Destroy(medalSpine.gameObject);
            }
            // Both contents end their tasks before their objects are destroyed.
            userResultContent.EndTask();
            memberResultContent.EndTask();
            GameObject.Destroy(userResultContent.gameObject);
            GameObject.Destroy(memberResultContent.gameObject);
        }

        protected override void OnHomeEnableStartTask()
        {
            // Every later step of the result screen reads this data.
            this.arenaEndData = DalnomexDataManager.GetArenaEndInfo(true);
            // The result type comes from the end status and decides the win flag used for the
            // character pick.
            this.resultType = this.arenaEndData.status;
            this.missionHelper.UpdateCheckedMission(this.arenaEndData.missionCheck, false);
            // Both contents are disabled before they are set up from the end data.
            this.userResultContent.Disable();
            this.memberResultContent.Disable();
            this.userResultContent.SetUp(this.arenaEndData.user, this.arenaEndData.preData, this.arenaEndData.beforeGradeInfo, this.arenaEndData.afterGradeInfo);
            this.memberResultContent.Setup(this.arenaEndData.members);
            // HomeSceneManager.BGMType has no siren BGM, so every result plays the result BGM.
            this.bgmType = (this.resultType != BattleEndType.WIN) ? HomeSceneManager.BGMType.BATTLE_RESULT : HomeSceneManager.BGMType.BATTLE_RESULT;
        }

        public override void OnStart()
        {
            // Registers under the arena result state, hides the footer and starts inactive.
            RegisterScene(HomeSceneManager.DisplayState.ARENA_RESULT);
            this.enableFooter = false;
            base.SetActive(false);
        }
    }
}
