/*
 * Sets up a stage transition test. Start waits for setup, loads the base and next stages in
 * parallel, marks them with normal and special stencil types and enlarges the next stage. The play
 * flag, set from the GUI button or the inspector, starts the change coroutine only while ready is
 * true. The coroutine clears ready for the whole run and sets it again at the end, so runs cannot
 * overlap.
 */
using System.Collections;
using TalsaRa;
using DG.Tweening;
using UnityEngine;

namespace Sandbox
{
    public class StageChangeTest : MonoBehaviour
    {
        public Material stageChangeMaterial;
        public bool ready;
        public string baseStageName = "bg_1510_yajuhansho";
        public string nextStageName = "bg_1604_gacha";
        public Transform effectAnchor;
        public GameObject stencilArea;
        public bool play;
        public Vector3 nextStageScale = Vector3.one * 2;
        public float stencilAreaScale = 20;
        public float stencilScalingTime = 2;

        private IEnumerator Start()
        {
            ready = false;
            yield return new WaitUntil(() => Evvivia.SetupHelper.Instance.IsReady);

            var baseStage = StageController.Create(null);
            var nextStage = StageController.Create(null);
            baseStage.LoadStage(baseStageName);
            nextStage.LoadStage(nextStageName);
            // Both loads were started above, so these waits only hold until the slower of the two
            // finishes.
            yield return new WaitWhile(() => baseStage.isLoading);
            yield return new WaitWhile(() => nextStage.isLoading);

            baseStage.SetStencilType(StageController.StencilType.NORMAL);
            nextStage.SetStencilType(StageController.StencilType.SPECIAL);
            
            nextStage.transform.localScale = nextStageScale;
            ready = true;
        }

        private void Update()
        {
            if (play && ready) {
                play = false;
                ready = false;
                StartCoroutine(_ChangeCoroutine());
            }
        }

        private void OnGUI()
        {
            if (GUILayout.Button("play")) {
                play = true;
            }
        }

        private IEnumerator _ChangeCoroutine()
        {
            yield return 0; // 更新を待つ（ステンシル処理が１フレーム遅れる）
            _SetupStencilArea(stencilArea); // 今描画している背景の上にステンシルマテリアルを適用（以前の背景は汚染を防ぐ）
            // エフェクト表示
            bool wait = true;
            GameObject effectPrefab = null;
            AssetLoader loader = gameObject.AddComponent<AssetLoader>();
            // The callback clears wait whether or not loading succeeded. On failure effectPrefab
            // stays null and still goes to Play.
            loader.LoadMainAsset("ef_cm_transform_02", (bool isSuccess, Object obj) =>
            {
                Debug.Log(obj);
                effectPrefab = obj as GameObject;
                wait = false;
            });
            yield return new WaitWhile(() => wait);
            // The effect is tripled in size and follows effectAnchor.
            MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(effectPrefab, new CachingEffect.PlayArgs()
            {
                scale = Vector3.one * 3.0f,
                targetBoneTransform = effectAnchor
            });
            // The getter always returns 0, so every run grows the area from zero. With the
            // defaults it reaches a scale of 20 after 2 seconds.
            var scaleTween = DOTween.To(()=>0.0f, (scale) =>
            {
                stencilArea.transform.localScale = scale * Vector3.one;
            }, stencilAreaScale, stencilScalingTime);
            yield return scaleTween.WaitForCompletion();
            yield return new WaitForSeconds(0.5f);
            
            // Reapplies the material and collapses the area back to zero scale before the next run
            // is allowed.
            _SetupStencilArea(stencilArea);
            ready = true;
        }

        /// <summary>
        /// Does nothing when go is null. Otherwise it gives each child renderer with a material,
        /// inactive ones included, the stageChangeMaterial and hides the area by setting its scale
        /// to zero.
        /// </summary>
        private void _SetupStencilArea(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            var renderers = go.GetComponentsInChildren<Renderer>(true);
            foreach (var r in renderers)
            {
                if (r.material != null)
                {
                    r.material = stageChangeMaterial;
                }
            }
            go.transform.localScale = Vector3.zero;
        }
    }
}
