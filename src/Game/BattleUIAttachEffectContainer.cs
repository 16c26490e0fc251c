/*
 * Lays out icons for the effects attached to a battle unit inside a UIGrid and reuses icon objects
 * through two lists. AddAttachEffectIcons sorts the effects by remaining turns and fills icons up
 * to a limit, then asks the grid to reposition once. AddAttachEffectIcon takes an inactive icon
 * from the pool or creates one from the prefab. ClearAll hides every active icon and moves it back
 * to the pool.
 */
using TalsaRa;
using TalsaRa.MemorySweeper;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>付与効果の表示コンテナ</summary>
    [RequireComponent(typeof(UIGrid))]
    public class BattleUIAttachEffectContainer : MonoBehaviourExtend
    {
        [SerializeField]
        protected BattleUIAttachEffectIcon _iconPrefab;

        /// <summary>
        /// Icons currently showing an effect.
        /// </summary>
        protected readonly List<BattleUIAttachEffectIcon> _activeIconList = new List<BattleUIAttachEffectIcon>();

        /// <summary>
        /// Hidden icons kept for reuse by AddAttachEffectIcon.
        /// </summary>
        protected readonly List<BattleUIAttachEffectIcon> _inactiveIconList = new List<BattleUIAttachEffectIcon>();

        protected UIGrid _gridLayout;

        protected UIGrid _GridLayout
        {
            get
            {
                if (_gridLayout == null)
                {
                    // The grid is found or added on first access and cached after that.
                    _gridLayout = MonoBehaviourExtend.WeakAddComponent<UIGrid>(this);
                }
                return _gridLayout;
            }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
            _iconPrefab = null;

            // Both lists own their icons, so their objects are destroyed along with the container.
            _activeIconList.DestroyComponents(true);
            _activeIconList.Clear();

            _inactiveIconList.DestroyComponents(true);
            _inactiveIconList.Clear();

            _gridLayout = null;
        }

        public void ClearAll()
        {
            // Each icon is hidden with Clear and kept for reuse instead of being destroyed; null
            // entries are dropped.
            _activeIconList.ForEach(icon =>
            {
                if (icon != null)
                {
                    icon.Clear();
                    _inactiveIconList.Add(icon);
                }
            });
            _activeIconList.Clear();
        }

        public BattleUIAttachEffectIcon AddAttachEffectIcon(Game.AttachEffect.AttachEffectBase attachEffect, bool autoReposition = true)
        {
            // Permanent effects get no icon, and the method returns null for them.
            if (attachEffect == null || attachEffect.isPermanent)
            {
                return null;
            }

            BattleUIAttachEffectIcon effectIcon = null;

            // Reuse comes first; the prefab is used only when no hidden icon is found.
            effectIcon = _inactiveIconList.Find(icon => icon != null && !icon.IsActive);

            if (effectIcon == null)
            {
                effectIcon = _iconPrefab != null ? GameObject.Instantiate(_iconPrefab) : null;
                if (effectIcon == null)
                {
                    Debug.LogError("effectIcon == null");
                    return null;
                }

                // A new icon is parented under the container so the grid lays it out.
                this.AddChildWithLocalTransform(effectIcon.gameObject);
            }

            effectIcon.SetBuff(attachEffect);

            // SetBuff leaves the icon hidden when the atlas has no sprite for the effect; that
            // icon goes to the pool, and the caller gets null.
            if (!effectIcon.IsActive)
            {
                this._inactiveIconList.Add(effectIcon);
                return null;
            }

            _activeIconList.Add(effectIcon);

            return effectIcon;
        }

        public void AddAttachEffectIcons(ICollection<Game.AttachEffect.AttachEffectBase> attachEffets, int visibleLimit, bool autoReposition = true)
        {
            if (attachEffets != null)
            {
                // This is an insertion sort by remainTurn, ascending, and equal values keep their
                // input order. For example, input turns 3,1,3 build [3], then [1,3], then [1,3,3].
                var list = new List<Game.AttachEffect.AttachEffectBase>(attachEffets.Count);
                foreach (var effect in attachEffets)
                {
                    int index = 0;
                    for (; index < list.Count; index++)
                    {
                        if (effect.remainTurn < list[index].remainTurn)
                        {
                            break;
                        }
                    }

                    list.Insert(index, effect);
                }

                // Only the first visibleLimit effects, the ones with the fewest turns, get icons;
                // a limit of zero or less shows none.
                for (int i = 0; i < list.Count && i < visibleLimit; i++)
                {
                    var icon = AddAttachEffectIcon(list[i], false);

                    icon.IfNotNull(() =>
                    {
                        // Moving each icon to the last sibling keeps the grid order matching the
                        // sorted order.
                        icon.transform.SetAsLastSibling();
                    });
                }
            }

            if (autoReposition)
            {
                Reposition();
            }
        }

        public void Reposition()
        {
            _GridLayout.IfNotNull(() => _GridLayout.repositionNow = true);
        }
    }
}
