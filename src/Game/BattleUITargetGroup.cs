/*
 * Shows four target icons for the current skill and reports which character the player picks
 * through the onSelect callback. Initialize creates the icons into anchor slots and wires the
 * whole-target button. UpdateIcon hides every icon, then shows one per character at its position
 * index, dims those the skill cannot target, and adds compatibility for non-user characters.
 * Pressing the whole-target button records the available icon nearest the pointer in world space,
 * and the click that follows reports that icon's character and clears the record. Visibility is
 * controlled through the alpha of a UIPanel on the same object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;

namespace Game
{
    /// <summary>
    /// UIStrategyWindow - 戦略選択（左）
    /// </summary>
    public class BattleUITargetGroup : MonoBehaviourExtend
    {
        // ========================================
        // 変数
        // ========================================
        /// <summary>
        /// ターゲット選択ボタンのプレハブ
        /// </summary>
        public BattleUITargetIcon iconPrefab;
        /// <summary>
        /// アイコン設置場所を照会するオブジェクト
        /// </summary>
        [SerializeField]
        private BattleUIButtonHolder _anchors;
        /// <summary>
        /// 全体対象ボタン
        /// </summary>
        [SerializeField]
        private DalnomexButtonBase _allTargetButton;
        /// <summary>
        /// ターゲット選択ボタンのインスタンスを格納
        /// </summary>
        private BattleUITargetIcon[] _icons;
        /// <summary>
        /// アイコンからいずれかのキャラクターを選択
        /// </summary>
        private Action<BattleCharacterInfo> _onSelect;
        /// <summary>
        /// Added or fetched in Awake; the alpha property reads 0 without it.
        /// </summary>
        private UIPanel _container;

        /// <summary>
        /// long pressしていたときに全体対象ボタンから指を離された時に、対象の中で最も距離が短いキャラクターを選択します。
        /// </summary>
        private BattleUITargetIcon _nearest;

        // ------------------------------
        // Public
        // ------------------------------
        public float alpha
        {
            // Same alpha handling as the skill group: 0 and no-op when there is no panel.
            get
            {
                if (_container == null)
                {
                    return 0f;
                }
                return _container.alpha;
            }
            set
            {
                if (_container == null)
                {
                    return;
                }
                _container.alpha = value;
            }
        }

        // ------------------------------
        // Unity関数
        // ------------------------------
        void Awake()
        {
            // Obtains the panel on this object, adding one when needed.
            _container = WeakAddComponent<UIPanel>(this);
        }
        void OnDestroy()
        {
            // References are dropped on destroy; icon objects are not destroyed here.
            iconPrefab = null;
            _anchors = null;
            _allTargetButton = null;
            _icons = null;
            _onSelect = null;
            _container = null;
            _nearest = null;
        }

        // ------------------------------
        // Private
        // ------------------------------
        private void OnPress(int index)
        {
            // The index is the one the icon got in Initialize. Disabled icons never call in,
            // because the icon itself drops presses while disabled.
            if (_onSelect != null)
            {
                _onSelect(_icons[index].GetCharacterInfo());
            }
        }
        private void OnPressAll()
        {
            // With no callback there is nothing to report, so no search is made and _nearest stays
            // as it was.
            if (_onSelect == null)
            {
                return;
            }

            /// 有効な対象のリストを作成
            var availableIconList = new List<BattleUITargetIcon>();
            foreach (var icon in _icons)
            {
                // Missing icons, disabled icons and icons without a character are left out of the
                // nearest search.
                if (icon == null || icon.IsDisabled || icon.GetCharacterInfo() == null)
                {
                    continue;
                }
                availableIconList.Add(icon);
            }

            // ボタンは画面上に固定されているが、ターゲットアイコンは立体的に配置されており、ユーザーはそれをもとに対象にすげるため、
            // 画面上のボタンの距離とワールド座標上の距離の間にズレが生じてしまう 
            // そのため、距離の算出にはワールド座標を使用する。

            Vector3 mousePos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
            // Strict less-than keeps the first icon on ties. For example, with distances 2.5 and
            // 1.2 the second icon wins. If no icon is available, _nearest is left unchanged.
            float minDistance = float.MaxValue;
            foreach (var icon in availableIconList)
            {
                // The distance is a full 3D distance between the world-space pointer point and the
                // icon position.
                var dest = mousePos - icon.transform.position;
                var distance = dest.magnitude;
                if (distance < minDistance)
                {
                    minDistance = distance;
                    _nearest = icon;
                }
            }
        }
        private void OnClickAll()
        {
            // Relies on the press handler having filled _nearest first; a click without a found
            // icon reports nothing.
            if (_nearest != null && _onSelect != null)
            {
                _onSelect(_nearest.GetCharacterInfo());
            }
            // Cleared on every click, so each press starts a fresh search.
            _nearest = null;
        }

        /// <summary>
        /// ターゲットアイコンの初期設定
        /// </summary>
        public void Initialize(Action<BattleCharacterInfo> onSelect)
        {
            // Must run before UpdateIcon, SetButtonActive and IsDisabledButton, which all index
            // _icons.
            _onSelect = onSelect;

            // キャラクターの配置が変わらないため、全体分を作成
            _icons = new BattleUITargetIcon[4];
            // Four icons, one per anchor slot; the slot index is also what OnPress receives.
            for (int i = 0; i < _icons.Length; i++)
            {
                var icon = GameObject.Instantiate<BattleUITargetIcon>(iconPrefab);
                _anchors.RegisterButton(icon, i);
                icon.Initialize(i, OnPress);
                _icons[i] = icon;
            }
            // Press finds the nearest icon and click reports it, so press must fire before click.
            _allTargetButton.onPress = OnPressAll;
            _allTargetButton.onClick = OnClickAll;
        }

        /// <summary>
        /// ターゲットアイコンを引数で上書き
        /// </summary>
        public void UpdateIcon(IList<BattleCharacterInfo> characters, BattleCharacterSkillInfo skill)
        {
            // 無効なスキルの場合は全て無効アイコン
            if (skill == null || skill.character == null)
            {
                // A null skill or skill owner leaves every icon hidden, since UpdateIcon with null
                // info deactivates it.
                for (var index = 0; index < _icons.Length; index++)
                {
                    _icons[index].UpdateIcon(null, GameEnum.Compatibility.NONE, true);
                }
                return;
            }

            // The whole-target button shows only for wide-range skills.
            if (_allTargetButton != null)
            {
                _allTargetButton.gameObject.SetActive(AttachEffectManager.IsWideRangeSkill(skill));
            }

            var useCharacterInfo = skill.character;

            // 事前に全て無効の表示
            for (int i = 0; i < _icons.Length; i++)
            {
                // Resetting all slots first means slots without a character stay hidden.
                _icons[i].UpdateIcon(null, GameEnum.Compatibility.NONE, true);
            }

            // Stops at four characters even if more are passed.
            for (int i = 0; i < _icons.Length && i < characters.Count; i++)
            {
                // The slot is the character's position index, not its list order. For example, a
                // character with positionIndex 2 fills icon 2 even when it is first in the list.
                int index = GetIconIndex(characters[i].isUser, characters[i].positionIndex, characters.Count);
                // An icon is dimmed when the skill cannot target that character.
                bool disabled = !AttachEffectManager.CanSelectSkillTarget(characters[i], skill);
                if (characters[i].isUser)
                {
                    // User-side characters never show a compatibility mark.
                    _icons[index].UpdateIcon(characters[i], GameEnum.Compatibility.NONE, disabled);
                }
                else
                {
                    // Compatibility depends on the battle type, the skill's owner and the target.
                    GameEnum.Compatibility compatibility = BattleUtility.GetCompatibility(BattleManager.Instance.battleType, useCharacterInfo, characters[i]);
                    _icons[index].UpdateIcon(characters[i], compatibility, disabled);
                }
            }
        }

        /// <summary>
        /// 引数で受け取ったパラメータに応じて、格納されているアイコン配列のインデックスを返す
        /// </summary>
        /// <param name="isUser">プレイヤー情報はプレイヤーか</param>
        /// <param name="index">プレイヤー情報が持っている、再生しているスキルのターゲットとなるキャラクター要素の中での順序</param>
        private int GetIconIndex(bool isUser, int index, int max)
        {
            // Returns the position index unchanged; isUser and max do not affect the result.
            return index;
        }

        /// <summary>
        /// ターゲットアイコンぜんぶ
        /// </summary>
        public void SetButtonActive(bool isActive)
        {
            // Toggles only the colliders, so icons remain visible while they stop taking input.
            for (int i = 0; i < _icons.Length; i++)
            {
                if (_icons[i] != null)
                {
                    _icons[i].SetActiveCollider(isActive);
                }
            }
            if (_allTargetButton != null)
            {
                _allTargetButton.SetActiveCollider(isActive);
            }
        }

        /// <summary>
        /// 指定したインデックスのボタン座標を取得
        /// </summary>
        public Vector3 GetButtonPosision(int index)
        {
            return _anchors.GetAnchorPosition(index);
        }

        /// <summary>
        /// 指定インデックスのボタンに非対応先が来ているか
        /// </summary>
        public bool IsDisabledButton(int index)
        {
            // Indices past the last icon count as disabled. For example, index 4 returns true.
            return index >= _icons.Length || _icons[index].IsDisabled;
        }

        public UIWidget GetAllTargetButtonWidget()
        {
            // Exposes the whole-target button's widget to callers.
            return _allTargetButton.widget;
        }
    }
}
