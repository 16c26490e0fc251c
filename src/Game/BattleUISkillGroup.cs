/*
 * Shows four skill buttons with matching name labels, tracks which one is selected, and shows a
 * small description popup on long press. Awake builds the buttons into the holder slots, Start
 * creates the popup, and Initialize stores the click and reset callbacks. UpdateButton then fills
 * the buttons from a skill list, moves selection back to slot 0 and fires the reset callback.
 * Button input arrives through OnClick, OnRelease and OnLongPress. A long press sets a flag so
 * that the following release only hides the popup and does not choose the skill. Visibility is
 * driven through the alpha of a UIPanel on the same object.
 */
using UnityEngine;
using System;
using System.Collections.ObjectModel;
using TalsaRa;

namespace Game
{
    /// <summary>
    /// UISkillWindow - スキル情報表示（左）
    /// </summary>
    [RequireComponent(typeof(UIPanel))]
    public class BattleUISkillGroup : MonoBehaviourExtend
    {
        /// <summary>
        /// Changed only by SetSkill; always one of the four slot indices, starting at 0.
        /// </summary>
        public int selectedIndex { get; private set; }
        /// <summary>
        /// スキル情報を取得
        /// </summary>
        public BattleCharacterSkillInfo selectedSkill
        {
            // Reads from the button array built in Awake; an empty slot yields whatever that
            // button holds for a null skill.
            get { return _buttons[selectedIndex].GetSkillInfo(); }
        }

        // ========================================
        // 変数
        // ========================================
        /// <summary>
        /// 使用されるボタンのプレハブ
        /// </summary>
        public BattleUISkillButton buttonPrefab;
        [SerializeField]
        private BattleUIButtonHolder _buttonHolder;
        [SerializeField]
        private BattleUISkillNamesHolder _skillNamesHolder;
        /// <summary>
        /// スキル情報表示用
        /// </summary>
        public SkillSmallPopup infoPrefab;
        /// <summary>
        /// Created in Start and destroyed in OnDestroy; ShowSkillSmallPopup and HideSkillSmallPopup
        /// need Start to have run.
        /// </summary>
        private SkillSmallPopup _info;
        /// <summary>
        /// スキルボタンのリスト
        /// </summary>
        private BattleUISkillButton[] _buttons;
        /// <summary>
        /// 表示可能スキルの総数
        /// </summary>
        private int _skillCount;
        /// <summary>
        /// Set by OnLongPress and cleared by the next OnRelease, which then skips skill selection.
        /// </summary>
        private bool _isLongPress
;
        /// <summary>
        /// スキルボタンを押した時に呼ばれるメソッド
        /// </summary>
        private Action<BattleCharacterSkillInfo> _onClick;
        /// <summary>
        /// スキルボタンを離した際に、決定時以外のスキル変更の際に呼ばれるメソッド
        /// </summary>
        private Action _onResetSkill;
        /// <summary>
        /// 表示（非表示）の際に操作するバウンダリー
        /// </summary>
        private UIPanel _container;

        /// <summary>
        /// Reads as 0 and ignores writes when no panel was obtained in Awake.
        /// </summary>
        public float alpha
        {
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

        // ========================================
        // 関数　Unity定義
        // ========================================
        void Awake()
        {
            // バウンダリーの作成
            _container = WeakAddComponent<UIPanel>(this);

            // スキルボタンを複数作成
            _buttons = new BattleUISkillButton[4];
            // The button count is fixed at four, independent of how many skills are later
            // supplied.
            for (int i = 0; i < _buttons.Length; i++)
            {
                BattleUISkillButton button = GameObject.Instantiate(buttonPrefab);
                // The holder places each new button at anchor slot i.
                _buttonHolder.RegisterButton(button, i);
                _buttons[i] = button;
            }

            // Every label starts with the placeholder text until UpdateButton supplies skills.
            _skillNamesHolder.ResetTextAll();
        }
        void Start()
        {
            // スキル説明ウィンドウを生成して登録
            _info = GameObject.Instantiate<SkillSmallPopup>(infoPrefab);
            // Hands the popup to the battle UI manager, since it is not created under this object.
            BattleUIManager.Instance.RegisterGameObject(_info.gameObject);
        }
        void OnDestroy()
        {
            // スキル説明ウィンドウを削除
            if (_info != null)
            {
                // The popup was instantiated on its own in Start, so it is destroyed explicitly
                // here.
                Destroy(_info.gameObject);
            }
        }

        /// <summary>
        /// ボタンを押しで呼ばれるコールバック
        /// </summary>
        void OnClick(int index)
        {
            // A press never selects anything; the choice is made on release in OnRelease.
            if (this._isLongPress)
            {
                return;
            }
        }

        /// <summary>
        /// ボタンを離しで呼ばれるコールバック
        /// </summary>
        void OnRelease(int index)
        {
            // A release that ends a long press only closes the description popup and resets the
            // flag.
            if (_isLongPress)
            {
                _isLongPress = false;
                _info.Hide();
                return;
            }

            // スキル取得
            BattleCharacterSkillInfo skill = _buttons[index].GetSkillInfo();

            // スキルは要素が増えないため、連打などで例外が起きないように保護
            if (skill == null)
            {
                // An empty slot holds a null skill, so releasing it does nothing beyond this log.
                Debug.LogError("連打かも");
                return;
            }
            // 使用できない場合は何もしない
            if (!skill.canUseSkill)
            {
                // A skill that cannot be used is ignored and the current selection stays as it
                // was.
                return;
            }

            // The highlight moves only when a click callback was set, and only after that callback
            // has run.
            if (_onClick != null)
            {
                _onClick(skill);
                // スキル選択（ここで表示を変更）
                SetSkill(index);
            }
        }

        /// <summary>
        /// ボタンを押した状態で長押しで呼ばれるコールバック
        /// </summary>
        void OnLongPress(int index)
        {
            // The popup is anchored at the button thumbnail with a thumb size of 94.
            _isLongPress = true;

            // ボタン取得
            BattleUISkillButton button = _buttons[index];

            // ボタンからスキル情報を取得
            BattleCharacterSkillInfo info = button.GetSkillInfo();

            // スキル説明
            ShowSkillSmallPopup(info, button.ThumbnailPosition, 94);
        }

        /// <summary>
        /// スキルの説明を見る小ウィンドウ表示
        /// </summary>
        public void ShowSkillSmallPopup(BattleCharacterSkillInfo skillInfo, Vector3 buttonPosition, int thumbSize)
        {
            // A long press on an empty slot passes null here and just hides the popup.
            if (skillInfo == null)
            {
                _info.Hide();
                return;
            }

            var nameText = skillInfo.name;
            // Skills other than the character's default active skill show their level through the
            // localized name-and-level format.
            if (!skillInfo.character.IsDefaultActiveSkill(skillInfo))
            {
                nameText = Localize.Get("game.skill_name_level", new object[] { skillInfo.name, skillInfo.level });
            }

            int? coolDown;
            // Enemies always show a cooldown; user characters show it only when it is above 0. For
            // example, a user skill with coolDown 0 passes null, while an enemy skill with
            // coolDown 0 passes 0.
            if (!skillInfo.character.isUser || 0 < skillInfo.coolDown)
            {
                coolDown = skillInfo.coolDown;
            }
            else
            {
                coolDown = null;
            }

            // Content and cooldown are set before Show, so the popup appears already filled.
            _info.Initialize(nameText, skillInfo.description, skillInfo.resourceIconId);
            _info.SetCoolDown(coolDown);
            _info.Show(buttonPosition, thumbSize);
        }

        /// <summary>
        /// スキルの説明を隠す
        /// </summary>
        public void HideSkillSmallPopup()
        {
            _info.Hide();
        }

        /// <summary>
        /// スキルボタンの初期設定（現在の出現位置が固定のため、スキルボタンの数は決まっているのですべて初期化確保）
        /// </summary>
        public void Initialize(Action<BattleCharacterSkillInfo> onClick, Action onResetSkill)
        {
            // Only stores the callbacks; the buttons themselves were made in Awake, and
            // UpdateButton uses both callbacks.
            _onClick = onClick;
            _onResetSkill = onResetSkill;
        }

        /// <summary>
        /// スキルボタンの内容を更新
        /// （作成したインスタンスの初期設定と、イベントの登録）
        /// </summary>
        public void UpdateButton(ReadOnlyCollection<BattleCharacterSkillInfo> skills)
        {
            // スキルの数
            _skillCount = skills.Count;

            // 作成したスキルボタンのそれぞれで処理
            for (int i = 0; i < _buttons.Length; i++)
            {
                // スキルボタンに対する初期化
                _buttons[i].Initialize(i, OnClick, OnRelease, OnLongPress);

                // 登録されているスキルが足りている場合
                if (i < _skillCount)
                {
                    // ボタンの更新
                    _buttons[i].UpdateButton(skills[i]);
                    // For example, with three skills, slots 0 to 2 get skills and names while slot
                    // 3 gets null and the placeholder. Skills beyond the fourth are ignored.
                    _skillNamesHolder.SetSkill(i, skills[i]);
                }
                else
                {
                    // 初期化
                    _buttons[i].UpdateButton(null);
                    _skillNamesHolder.ResetText(i);
                }
            }
            // テキスト設定
            _skillNamesHolder.SetText(0, Localize.Get("game.skill.attack"));

            // Slot 0's label was just overwritten with the localized attack text whatever the
            // skill name. Each update moves the selection back to slot 0.
            SetSkill(0);

            // Fired after the selection reset so that listeners see slot 0 as selected.
            if (_onResetSkill != null)
            {
                _onResetSkill();
            }
        }

        /// <summary>
        /// スキル決定時の表示設定
        /// </summary>
        private void SetSkill(int index)
        {
            // Stored before the highlight loop, so selectedSkill already matches during the loop.
            this.selectedIndex = index;

            // Exactly one button ends up highlighted; an index outside 0 to 3 leaves none
            // highlighted.
            for (int i = 0; i < _buttons.Length; i++)
            {
                if (index == i)
                {
                    _buttons[i].SetSkillSelected(true);
                }
                else
                {
                    _buttons[i].SetSkillSelected(false);
                }
            }
        }
        /// <summary>
        /// ターゲット選択画面で戻るが押された時に呼ばれる場合
        /// </summary>
        public void OnBackButton()
        {
            // Same reset as at the end of UpdateButton, but without reloading the skills.
            this.SetSkill(0);

            if (_onResetSkill != null)
            {
                _onResetSkill();
            }
        }

        /// <summary>
        /// スキルボタンの有効/無効を切り替える
        /// </summary>
        /// <param name="isActive">無効化の場合はfalse</param>
        public void SetButtonActive(bool isActive)
        {
            // Skips slots whose button has not been created.
            for (int i = 0; i < _buttons.Length; i++)
            {
                if (_buttons[i] != null)
                {
                    _buttons[i].SetButtonActive(isActive);
                }
            }
        }

        /// <summary>
        /// スキルボタンの属性ポイントを属性本来のカラーに変更
        /// </summary>
        /// <param name="attribute">表示されているキャラクターのメイン属性</param>
        public void SetAttributeColor(GameEnum.Attribute attribute)
        {
        }

        /// <summary>
        /// 指定したインデックスのボタン座標を取得
        /// </summary>
        public Vector3 GetButtonPosision(int index)
        {
            // Position comes from the holder's anchor for the slot, not from the button object.
            return _buttonHolder.GetAnchorPosition(index);
        }
    }
}
