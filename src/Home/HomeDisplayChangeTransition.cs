/*
 * Plays the home screen's wipe cover. Create instantiates the prefab from Resources and reparents
 * it. TransitionIn prepares the wipe on first use, then animates its range from 0 to 1.
 * TransitionOut puts a fully opaque black sprite over the wipe, turns the wipe off, fades the
 * sprite out and frees the wipe target. Each runs as a coroutine on this object and reports
 * completion through its callback, and ChangeEnd destroys the object.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using TalsaRa;

namespace Home
{
    public class HomeDisplayChangeTransition : MonoBehaviourExtend
    {
        private const float TRANSITION_DURATION = 0.3f;
        
        [SerializeField] private UIPanel panel = null;
        [SerializeField] private TransitionEffect transition = null;
        [SerializeField] private UISprite blackSprite = null;
        
        private bool _setup = false;
        private AssetLoader ruleLoader = null;

        private Texture2D target;

        public static HomeDisplayChangeTransition Create(GameObject parent)
        {
            var transition = Instantiate(Resources.Load<HomeDisplayChangeTransition>("Prefabs/DisplayChange/HomeDisplayChanger"));
            transition.MoveParentWithLocalTransform(parent);
            return transition;
        }

        /// <summary>
        /// The body runs only once, guarded by _setup. The UITexture is sized square at the screen
        /// height, and a copy of the built-in black texture becomes the wipe target. The rule
        /// texture then loads asynchronously into the effect.
        /// </summary>
        private void Setup()
        {
            if (_setup)
            {
                return;
            }

            var ui = transition.GetComponent<UITexture>();
            var screensize = ScreenManager.ScreenSize;

            int screenHeight = (int)screensize.y;

            // アスペクト比が16:9じゃない場合は、高さを最大値として設定
            ui.width = ui.height = screenHeight;

            _setup = true;

            // ロジック初期化
            target = Instantiate(Texture2D.blackTexture);
            transition.targetTexture = target;

            ruleLoader = gameObject.AddComponent<AssetLoader>();
            ruleLoader.LoadMainAsset<Texture2D>("Textures/Loading/DisplayTransitionRule", (success, tex) => {
                transition.ruleTexture = tex;
            });
        }

        public void TransitionIn(System.Action callback)
        {
            StartCoroutine(_TransitionIn(callback));
        }

        private IEnumerator _TransitionIn(System.Action callback)
        {
            Setup();

            // The wipe does not start until the rule texture loader has finished.
            yield return new WaitUntil(() => !ruleLoader.IsLoading);

            // クリッピング範囲を更新
            panel.SetDirty();

            // The range is set to 0 before the effect is shown, then tweened to 1 over 0.3
            // seconds.
            transition.range = 0f;
            transition.gameObject.SetActive(true);

            yield return DOTween.To(() => transition.range, v => transition.range = v, 1, TRANSITION_DURATION)
                .SetEase(Ease.OutCubic)
                .WaitForCompletion();

            callback?.Invoke();
        }

        public void TransitionOut(System.Action callback)
        {
            StartCoroutine(_TransitionOut(callback));
        }

        private IEnumerator _TransitionOut(System.Action callback)
        {
            // フェードアウト時に前画面が復帰しないよう真っ黒にしておく
            blackSprite.alpha = 1f;
            blackSprite.enabled = true;
            // One frame passes with the opaque sprite shown before the wipe is turned off and its
            // range reset.
            yield return null;

            transition.gameObject.SetActive(false);
            transition.range = 0f;

            yield return DOTween.To(() => blackSprite.alpha, a => blackSprite.alpha = a, 0f, TRANSITION_DURATION)
                .SetEase(Ease.OutCubic)
                .WaitForCompletion();

            blackSprite.enabled = false;
            // DestroyImmediate frees the copy of the black texture that Setup made as the wipe
            // target.
            DestroyImmediate(target);

            callback?.Invoke();
        }

        public void ChangeEnd()
        {
            Destroy(gameObject);
        }
    }
}
