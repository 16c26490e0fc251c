/*
 * Draws a Spine targeting marker over each non-user character while auto mode is on, and moves
 * each marker onto its character every frame. Initialize destroys earlier markers, then
 * instantiates one hidden marker per non-user character under a container created below the given
 * root. With auto off, all markers are hidden. A selected target plays the intro and then the
 * loop, while other markers hide. With nothing selected, _Refresh, which runs when auto mode
 * changes, plays only the intro on every living marker. A marker skips restarting when asked to
 * replay the same sequence it last played.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game
{
    /// <summary>
    /// 対象選択中に表示する黄色い円
    /// </summary>
    public class BattleUITargeting : MonoBehaviourExtend
    {
        /// <summary>
        /// A value type with field-wise equality, so that a requested animation sequence can be
        /// compared with the last one played.
        /// </summary>
        private struct AnimationSetting
        {
            public string animationName;
            public bool isLoop;
            public float delay;
            public AnimationSetting(string animationName, bool isLoop, float delay)
            {
                this.animationName = animationName;
                this.isLoop = isLoop;
                this.delay = delay;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                if (object.ReferenceEquals(this, obj))
                {
                    return true;
                }
                // Only an exact AnimationSetting counts as equal.
                if (obj.GetType() != typeof(AnimationSetting))
                {
                    return false;
                }

                var other = (AnimationSetting)obj;
                // Delays are compared approximately, so tiny float differences still match.
                return this.animationName == other.animationName
                    && this.isLoop == other.isLoop
                    && Mathf.Approximately(this.delay, other.delay);
            }

            public override int GetHashCode()
            {
                // The delay is hashed in whole milliseconds, e.g. 0.3 becomes 300.
                return (this.animationName == null ? 0 : this.animationName.GetHashCode())
                    ^ this.isLoop.GetHashCode()
                    ^ (Mathf.RoundToInt(this.delay * 1000)).GetHashCode();
            }
        }

        private class SpineInstance
        {
            /// <summary>
            /// アニメーションするスケルトンアニメーション
            /// </summary>
            public SkeletonAnimation animation;

            /// <summary>
            /// 基準点を更新するクラス
            /// </summary>
            public Func<Vector3> positionUpdater;

            /// <summary>
            /// The sequence from the last Play; null makes the next Play restart the animation.
            /// </summary>
            private AnimationSetting[] _lastPlayed = null;

            public SpineInstance(SkeletonAnimation animation)
            {
                this.animation = animation;
            }

            /// <summary>
            /// フレーム更新時。
            /// 移動アニメーションの都合上、フレーム処理はオーバーライドできないように取らせていただきます。
            /// </summary>
            public void OnUpdate()
            {
                // ターゲットがいなくなっていた場合は何もしない
                if (animation == null)
                {
                    // The marker object has been destroyed.
                    return;
                }

                // Hidden markers are not moved.
                if (animation.isActiveAndEnabled == false)
                {
                    return;
                }

                // The position is pulled from positionUpdater every frame, so the marker tracks
                // its character's movement.
                animation.transform.position = positionUpdater.InvokeSafe();
            }

            public void Hide()
            {
                // Forgetting the last sequence means the next Play always restarts from the intro.
                _lastPlayed = null;
                MonoBehaviourExtend.SetActiveGameObjectByComponent(animation, false);
            }

            public void Play(params AnimationSetting[] settings)
            {
                if (animation == null || settings == null)
                {
                    return;
                }

                // The object is activated before the comparison, so the skip below only happens
                // for a showing marker.
                MonoBehaviourExtend.SetActiveGameObjectByComponent(animation, true);

                // 再生中かつ、再生するアニメーションが前回と同じスキップ
                if (animation.isActiveAndEnabled && animation.state != null
                    && Utility.ArrayEquals(_lastPlayed, settings))
                {
                    // For example, calling Play(TARGET_IN, TARGET_LOOP) twice in a row leaves the
                    // running loop untouched.
                    return;
                }

                if (animation.state != null)
                {
                    // Old tracks are cleared so the new sequence starts from its first entry.
                    animation.state.ClearTracks();
                }

                // The caller's settings array is kept by reference for the next comparison.
                _lastPlayed = settings;
                for (int i = 0; i < settings.Length; i++)
                {
                    // Entries are queued on track 0 in order. TARGET_IN plays once, and
                    // TARGET_LOOP follows with its 0.3 delay and repeats.
                    var track = animation.state.AddAnimation(0, settings[i].animationName, settings[i].isLoop, settings[i].delay);
                }

                // ここでスケルトンを更新しないと、まれに遅延が発生して表示がちらつく
                animation.Update();
            }

            public void Destroy()
            {
                // Destroys the marker's game object; a later OnUpdate then returns early.
                MonoBehaviourExtend.DestroyGameObjectByComponent(animation);
                _lastPlayed = null;
            }
        }

        private class BattleSpineIcon : SpineInstance
        {
            public BattleCharacterInfo target;
            public BattleSpineIcon(SkeletonAnimation animation, BattleCharacterInfo target) : base(animation)
            {
                this.selected = false;
                this.target = target;
                // Each marker follows its own target character.
                this.positionUpdater = _FollowCharacterPosition;
            }

            public bool selected { get; set; }

            /// <summary>
            /// Without a target the marker moves to the world origin.
            /// </summary>
            private Vector3 _FollowCharacterPosition()
            {
                if (target == null)
                {
                    return Vector3.zero;
                }

                // The 2D character center supplies x and y, while the marker keeps its own z, so
                // its depth never changes.
                var characterCenter = BattleDefine.GetCharacterCenter2DPosition(target.modelIndex, target.isUser);
                return new Vector3(characterCenter.x, characterCenter.y, animation.transform.position.z);
            }
        }

        /// <summary>
        /// Resource path for the marker prefab.
        /// </summary>
        private static readonly string _SPINE_PATH = "Prefabs/Spine/battle_targeting";
        private static readonly AnimationSetting TARGET_IN = new AnimationSetting("target-in", false, 0);
        private static readonly AnimationSetting TARGET_LOOP = new AnimationSetting("target-loop", true, 0.3f);

        /// <summary>
        /// The prefab is loaded from Resources on the first access to Value, and that result is
        /// reused.
        /// </summary>
        private TalsaRa.Lazy<SkeletonAnimation> _spinePrefab = new TalsaRa.Lazy<SkeletonAnimation>(() => { return Resources.Load<SkeletonAnimation>(_SPINE_PATH); });
        private List<BattleSpineIcon> _assistIcons;
        /// <summary>
        /// Created on first access, so the list is never null when read through this property.
        /// </summary>
        private List<BattleSpineIcon> _AssistIcons { get { return _assistIcons ?? (_assistIcons = new List<BattleSpineIcon>()); } }

        private Transform _container;
        private Transform _Container
        {
            get
            {
                // Created under the root on first use. It stays null until Initialize has set a
                // root.
                if (_container == null && _root != null)
                {
                    _container = new GameObject("TargetingContainer").transform;
                    _container.transform.SetParent(_root, false);
                }
                return _container;
            }
        }

        private Transform _root;

        /// <summary>
        /// Starts false, so no marker shows until OnAutoMode(true).
        /// </summary>
        bool isAuto = false;

        /// <summary>
        /// 表示・非表示
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            // Shows or hides every marker at once through the shared container.
            SetActiveGameObjectByComponent(_Container, isVisible);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(Transform root, BattleExecuteInfo info)
        {
            var targetCharacters = new List<BattleCharacterInfo>(info.characters);
            // Sorted by ascending index. For example, characters with indices 3, 1, 2 become 1, 2,
            // 3.
            targetCharacters.Sort((l, r) => { return l.index - r.index; });

            Initialize(root, targetCharacters);
        }
        public void Initialize(Transform root, List<BattleCharacterInfo> targetCharacters)
        {
            // Set first, because the container created while making markers needs it.
            _root = root;

            // 表示している疑いがあるものは破棄（スケルトンのアニメーションが中途終了した場合の保護として）
            _DestroyIcons();

            // If the prefab fails to load, no markers are made.
            if (_spinePrefab.Value != null)
            {
                for (int i = 0; i < targetCharacters.Count; i++)
                {
                    if (targetCharacters[i].isUser)
                    {
                        // プレイヤー適正は表示しない
                        continue;
                    }

                    var icon = _Create(_spinePrefab.Value, targetCharacters[i]);
                    // New markers start hidden until a refresh or selection shows them.
                    icon.Hide();
                    // The field is usable here because _DestroyIcons has already created the list
                    // through the property.
                    _assistIcons.Add(icon);
                }
            }
        }
        private BattleSpineIcon _Create(SkeletonAnimation prefab, BattleCharacterInfo target)
        {
            var icon = new BattleSpineIcon(GameObject.Instantiate(prefab), target);
            // Parented without keeping world position.
            icon.animation.transform.SetParent(_Container, false);
            return icon;
        }

        public void OnAutoMode(bool isAuto)
        {
            this.isAuto = isAuto;
            // Applies the new mode right away.
            _Refresh();
        }

        public void OnStartTurn()
        {
        }

        private void _Refresh()
        {
            if (!isAuto)
            {
                _Hide();
                return;
            }

            // Decides whether unselected markers hide or show their intro.
            bool hasSelected = _AssistIcons.Exists((icon) => { return icon.selected; });

            _AssistIcons.ForEach((icon) =>
            {
                // Dead characters are hidden whatever their selection state.
                if (icon.target.isDie)
                {
                    icon.Hide();
                }
                else if (icon.selected)
                {
                    icon.Play(TARGET_IN, TARGET_LOOP);
                }
                else if (hasSelected)
                {
                    // When one marker is selected, all others are hidden.
                    icon.Hide();
                }
                else
                {
                    // With nothing selected, every living marker plays only its intro and no loop.
                    icon.Play(TARGET_IN);
                }
            });
        }

        /// <summary>
        /// ターゲットが選択されたら呼ばれる
        /// </summary>
        public void UpdateTargeting(TargetingOverriderBase overrider)
        {
            // オートで無効なら、ターゲットを表示するモードでないから非表示にする
            // もしも、将来的に黄色い丸を表示しない機能などが追加された場合、この限りではないので、うまくこのロジックを除外すること。
            if (!isAuto)
            {
                _Hide();
                return;
            }

            // The overrider provides the current target; null means the selection was released.
            var target = overrider.GetTargetingCharacter();
            if (target != null)
            {
                OnSelectTargeting(target);
            }
            else
            {
                OnReleaseTargeting();
            }
        }

        /// <summary>
        /// オーバーライダーのターゲットを取得
        /// </summary>
        public void OnSelectTargeting(BattleCharacterInfo targetInfo)
        {
            if (targetInfo == null)
            {
                OnReleaseTargeting();
                return;
            }

            _AssistIcons.ForEach((icon) =>
            {
                // Matched with Equals on the character info; exactly the matching markers are
                // selected.
                if (targetInfo.Equals(icon.target))
                {
                    icon.selected = true;
                    icon.Play(TARGET_IN, TARGET_LOOP);
                }
                else
                {
                    icon.selected = false;
                    // Every other marker is deselected and hidden.
                    icon.Hide();
                }
            });
        }

        /// <summary>
        /// ターゲットの選択が解除されたら呼ばれる
        /// </summary>
        public void OnReleaseTargeting()
        {
            // Hides every marker but leaves the selected flags as they are, so a later _Refresh
            // can show the previous selection again.
            _Hide();
        }

        /// <summary>
        /// 非表示更新
        /// </summary>
        private void _Hide()
        {
            // Hide also clears each marker's last sequence, so its next Play restarts.
            _AssistIcons.ForEach((icon) => { icon.Hide(); });
        }

        private void _DestroyIcons()
        {
            _AssistIcons.ForEach((icon) => { icon.Destroy(); });
            // Cleared after destroying, so later updates and lookups see no stale markers.
            _AssistIcons.Clear();
        }

        private void Update()
        {
            // Every marker repositions each frame; destroyed or hidden ones return early.
            _AssistIcons.ForEach((icon) => { icon.OnUpdate(); });
        }
    }
}
