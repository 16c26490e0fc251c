/*
 * Loads and shows a battle's stage scenes, one basic and one special, each wrapped in a
 * StageEntity that creates its StageController under this object and keeps two sets of local
 * transforms for it. The create methods go through _UpdateStage, which keeps a slot whose asset
 * name is unchanged and otherwise disposes it and loads a fresh controller. Loaded stages start
 * inactive. The switch methods then make one slot the active stage, either at once or through the
 * switch-logic copy made in Awake, whose coroutine runs between showing the new stage and hiding
 * the old one.
 */
using System.Collections;
using UnityEngine;

using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game
{
	public class BattleStage : MonoBehaviourExtend
	{
		#region static method
		/// <summary>
		/// Adds this component to a new GameObject named after the class. When a parent is given,
		/// the object moves under it keeping its local transform values; otherwise it stays at the
		/// scene root.
		/// </summary>
		public static BattleStage CreateBattleStage(GameObject parent = null)
		{
			var battleStage = new GameObject(typeof(BattleStage).Name).AddComponent<BattleStage>();
			if (parent != null)
			{
				battleStage.MoveParentWithLocalTransform(parent);
			}

			return battleStage;
		}
		#endregion

        /// <summary>
        /// Wraps one loaded stage: its container, its controller and two transform sets. The base
        /// set is used for display and switching; the character-motion set is applied only through
        /// RestoreCharacterMotionTransform.
        /// </summary>
        public class StageEntity : System.IDisposable
        {
            public GameObject Container { get; private set; }
            public StageController StageController { get; private set; }

            private Vector3 _basePosition = Vector3.zero;
            /// <summary>
            /// Setting a base value reapplies the base transform to a loaded controller at once,
            /// while the character-motion setters only store their value.
            /// </summary>
            public Vector3 BasePosition {
                get { return _basePosition; }
                set {
                    _basePosition = value;
                    RestoreBaseTransform();
                }
            }

            private Vector3 _baseEulerAngles = Vector3.zero;
            public Vector3 BaseEulerAngles
            {
                get { return _baseEulerAngles; }
                set
                {
                    _baseEulerAngles = value;
                    RestoreBaseTransform();
                }
            }

            private Vector3 _characterMotionPosition = Vector3.zero;
            public Vector3 CharacterMotionPosition
            {
                get { return _characterMotionPosition; }
                set
                {
                    _characterMotionPosition = value;
                }
            }

            private Vector3 _characterMotionEulerAngles = Vector3.zero;
            public Vector3 CharacterMotionEulerAngles
            {
                get { return _characterMotionEulerAngles; }
                set
                {
                    _characterMotionEulerAngles = value;
                }
            }

            /// <summary>
            /// No controller exists yet, so the RestoreBaseTransform calls made by the base setters
            /// do nothing here; UpdateStage applies the values once it creates the controller.
            /// </summary>
            public StageEntity(GameObject container, Vector3 basePosition, Vector3 baseEulerAngles, Vector3 motionPosition, Vector3 motionEulerAngles)
            {
                Container = container;
                BaseEulerAngles = baseEulerAngles;
                BasePosition = basePosition;
                CharacterMotionEulerAngles = motionEulerAngles;
                CharacterMotionPosition = motionPosition;
            }

            /// <summary>
            /// A request for the asset already loaded returns at once and never calls onLoad. Any
            /// other name destroys the current controller, creates a new one under Container,
            /// applies the base transform and starts loading.
            /// </summary>
            public void UpdateStage(string stageName, System.Action<bool> onLoad)
            {
                if (StageController != null)
                {
                    if (StageController.assetName == stageName)
                    {
                        return;
                    }
                    else
                    {
                        Object.Destroy(StageController.gameObject);
                        StageController = null;
                    }
                }
                StageController = StageController.Create(Container);
                RestoreBaseTransform();
                // The callback uses this captured local, not the property, so it hides the
                // controller it started even if the property changes later. Every loaded stage
                // therefore stays inactive until SetActive(true).
                var controller = StageController;
                StageController.LoadStage(stageName, (bool isSuccess)=>
                            {
                                if (controller != null)
                                {
                                    controller.gameObject.SetActive(false);
                                }
                                onLoad.InvokeSafe(isSuccess);
                            });
            }

            /// <summary>
            /// Does nothing before a controller exists; both showing and hiding also turn the
            /// stage's options off.
            /// </summary>
            public void SetActive(bool isActive)
            {
                if (StageController == null)
                {
                    return;
                }
                StageController.gameObject.SetActive(isActive);
                StageController.SetOptionEnable(false);
            }

            public void UpdateLightMap()
            {
                if (StageController != null)
                {
                    StageController.UpdateLightMap();
                }
            }

            /// <summary>
            /// The controller is destroyed only while its direct parent is still Container, so one
            /// that has been moved elsewhere survives. Both references are cleared either way.
            /// </summary>
            public void Dispose()
            {
                if (
                    StageController != null &&
                    Container != null &&
                    Container.transform.Equals(StageController.transform.parent)
                )
                {
                    UnityEngine.Object.Destroy(StageController.gameObject);
                }
                StageController = null;
                Container = null;
            }

            /// <summary>
            /// Scale is always reset to one, so any scale set on the controller elsewhere is
            /// discarded.
            /// </summary>
            public void RestoreBaseTransform()
            {
                if (StageController != null)
                {
                    StageController.localPosition = BasePosition;
                    StageController.localEulerAngles = BaseEulerAngles;
                    StageController.localScale = Vector3.one;
                }
            }

            public void RestoreCharacterMotionTransform()
            {
                if (StageController != null)
                {
                    StageController.localPosition = CharacterMotionPosition;
                    StageController.localEulerAngles = CharacterMotionEulerAngles;
                    StageController.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Each slot is owned here and disposed when it is replaced or on destroy; _activeStage
        /// only aliases one of the slots, or is null before the first switch.
        /// </summary>
        private StageEntity _basicStage = null;
        private StageEntity _specialStage = null;
        private StageEntity _activeStage = null;

        [SerializeField]
        private StageSwicthLogicBase _switchLogicPrefab = null;
        private StageSwicthLogicBase _switchLogicCache = null;
        
        public BattleStage()
        {
        }

        public bool IsLoading { get { return _IsLoading(_basicStage) || _IsLoading(_specialStage); } }

		/// <summary>
		/// Makes this stage's own copy of the switch logic and parents it here; the copy
		/// deactivates itself in its Awake until Switch is called.
		/// </summary>
		protected virtual void Awake()
        {
            _switchLogicCache = Object.Instantiate(_switchLogicPrefab);
            _switchLogicCache.MoveParentWithLocalTransform(gameObject);
        }

        protected virtual void OnDestroy()
        {
            if (_basicStage != null)
            {
                _basicStage.Dispose();
                _basicStage = null;
            }
            if (_specialStage != null)
            {
                _specialStage.Dispose();
                _specialStage = null;
            }
            _activeStage = null;
        }

        public StageController GetBasicStage()
        {
            return (_basicStage == null) ? null : _basicStage.StageController;
        }

        /// <summary>
        /// Uses the base transform as the character-motion transform too, so
        /// UpdateBasicStageTransform(true) reapplies the same values.
        /// </summary>
        public void CreateBasicStage(string assetName, Vector3 position, Vector3 eulerAngles, System.Action<bool> onLoad = null)
        {
            _UpdateStage(ref _basicStage, assetName, position, eulerAngles, position, eulerAngles, onLoad);
        }

        public void CreateBasicStage(string assetName, Vector3 position, Vector3 eulerAngles, Vector3 motionPosition, Vector3 motionEulerAngles, System.Action<bool> onLoad = null)
        {
            _UpdateStage(ref _basicStage, assetName, position, eulerAngles, motionPosition, motionEulerAngles, onLoad);
        }

        /// <summary>
        /// The special stage always sits at the container's local origin with no rotation, in both
        /// transform sets.
        /// </summary>
        public void CreateSpecialStage(string assetName, System.Action<bool> onLoad = null)
        {
            _UpdateStage(ref _specialStage, assetName, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, onLoad);
        }

        public void SwitchOverToBasicStage(bool immediate)
        {
            _SwitchOver(_basicStage, immediate);
        }

        public void SwitchOverToSpecialStage(bool immediate)
        {
            _SwitchOver(_specialStage, immediate);
        }

        private void _SwitchOver(StageEntity nextStage, bool immediate)
        {
            if (immediate)
            {
                _SwitchOverImmediate(nextStage);
            }
            else
            {
                StartCoroutine(_SwitchOverAnimated(nextStage));
            }
        }

        private bool _IsLoading(StageEntity stage)
        {
            bool isLoading = true;
            return (stage != null)
                && (stage.StageController != null)
                && (stage.StageController.isLoading == isLoading);
        }

        /// <summary>
        /// A null or already active target is ignored. The old stage is hidden before the new one
        /// is shown, so the two are never visible together on this path.
        /// </summary>
        private void _SwitchOverImmediate(StageEntity nextStage)
        {
            if (nextStage == null)
            {
                return;
            }

            if (_activeStage == nextStage)
            {
                return;
            }

            if (_activeStage != null)
            {
                _activeStage.SetActive(false);
            }
            _activeStage = nextStage;

            nextStage.RestoreBaseTransform();
            nextStage.SetActive(true);
            nextStage.UpdateLightMap();
        }

        /// <summary>
        /// Shows the next stage in its base transform before the transition so the switch logic can
        /// animate it, and hides the old stage only after the transition ends. _activeStage keeps
        /// pointing at the old stage for the whole animation.
        /// </summary>
        private IEnumerator _SwitchOverAnimated(StageEntity nextStage)
        {
            if (nextStage == null)
            {
                yield break;
            }

            if (_activeStage == nextStage)
            {
                yield break;
            }

            nextStage.RestoreBaseTransform();
            nextStage.SetActive(true);
            nextStage.UpdateLightMap();
            // Waits on the coroutine returned by Switch; if the switch-logic object was destroyed,
            // Switch returns null and this only waits one frame.
            yield return _switchLogicCache.Switch(_activeStage, nextStage);

            if (_activeStage != null)
            {
                _activeStage.SetActive(false);
            }
            _activeStage = nextStage;
        }

        /// <summary>
        /// The slot is passed by ref so the caller's field is replaced in place. An unchanged asset
        /// name keeps the existing entity, ignoring the new transforms and onLoad. Otherwise the
        /// old entity is disposed, destroying its controller, and a new one is built under this
        /// object.
        /// </summary>
        private void _UpdateStage(ref StageEntity stageSlot, string stageName, Vector3 position, Vector3 eulerAngles, Vector3 motionPosition, Vector3 motionEulerAngles, System.Action<bool> onLoad)
        {
            if (stageSlot != null)
            {
                if (stageSlot.StageController != null && stageSlot.StageController.assetName == stageName)
                {
                    return;
                }
                else
                {
                    stageSlot.Dispose();
                    stageSlot = null;
                }
            }

            stageSlot = new StageEntity(gameObject, position, eulerAngles, motionPosition, motionEulerAngles);
            stageSlot.UpdateStage(stageName, onLoad);
        }

        /// <summary>
        /// Picks which stored transform set to reapply to the basic stage; without a basic stage it
        /// does nothing.
        /// </summary>
        public void UpdateBasicStageTransform(bool isCharacterMotionTransform = false)
        {
            if (_basicStage != null)
            {
                if (isCharacterMotionTransform)
                {
                    _basicStage.RestoreCharacterMotionTransform();
                }
                else
                {
                    _basicStage.RestoreBaseTransform();
                }
            }
        }
    }
}
