/*
 * Extends the per-character battle widget with big-boss extras: a row of HP-stock steps, a
 * down-mode gauge and a row of charge-skill buttons, all fed from the BattleCharacterInfo held in
 * the base class. Initialize runs the base setup first, then shows either the down gauge with its
 * start animation or the skill row, depending on the current boss mode. While down mode is active,
 * the inherited HP gauge is held at zero both on info updates and in the HP tween.
 * OnStepBigBossTurn refreshes the steps and the down gauge after a stock is lost, and returns the
 * gauge change so a coroutine can yield on it.
 */
using UnityEngine;

namespace Game
{
    public class BattleUIBigBoss : BattleUICharacter
    {
        [SerializeField]
        protected BattleUIBigBossModeStep _bossModeStep;
        [SerializeField]
        protected BattleUIBigBossSkillContainer _bigBossSkillContainer;
        [SerializeField]
        protected BattleUIDownModeGauge _bigBossDownModeGauge;
        [SerializeField]
        protected TextureAssetLoader _faceIconTexture;

        /// <summary>
        /// Returns -1 when no info or no big-boss reference is attached, for example before
        /// Initialize has run.
        /// </summary>
        public int bigBossIndex
        {
            get
            {
                if (_info == null || _info.bigBossReference == null)
                {
                    return -1;
                }
                return _info.bigBossReference.bigBossIndex;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize(BattleCharacterInfo info, Vector2 characterLocation)
        {
            base.Initialize(info, characterLocation);

            // Computed after base.Initialize because that call sets _info from info. A missing
            // mode info counts as not down.
            bool isDownMode = _info != null && _info.bigBossModeInfo != null && _info.bigBossModeInfo.mode == BigBossMode.DOWN;

            _bossModeStep.Initialize(info);
            // Needs _info.bigBossInfo to be set. Remaining against maximum stock marks the steps:
            // 2 of 3 gives two active steps and one inactive.
            _bossModeStep.UpdateModeStep(_info.bigBossInfo.GetRemainHpStock(), _info.bigBossInfo.GetMaxHpStock());
            _bigBossDownModeGauge.Initialize(_info.bigBossModeInfo);
            _bigBossDownModeGauge.SetVisible(isDownMode);
            // In down mode the skill row is hidden and never initialized, so later Refresh calls
            // on it return early until it is initialized.
            if (isDownMode)
            {
                _bigBossDownModeGauge.DownStartAnimation();
                _bigBossSkillContainer.SetVisible(false);
            }
            else
            {
                _bigBossSkillContainer.SetVisible(true);
                // Initialize does nothing after its first successful run, so Refresh is the call
                // that brings the button states up to date.
                _bigBossSkillContainer.Initialize(_info.chargeSkillHolder);
                _bigBossSkillContainer.Refresh(_info.chargeSkillHolder);
            }
            _faceIconTexture.LoadAsset(info.characterFaceId, null);
        }

        public override void UpdateCharacterInfo(BattleCharacterInfo info)
        {
            base.UpdateCharacterInfo(info);

            // In down mode the base gauge is forced empty right after the base update sets it
            // from the HP rate.
            if (info != null && info.bigBossInfo != null && info.bigBossInfo.isDownMode)
            {
                _gauge.ChangeHPGauge(0, 0);
            }
        }

        /// <summary>
        /// HPゲージ変更Tween取得
        /// </summary>
        public override DG.Tweening.Tween PlayUpdateHpGauge()
        {
            // ダウンモードの場合はオーラゲージを即空にしておく
            if (_info != null && _info.bigBossInfo != null && _info.bigBossInfo.isDownMode)
            {
                // Callers get null here, so anything that chains or waits on the returned tween
                // must handle the down-mode case.
                _gauge.ChangeHPGauge(0, 0);
                return null;
            }

            return base.PlayUpdateHpGauge();
        }

        public override void RefreshChargeGauge()
        {
            // Base UpdateCharacterInfo also calls this override, so every info update refreshes
            // the skill row as well as the small charge gauge.
            base.RefreshChargeGauge();
            _bigBossSkillContainer.Refresh(_info.chargeSkillHolder);
        }

        /// <summary>
        /// ストックが減った
        /// </summary>
        public YieldInstruction OnStepBigBossTurn()
        {
            _bossModeStep.UpdateModeStep(_info.bigBossInfo.GetRemainHpStock(), _info.bigBossInfo.GetMaxHpStock());
            _bigBossDownModeGauge.SetVisible(_info != null && _info.bigBossModeInfo != null && _info.bigBossModeInfo.mode == BigBossMode.DOWN);
            // The step row and the gauge visibility are updated first, so the returned change runs
            // against the current mode info.
            return _bigBossDownModeGauge.ChangeGauge(_info.bigBossModeInfo, 0.5f);
        }

        /// <summary>
        /// 画面上のポジションを設定
        /// </summary>
        public override void SetPosition(Vector3 localScale)
        {
            // Unlike the base, this override does not move the widget; only the collider center is
            // placed over the model's center.
            Vector3 controllerCenterPos = BattleDefine.GetCharacterCenter2DPosition(TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.GetModel(_info), _info.isUser);
            float scaleX = base.transform.lossyScale.x;
            // A zero x scale would divide by zero below, so a scale of 1 is used instead.
            if (Mathf.Approximately(scaleX, 0.0f))
            {
                scaleX = 1f;
            }
            // Converts the world-space model center into this transform's local units. The z comes
            // from the transform, so the z offset is zero. Example: center (3,2), transform at
            // (1,1) and scale 0.5 give (4,2,0).
            controllerCenterPos = (new Vector3(controllerCenterPos.x, controllerCenterPos.y, base.transform.position.z) - base.transform.position) / scaleX;
            // Fixed offsets follow. Continuing the example, (4,2) becomes (-56,52).
            controllerCenterPos.y += 50f;
            controllerCenterPos.x -= 60f;
            _collider.center = controllerCenterPos;
            UpdateCompatibilityIcon();
            // The sub-button collider copies the main collider, so this must run after the center
            // is set.
            UpdateSubButtonCollider();
        }
    }
}
