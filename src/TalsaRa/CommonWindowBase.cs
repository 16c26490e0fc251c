/*
 * Base class for modal NGUI windows. On Awake each window is wrapped in a generated root object,
 * moved toward the camera and given two screen-sized click colliders, one in front of its content
 * and one behind it. Open and Close tween the window's scale and panel alpha, then fire the
 * openEnd or closeEnd callbacks. Close also destroys the root afterwards when autoDestroy is set
 * and no Open has happened in between. Subclasses fill the protected callbacks and flags in
 * OnAwake, which runs last in Awake, after the root, hit areas and panel exist. CreateSimple
 * instantiates a prefab and moves its root under a given parent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace TalsaRa
{
    ///<summary>
    ///ログインなどの標準的なウィンドウです。
    ///カメラから見て-z軸が前方になるように配置してください。
    ///
    ///-z軸前方の配置
    ///rootObject
    ///├component:this
    ///└(window object)
    ///
    ///</summary>
	public abstract class CommonWindowBase : MonoBehaviourExtend
	{
        //アニメーション用
		protected const float INIT_SCALE = 0.9f;

        /// <summary>
        /// Built in Awake to become the window's parent. Destroying it in CloseCoroutine also
        /// destroys the window and both hit areas under it.
        /// </summary>
        protected GameObject rootObject;

        protected UIPanel panel;

        protected System.Action openEnd;
        protected System.Action closeEnd;

        protected System.Action backClick;
        protected System.Action frontClick;

        protected BoxCollider backHitArea;
        protected BoxCollider frontHitArea;

        protected bool autoDestroy; //close時にdestroyするかどうか, 基本的にtrue
        /// <summary>
        /// When true, SetupUpdateType runs the open and close tweens on unscaled time, so windows
        /// still animate while Time.timeScale is 0.
        /// </summary>
        protected bool ignoreTimeScale;

        private GameObject _parent;
        /// <summary>
        /// CloseCoroutine clears this and OpenCoroutine sets it again. It is checked after the
        /// close animation, so a window reopened in the meantime is not destroyed.
        /// </summary>
        private bool _isOpen;

        public void Open()
        {
            StartCoroutine(OpenCoroutine());
        }
        public IEnumerator OpenCoroutine()
        {
            _isOpen = true;
            yield return StartCoroutine(OpenAnimation());
            if (openEnd != null) openEnd();
        }
        protected virtual IEnumerator OpenAnimation()
        {
            // Kill returns how many tweens on the transform it stopped. Only when none were
            // running does the window snap to the 0.9 scale and zero alpha start state, so an Open
            // that interrupts a Close continues from the current size.
            if (DOTween.Kill(transform) == 0)
            {
                transform.localScale = Vector3.one * INIT_SCALE;
                panel.alpha = 0f;
            }
            Ease ease = Ease.OutQuad;
            const float duration = 0.2f;
            var tw = SetupUpdateType(transform
                .DOScale(Vector3.one, duration)
                .SetEase(ease));
            SetupUpdateType(DOTween
                .To(() => panel.alpha, (x) => panel.alpha = x, 1f, duration)
                .SetEase(ease));
            // Only the scale tween is awaited, because the alpha tween has the same 0.2 second
            // duration and ease.
            yield return tw.WaitForCompletion();
        }

        public void Close()
        {
            StartCoroutine(CloseCoroutine());
        }
        public IEnumerator CloseCoroutine()
        {
            _isOpen = false;
            yield return StartCoroutine(CloseAnimation());
            if (closeEnd != null) closeEnd();
            // Example: Close and then Open within 0.22 s leaves _isOpen true, so the root survives
            // even though closeEnd has run.
            if (!_isOpen && autoDestroy) Destroy(rootObject);
        }
        protected virtual IEnumerator CloseAnimation()
        {
            // Same rule as OpenAnimation: with no running tween the shrink starts from full scale,
            // while alpha always fades from its current value.
            if (DOTween.Kill(transform) == 0)
            {
                transform.localScale = Vector3.one;
            }

            const float duration = 0.22f;
            Ease ease = Ease.OutQuart;
            var tw = SetupUpdateType(transform
                .DOScale(Vector3.one * INIT_SCALE, duration)
                .SetEase(ease));
            SetupUpdateType(DOTween
                .To(() => panel.alpha, (x) => panel.alpha = x, 0f, duration)
                .SetEase(ease));
            yield return tw.WaitForCompletion();
        }

        void Awake()
        {
            // Created first because SetPanelZ and both hit areas below attach to it.
            rootObject = new GameObject("Root:" + name);
            if (rootObject.transform.parent == null && _parent != null)
            {
                AddChildWithLocalTransform(rootObject, _parent);
                SetLayer(rootObject, _parent.layer);
            }
            rootObject.layer = gameObject.layer;

            SetPanelZ(-50f);

            // The root is placed under the window's former parent and the window is moved under
            // the root, so offsets set on the root, such as the -50 z, shift the whole window.
            if (transform.parent != null)
            {
                //一時的に親のUI以下に入れる
                AddChildWithLocalTransform(rootObject, transform.parent.gameObject);
            }
            AddChildWithLocalTransform(gameObject, rootObject);


            //フロントのヒットエリア作成
            {
                GameObject hitAreaRoot = new GameObject("FrontHitArea");
                AddChildWithLocalTransform(hitAreaRoot, rootObject);
                hitAreaRoot.layer = gameObject.layer;
                var listener = UIEventListener.Get(hitAreaRoot);
                listener.onClick = OnFrontClick;

                // Trigger box the size of ScreenManager.ScreenSize. It starts disabled, so clicks
                // reach the window content until SetFrontHitArea(true) is called.
                var collider = hitAreaRoot.AddComponent<BoxCollider>();
                collider.isTrigger = true;
                collider.size = new Vector3(ScreenManager.ScreenSize.x, ScreenManager.ScreenSize.y, 1f);
                frontHitArea = collider;
                collider.gameObject.AddComponent<UIWidget>();
                SetFrontHitArea(false);
            }


            //バックのヒットエリア作成
            {
                GameObject hitAreaRoot = new GameObject("BackHitArea");
                AddChildWithLocalTransform(hitAreaRoot, rootObject);
                hitAreaRoot.layer = gameObject.layer;
                var listener = UIEventListener.Get(hitAreaRoot);
                listener.onClick = OnBackClick;

                // Enabled from the start and placed behind the content, so clicks that miss the
                // window land here and go to backClick.
                var collider = hitAreaRoot.AddComponent<BoxCollider>();
                collider.isTrigger = true;
                collider.size = new Vector3(ScreenManager.ScreenSize.x, ScreenManager.ScreenSize.y, 1f);
                backHitArea = collider;
                collider.gameObject.AddComponent<UIWidget>();
                SetBackHitArea(true);
            }


            // Reuses a UIPanel already on the prefab or adds one. The tweens, SetPanelDepth and
            // SetRenderQ all need it.
            panel = GetComponent<UIPanel>();
            if (panel == null)
            {
                panel = gameObject.AddComponent<UIPanel>();
            }

            autoDestroy = true;
           

            OnAwake();
        }

        public virtual void SetPanelDepth(int value)
        {
            panel.depth = value;
        }


        /// <summary>
        /// windowの中身を少し前に出します。
        /// ボタンが奥のウィンドウで機能しないのを防ぐ為に利用してください。
        /// デフォルトで-50
        /// </summary>
        public void SetPanelZ(float z)
        {
            rootObject.transform.localPosition = new Vector3(0f, 0f, z);
        }

        protected virtual void OnAwake()
        {
        }


        public void SetFrontHitArea(bool enable)
        {
            // With -z toward the camera, -10 puts this area in front of the window content, which
            // sits at local z 0 under the root.
            SetFrontHitArea(enable, -10f);
        }

        public void SetFrontHitArea(bool enable, float z)
        {
            frontHitArea.enabled = enable;
            frontHitArea.center = new Vector3(0f, 0f, z);
        }

        public void SetBackHitArea(bool enable)
        {
            // +10 puts this area behind the window content.
            SetBackHitArea(enable, 10f);
        }
        public void SetBackHitArea(bool enable, float z)
        {
            backHitArea.enabled = enable;
            backHitArea.center = new Vector3(0f, 0f, z);
        }

        private void OnFrontClick(GameObject go)
        {
            if (frontClick != null) frontClick();
        }

        private void OnBackClick(GameObject go)
        {
            if (backClick != null) backClick();
        }

        protected T SetupUpdateType<T>(T tween) where T : Tween
        {
            // Returns the same tween it was given, so it can wrap a DOTween builder chain in
            // place.
            return tween.SetUpdate(UpdateType.Normal, ignoreTimeScale);
        }



        #region static



        public void SetRenderQ(int renderQ)
        {
            // StartAt makes the panel draw from the given queue number upward instead of using
            // NGUI's automatic ordering.
            panel.renderQueue = UIPanel.RenderQueue.StartAt;
            panel.startingRenderQueue = renderQ;
        }

        protected static T CreateSimple<T>(GameObject parent, string prefabResourcePath) where T : CommonWindowBase
        {
            // The path must name a GameObject prefab under a Resources folder for this cast to
            // succeed.
            var rootObj = (GameObject)GameObject.Instantiate(Resources.Load(prefabResourcePath));
            var window = rootObj.GetComponent<T>();

            if (window == null)
            {
                window = rootObj.AddComponent<T>();
            }

            // Relies on Awake having already built rootObject; Unity runs Awake during Instantiate
            // or AddComponent when the object is active. The fresh instance has no parent, so this
            // is where the root gets its real parent and layer.
            window.AddChildWithLocalTransform(window.rootObject, parent);
            NGUITools.SetLayer(window.rootObject, parent.layer);

            return window;
        }
        #endregion
    }
}
