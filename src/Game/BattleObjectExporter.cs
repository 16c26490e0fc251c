/*
 * Keeps battle objects (asset loaders, character models and stages) under one persistent singleton
 * so they outlive scene loads, and destroys them together on request. Each ExportHolder pairs a
 * list of components with a container transform: Collect adds a component to the list and parents
 * it under the container, and Release removes it and detaches it. Destroy tears down only the
 * objects still under the container. OnAwake creates all three holders with this object's
 * transform as their shared container, and both RequestDestroy and OnDestroy funnel into
 * _RequestDestroy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// バトル内オブジェクトエクスポータ
    /// </summary>
    public class BattleObjectExporter : TalsaRa.MonoBehaviourExtendSingleton<BattleObjectExporter>
    {
        //=====================================================================
        /// <summary>
        /// エクスポートオブジェクトホルダー
        /// </summary>
        /// <typeparam name="T">エクスポートコンポネント</typeparam>
        public class ExportHolder<T> where T : Component
        {
            /// <summary>
            /// オブジェクトを保持するオブジェクト
            /// </summary>
            private Transform _containerTransform;
            /// <summary>
            /// エクスポートオブジェクトリスト
            /// </summary>
            private List<T> _poolingList;

            //-----------------------------------------------------------------
            /// <summary>
            /// ターゲット索引
            /// </summary>
            /// <param name="index">索引</param>
            /// <returns>ターゲットを返却します。範囲外の場合は null を返却します。</returns>
            public T Pick(int index)
            {
                // Bounds check before indexing: with three entries, index 3 or -1 returns null
                // instead of throwing.
                if (index < 0 || this._poolingList.Count <= index) { return null; }

                return this._poolingList[index];
            }

            //-----------------------------------------------------------------
            /// <summary>
            /// 初期化
            /// </summary>
            /// <param name="poolTransform">プールオブジェクトとする場合に指定。</param>
            public ExportHolder(Transform poolTransform)
            {
                // A null container is accepted here, but it makes Collect return early, so such a
                // holder never gains entries.
                this._containerTransform = poolTransform;
                this._poolingList = new List<T>();
            }

            /// <summary>
            /// プール対象オブジェクトリード
            /// </summary>
            public ReadOnlyCollection<T> PoolingObjects { get { return this._poolingList.AsReadOnly(); } }

            /// <summary>
            /// コンテナオブジェクト
            /// </summary>
            public Transform ContainerTransform { get { return this._containerTransform; } }

            /// <summary>
            /// 回収
            /// </summary>
            /// <param name="target">プールオブジェクト</param>
            public void Collect(T target)
            {
                // Returns silently after Destroy too, since Destroy nulls the container.
                if (this._poolingList == null || this._containerTransform == null || target == null) { return; }
                // The Contains check keeps the list free of duplicates when the same object is
                // collected twice.
                if (this._poolingList.Contains(target) == false)
                {
                    this._poolingList.Add(target);
                }
                // この時点で親データの設定が無くても親として設定を行う。
                if (this._IsChild(target, this._containerTransform) == false)
                {
                    target.transform.SetParent(this._containerTransform);
                }
            }

            /// <summary>
            /// コンテナ管理からリリース
            /// </summary>
            /// <param name="target">オブジェクト</param>
            public void Release(T target)
            {
                if (this._poolingList == null || target == null) { return; }

                // Removing a target that is not in the list changes nothing.
                this._poolingList.Remove(target);
                // Only objects still inside the container are detached to the scene root; an
                // object parented elsewhere since collection keeps that parent.
                if (this._IsChild(target, this._containerTransform))
                {
                    target.transform.SetParent(null);
                }
            }

            /// <summary>
            /// 破棄
            /// </summary>
            public void Destroy()
            {
                // Objects moved out of the container are dropped from the list without being
                // destroyed.
                this._poolingList.ForEach(this._DestroyChild);
                this._poolingList.Clear();
                // With the container gone, later Collect calls are no-ops, so a destroyed holder
                // cannot be refilled.
                this._containerTransform = null;
            }

            //-----------------------------------------------------------------
            /// <summary>
            /// 親子検索
            /// </summary>
            /// <param name="childComponent">子コンポネット</param>
            /// <param name="parentTransform">親トランスフォーム</param>
            /// <returns></returns>
            private bool _IsChild(Component childComponent, Transform parentTransform)
            {
                if (childComponent == null || parentTransform == null) { return false; }

                // The walk starts at the parent, so the container is never reported as its own
                // child. For a target under A, which is under the container, the walk returns true
                // on its second step.
                Transform trans = childComponent.transform.parent;
                while (trans != null)
                {
                    if (trans == parentTransform)
                    {
                        return true;
                    }
                    trans = trans.parent;
                }

                return false;
            }

            /// <summary>
            /// 子オブジェクトを削除
            /// </summary>
            /// <param name="child"></param>
            private void _DestroyChild(T child)
            {
                if (this._IsChild(child, this._containerTransform))
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }
        }

        //=====================================================================
        /// <summary>
        /// モデルエクスポートホルダー
        /// </summary>
        public class ModelExportHolder : ExportHolder<CharacterModelController>
        {
            /// <summary>
            /// Fixes the component type to CharacterModelController so callers can name the model
            /// holder by its own type.
            /// </summary>
            public ModelExportHolder(Transform poolTransform) : base(poolTransform) { }
        }

        //=====================================================================
        /// <summary>
        /// ローダーエクスポートホルダー
        /// </summary>
        public ExportHolder<TalsaRa.AssetLoader> LoaderExporter { get; private set; }

        /// <summary>
        /// モデルエクスポートホルダー
        /// </summary>
        public ModelExportHolder ModelExporter { get; private set; }

        /// <summary>
        /// ステージエクスポートホルダー
        /// </summary>
        public ExportHolder<StageController> StageExporter { get; private set; }

        /// <summary>
        /// バトルオブジェクトエクスポータを破棄する
        /// </summary>
        public static void RequestDestroy()
        {
            // 明示的に破棄
            if (TalsaRa.MonoBehaviourExtendSingleton<BattleObjectExporter>.HasInstance == true)
            {
                // Guarded by HasInstance so a destroy request with no live exporter does nothing.
                TalsaRa.MonoBehaviourExtendSingleton<BattleObjectExporter>.Instance._RequestDestroy();
            }
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// 破棄
        /// </summary>
        private void _RequestDestroy()
        {
            // Each holder is destroyed and then nulled. A second call, from OnDestroy after
            // RequestDestroy, finds nothing left to tear down.
            if (this.LoaderExporter != null)
            {
                this.LoaderExporter.Destroy();
                this.LoaderExporter = null;
            }
            if (this.ModelExporter != null)
            {
                this.ModelExporter.Destroy();
                this.ModelExporter = null;
            }
            if (this.StageExporter != null)
            {
                this.StageExporter.Destroy();
                this.StageExporter = null;
            }

            // The holders clear themselves first, so their lists and containers are empty before
            // this object goes.
            UnityEngine.Object.Destroy(this.gameObject);
        }
        //---------------------------------------------------------------------
        protected override void OnAwake()
        {
            base.OnAwake();
            // Objects parented under this transform by Collect persist across scene loads together
            // with the exporter.
            DontDestroyOnLoad(this.gameObject);
            
            this.LoaderExporter = new ExportHolder<TalsaRa.AssetLoader>(this.transform);
            this.ModelExporter = new ModelExportHolder(this.transform);
            this.StageExporter = new ExportHolder<StageController>(this.transform);
        }
        protected override void OnDestroy()
        {
            // Runs the same cleanup when the object is destroyed by any other path.
            this._RequestDestroy();
            base.OnDestroy();
        }
    }
}
