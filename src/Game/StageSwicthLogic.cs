/*
 * Animates a stage switch with stencils. The incoming stage is drawn with the special stencil type
 * and shrinks from _startDistScale to normal size, while a stencil area in front of the main
 * camera grows from zero to _stencilScale. When the area finishes growing, the stage returns to
 * the normal stencil, the area is put back under this object and hidden, and this object
 * deactivates itself.
 */
using System.Collections;
using UnityEngine;

using DG.Tweening;

using TalsaRa;

namespace Game
{
    public class StageSwicthLogic : StageSwicthLogicBase
    {
        [SerializeField]
        private GameObject _stencilArea = null;
        [SerializeField]
        private float _stencilScale = 30.0f;
        [SerializeField]
        private float _scalingDuration = 1.6f;
        [SerializeField]
        private Vector3 _startDistScale = Vector3.one * 6.0f;

        /// <summary>
        /// A missing target stage or controller logs an error and ends at once. With the default
        /// values, the stage reaches scale one after 0.8 seconds (half of _scalingDuration), and
        /// the coroutine waits the full 1.6 seconds for the stencil area.
        /// </summary>
        protected override IEnumerator _StartSwitch(BattleStage.StageEntity from, BattleStage.StageEntity to)
        {
            if ((to == null) || (to.StageController == null))
            {
                Debug.LogError("(to == null) || (to.StageController == null)");
                yield break;
            }

            if ((from != null) && (from.StageController != null))
            {
                from.StageController.SetStencilType(StageController.StencilType.NORMAL);
            }

            to.StageController.SetStencilType(StageController.StencilType.SPECIAL);
            to.StageController.localScale = _startDistScale;
            to.SetActive(true);
            DOTween.To(
                () => { return _startDistScale; },
                (scale) => {
                    to.StageController.localScale = scale;
                },
                Vector3.one,
                _scalingDuration * 0.5f);

            var mainCamera = GameCameraController.Instance.GetMainCamera();
            if (mainCamera != null)
            {
                // The area sits 30 units along the camera's forward axis with no rotation. Without
                // a main camera it keeps its current parent and active state, but it is still
                // scaled.
                _stencilArea.transform.SetParent(mainCamera.transform);
                _stencilArea.transform.localPosition = new Vector3(0, 0, 30.0f);
                _stencilArea.transform.localRotation = Quaternion.identity;
                _stencilArea.SetActive(true);
            }
            _stencilArea.transform.localScale = Vector3.zero;
            var scaling = DOTween.To(
                () => { return 0.0f; },
                (scale) => {
                    _stencilArea.transform.localScale = new Vector3(scale, scale, scale);
                },
                _stencilScale,
                _scalingDuration);
            yield return scaling.WaitForCompletion();

            to.StageController.SetStencilType(StageController.StencilType.NORMAL);
            _CollectStencilArea();
            gameObject.SetActive(false);
        }

        private void _CollectStencilArea()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            if (_stencilArea != null)
            {
                _stencilArea.transform.SetParent(this.transform);
                _stencilArea.SetActive(false);
            }
        }

        /// <summary>
        /// Any deactivation, including Abort or the end of _StartSwitch, puts the stencil area back
        /// under this object and hides it; outside play mode nothing is moved.
        /// </summary>
        protected override void OnDisable()
        {
            _CollectStencilArea();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_stencilArea != null)
            {
                Destroy(_stencilArea);
            }
            _stencilArea = null;
        }
    }
}
