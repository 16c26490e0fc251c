/*
 * Keeps one name label per skill slot and writes a skill name or a placeholder into it by index.
 * SetSkill, ResetText and ResetTextAll all route into SetText, which checks the index against the
 * serialized label list, hides the label when the text is empty, and otherwise sets the text and
 * refreshes the label layout.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// 戦闘時プレイヤー操作でのスキル名一覧
    /// </summary>
    public class BattleUISkillNamesHolder : MonoBehaviour
    {
        // ========================================
        // 定数
        // ========================================
        private static readonly string _NONE_SKILL_TEXT = "- - -";

        // ========================================
        // 変数
        // ========================================
        [SerializeField]
        private List<UILabel> _labelList = null;

        // ========================================
        // 関数　一般
        // ========================================
        /// <summary>
        /// 全てのテキスト初期化
        /// </summary>
        public void ResetTextAll()
        {
            // Runs over however many labels are serialized, not a fixed four.
            for (int i = 0; i < _labelList.Count; i++)
            {
                ResetText(i);
            }
        }

        /// <summary>
        /// スキル無しのテキストに変更
        /// </summary>
        public void ResetText(int index)
        {
            // The placeholder is non-empty, so the label stays visible with the dashes.
            SetText(index, _NONE_SKILL_TEXT);
        }

        /// <summary>
        /// スキルを登録
        /// </summary>
        public void SetSkill(int index, BattleCharacterSkillInfo skill)
        {
            if (skill != null)
            {
                SetText(index, skill.name);
            }
            else
            {
                ResetText(index);
            }
        }

        /// <summary>
        /// テキスト書き換え
        /// </summary>
        public void SetText(int index, string text)
        {
            // Out-of-range indices only log. For example, index 4 with four labels is rejected.
            if (index < 0 || _labelList.Count <= index)
            {
                Debug.LogError("Invalid Index " + index);
                return;
            }
            UILabel label = _labelList[index];
            if (label == null)
            {
                Debug.LogError("label == null");
                return;
            }

            // テキストが空ならラベル非表示
            if (string.IsNullOrEmpty(text))
            {
                // Disabling leaves the old text in place; it shows again on the next non-empty
                // SetText.
                label.enabled = false;
            }
            else
            {
                label.enabled = true;
                label.text = text;
                // Text is processed and anchors are updated right away, so size and anchored
                // widgets follow the new text in the same frame.
                label.ProcessText();
                label.UpdateAnchors();
            }
        }

        // ========================================
        // Unity関数
        // ========================================
        protected virtual void OnDestroy()
        {
            // 参照をクリーン
            _labelList.Clear();
        }
    }
}
