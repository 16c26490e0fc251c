/*
 * Manages the layers drawn over a card thumbnail. Each ThumbOverray value shows one child module,
 * or a fixed pair for the three combined values, and it decides whether the dimming mask is on.
 * Setup runs lazily on the first call to SetOverray, SetAnchor or SetDepth and builds the
 * value-to-module table. EnableMask and EnableHatenaMask act directly on their sprites without
 * that setup, so a caller can override the mask after SetOverray.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home.Card
{
    public class CardThumbOverray : MonoBehaviourExtend
    {
        // UI
        [SerializeField] private UISprite     mask;              // マスク
        [SerializeField] private UISprite     hatenaMask;        // ハテナ画像のマスク
        [SerializeField] private GameObject   selectModule;      // 選択
        [SerializeField] private GameObject   usingModule;       // 使用中
        [SerializeField] private GameObject   baseModule;        // 基本情報
        [SerializeField] private GameObject   popupMainModule;   // メインメンバー追加ポップアップ
        [SerializeField] private GameObject   popupSubModule;    // サブ選択追加ポップアップ
        [SerializeField] private GameObject   weaponBonusModule; // 武器ボーナス
        [SerializeField] private GameObject   skillBonusModule;  // スキルボーナス
        [SerializeField] private GameObject   lockedModule;      // ロック
        [SerializeField] private GameObject   maxLevelModule;    // スキルレベル最大
        [SerializeField] private GameObject   maxPhaseModule;    // フェイズ最大

        private         UIWidget                    widget;     // ウィジェット制御
        private         ThumbOverray                current;    // 現在のオーバーレイ
        private         bool                        ready;      // 準備完了フラグ
        /// <summary>
        /// Holds only single-module values; the combined values have no entry and are handled
        /// separately in SetOverray.
        /// </summary>
        private         Dictionary<ThumbOverray, GameObject> overrays; // オーバーレイ

        /// 特定の場合にMASKを表示する
        public static readonly List<ThumbOverray> USE_MASK_OVERRAY = new List<ThumbOverray>() { ThumbOverray.SELECT, ThumbOverray.USING, ThumbOverray.BASE, ThumbOverray.MAX_LEVEL, ThumbOverray.MAX_PHASE };


        // 準備
        private void Setup()
        {
            // The ready guard makes repeated calls harmless; the table and the hatena mask reset
            // happen only once.
            if(ready) return;
            widget = GetComponent<UIWidget>();
            overrays = new Dictionary<ThumbOverray, GameObject>()
            {
                { ThumbOverray.SELECT, selectModule },
                { ThumbOverray.USING, usingModule },
                { ThumbOverray.BASE, baseModule },
                { ThumbOverray.POPUP_SUB, popupSubModule },
                { ThumbOverray.POPUP_MAIN, popupMainModule },
                { ThumbOverray.WEAPON_BONUS, weaponBonusModule },
                { ThumbOverray.SKILL_BONUS, skillBonusModule },
                { ThumbOverray.LOCKED, lockedModule },
                { ThumbOverray.MAX_LEVEL, maxLevelModule },
                { ThumbOverray.MAX_PHASE, maxPhaseModule },
            };
            hatenaMask.enabled = false;

            ready = true;
        }

        // オーバーレイをセットする
        public void SetOverray(ThumbOverray overray)
        {
            // 同一のOverrayの場合は何もしない
            if (current == overray) {
                return;
            }

            // 準備する
            if (!ready) {
                Setup();
            }

            // 1個のMODULEを切り替える
            foreach (var kvp in overrays) 
            {
                kvp.Value.SetActive(kvp.Key == overray);
            }

            // COMBINE: モジュールを2個セットにする
            if (overray == ThumbOverray.POPUP_MAIN_BASE) 
            {
                overrays[ThumbOverray.POPUP_MAIN].SetActive(true);
                overrays[ThumbOverray.BASE].SetActive(true);
            }
            if (overray == ThumbOverray.POPUP_SUB_BASE)
            {
                overrays[ThumbOverray.POPUP_SUB].SetActive(true);
                overrays[ThumbOverray.BASE].SetActive(true);
            }
            if (overray == ThumbOverray.SELECT_SKILL_BONUS) 
            {
                overrays[ThumbOverray.SKILL_BONUS].SetActive(true);
                overrays[ThumbOverray.SELECT].SetActive(true);
            }
            // The mask is on for the values in USE_MASK_OVERRAY and for the two popup-with-base
            // combinations. It is off for SELECT_SKILL_BONUS and for the popup, bonus and locked
            // values alone.
            mask.enabled = USE_MASK_OVERRAY.Contains(overray) || overray == ThumbOverray.POPUP_MAIN_BASE || overray == ThumbOverray.POPUP_SUB_BASE;
            hatenaMask.enabled = false;

            current = overray;
        }

        // アンカーをセットする
        public void SetAnchor(Transform t)
        {
            if (!ready) {
                Setup();
            }
            // Stretches the widget over t: top to its top, bottom to its bottom, left to its left
            // and right to its right, with no offsets.
            widget.topAnchor.Set(t, 1, 0);
            widget.bottomAnchor.Set(t, 0, 0);
            widget.leftAnchor.Set(t, 0, 0);
            widget.rightAnchor.Set(t, 1, 0);
        }

        // 深度を指定する
        public void SetDepth(int depth)
        {
            if (!ready) {
                Setup();
            }
            // The offset is added to each child widget, including inactive ones, rather than
            // setting it, so every call shifts the depths again; two calls with 10 raise them by
            // 20.
            var uis = gameObject.GetComponentsInChildren<UIWidget>(true);
            System.Array.ForEach(uis, ui => ui.depth += depth);
        }

        // マスクのON/OFF
        public void EnableMask(bool enable)
        {
            mask.enabled = enable;
        }

        // ハテナマスクのON/OFF
        public void EnableHatenaMask(bool enable)
        {
            hatenaMask.enabled = enable;
        }
    }
}
