/*
 * Scene-wide singleton that owns every bone group, keyed by group ID, plus a separate list of
 * whole static bones shared by all groups. Bones register with a group ID, and a reverse table
 * from instance ID to group ID rejects duplicates and lets UnRegisterBone find the owning group,
 * which is dropped once empty. Each LateUpdate first refreshes every whole static bone, then
 * updates the groups, passing each one that list. The public fields hold global tuning values, and
 * finalForce adds a Perlin-noise wind term to the global force.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CSwing
{
	/// <summary>
	/// C-Swing manager.
	/// シーンに一つだけ格納されているEntityクラス。
	/// </summary>
	public class CSwingManager : MonoBehaviour
	{
		/// <summary>
		/// Interia ratio(1.0 to 0.0).
		/// </summary>
		[Range(0.0f, 1.0f)]
		public float dynamicRatio = 1.0f;

		[Range(0.0f, 1.0f)]
		public float lerpRatio = 0.1f;

		public bool useChain = true;

		public Vector3 globalForce = Vector3.zero;

		public Vector3 windDirection = Vector3.zero;

		public float windPower = 0.01f;

		public float windFluctuation = 1.0f;

		public bool useLimit = true;

		public Vector3 limitForward = Vector3.up;

		public Vector3 limitRight = Vector3.forward;

		public const float EPSILON = 0.00001f;

		/// <summary>
		/// debug draw
		/// </summary>
		public bool isDebug;

		/// <summary>
		/// DrawFastHitTest
		/// </summary>
		public bool drawFastHitSphere;

		public bool isWind;

		/// <summary>
		/// Example: windDirection (1,0,0), windPower 0.01 and a noise value of 0.5 add (0.005,0,0)
		/// to globalForce. windFluctuation scales how fast the sample point moves along the noise,
		/// so larger values make the wind vary faster.
		/// </summary>
		public Vector3 finalForce {
			get {
				Vector3 force = globalForce;
				if (isWind) {
					// perlinValue is range 0.0 to 1.0.
					float perlinValue = Mathf.PerlinNoise(Time.time * windFluctuation, 0.0f);
					force += windDirection * windPower * perlinValue;
				}

				return force;
			}
		}

		/// <summary>
		/// A SortedList, so LateUpdate, UpdateAllCollider and ResetForce visit groups in ascending
		/// group ID order.
		/// </summary>
		private SortedList<int, CSwingGroup> _groupList;
		// instance instanceID - groupID
		private Dictionary<int, int> _reverseGroupList;
		/// <summary>
		/// The table and the list hold the same work objects. The table serves duplicate checks and
		/// removal by instance ID, the list serves per-frame iteration, so both must always be
		/// edited together.
		/// </summary>
		private Dictionary<int, CSwingWorkStaticBone> _wholeStaticTable;
		private List<CSwingWorkStaticBone> _wholeStaticList;

		public bool isUpdateWhenInvisible;

		private bool _awake;

		private static CSwingManager _instance;

		/// <summary>
		/// The _awake flag is needed because Instance may call Awake explicitly. A second manager
		/// destroys its whole GameObject, not just the component. DontDestroyOnLoad keeps the
		/// surviving manager across scene loads.
		/// </summary>
		void Awake() {
			if (_awake) {
				return;
			}
			if (_instance != null && _instance != this) {
				DestroyImmediate(gameObject);
				return;
			}
			_instance = this;
			_awake = true;

			_groupList = new SortedList<int, CSwingGroup>();
			_reverseGroupList = new Dictionary<int, int>();
			_wholeStaticTable = new Dictionary<int, CSwingWorkStaticBone>();
			_wholeStaticList = new List<CSwingWorkStaticBone>();
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy() {
			if (_instance == this) {
				_instance = null;
			}
		}

		void OnEnable() {
		}

		void OnDisable() {
		}

		void LateUpdate() {

			// The collections stay null until Awake has run, so a manager that never woke does
			// nothing.
			if (_groupList == null) {
				return;
			}

			// Whole static bones are refreshed before any group so that every group's
			// UpdateTransform receives this frame's state of them.
			for (int i = 0; i < _wholeStaticList.Count; i++) {
				_wholeStaticList[i].UpdateStatic();
			}

			foreach (var item in _groupList) {
				item.Value.UpdateBone(isUpdateWhenInvisible, _wholeStaticList);
			}
		}

		public void RegisterDynamicBone(CSwingDynamicBone dynamicBone, int groupID) {
			// The duplicate check comes before GetGroup, so a rejected registration never creates
			// an empty group.
			if (!AddReverseGroupList(dynamicBone.GetInstanceID(), groupID)) {
				Debug.LogError("RegisterDynamic: Already Registered.");
				return;
			}
			CSwingGroup group = GetGroup(groupID);
			group.RegisterDynamic(dynamicBone);
		}

		public void RegisterStaticBone(CSwingStaticBone staticBone, int groupID) {
			if (!AddReverseGroupList(staticBone.GetInstanceID(), groupID)) {
				Debug.LogError("RegisterStatic: Already Registered.");
				return;
			}
			CSwingGroup group = GetGroup(groupID);
			group.RegisterStatic(staticBone);
		}

		public void RegisterBreastBone(CSwingBreastBone breastBone, int groupID) {
			if (!AddReverseGroupList(breastBone.GetInstanceID(), groupID)) {
				Debug.LogError("RegisterBreast: Already Registered.");
				return;
			}
			CSwingGroup group = GetGroup(groupID);
			group.RegisterBreast(breastBone);
		}

		/// <summary>
		/// Whole static bones bypass the reverse table and all groups. They are keyed only in
		/// _wholeStaticTable and initialized once, here, on registration.
		/// </summary>
		public void RegisterWholeStaticBone(CSwingStaticBone staticBone) {
			int instanceId = staticBone.GetInstanceID();
			if (_wholeStaticTable.ContainsKey(instanceId)) {
				Debug.LogError("RegisterWholeStatic: Already Registered.");
				return;
			}
			CSwingWorkStaticBone workStatic = new CSwingWorkStaticBone(staticBone);
			workStatic.InitializeStaticBone();
			_wholeStaticList.Add(workStatic);
			_wholeStaticTable.Add(instanceId, workStatic);
		}

		public void RegisterRenderers(List<Renderer> renderers, int groupID) {
			// GetGroup creates the group when missing, so renderers can be registered before any
			// bone of that group.
			CSwingGroup group = GetGroup(groupID);
			group.RegisterRenderes(renderers);
		}

		public void ClearRenderers(int groupID) {
			CSwingGroup group = GetGroup(groupID);
			group.ClearRenderers();
		}

		private bool AddReverseGroupList(int instanceID, int groupID) {
			if (_reverseGroupList.ContainsKey(instanceID)) {
				return false;
			}
			_reverseGroupList.Add(instanceID, groupID);
			return true;
		}

		private CSwingGroup GetGroup(int groupID) {
			if (_groupList == null) {
				// _groupListが無ければどう足掻いても取得不可能。
				return null;
			}
			// _groupListの中に含まれていないGroupは生成する。
			CSwingGroup group;
			if (!_groupList.TryGetValue(groupID, out group)) {
				group = new CSwingGroup();
				_groupList.Add(groupID, group);
			}
			return group;
		}

		public void UpdateCollider(int groupID) {
			if (_groupList == null) {
				return;
			}
			CSwingGroup group;
			if (_groupList.TryGetValue(groupID, out group)) {
				group.UpdateCollider();
			}
		}

		public void UpdateAllCollider() {
			if (_groupList == null) {
				return;
			}
			foreach (var item in _groupList) {
				item.Value.UpdateCollider();
			}
			for (int i = 0; i < _wholeStaticList.Count; i++) {
				_wholeStaticList[i].UpdateCollider();
			}
		}

		public void ResetForce(int groupID) {
			if (_groupList == null) {
				return;
			}
			CSwingGroup group;
			if (_groupList.TryGetValue(groupID, out group)) {
				group.ResetForce();
			}
		}

		public void ResetForce() {
			if (_groupList == null) {
				return;
			}
			foreach (var item in _groupList) {
				item.Value.ResetForce();
			}
		}

		public void UnRegisterBone(CSwingBone bone) {
			if (_reverseGroupList == null || _wholeStaticTable == null) {
				return;
			}
			int instanceId = bone.GetInstanceID();
			// _reverceGroupListにあるのならグループを登録解除して削除。なければ無視。
			int groupID;
			// A bone found in the reverse table is removed from its group; otherwise it is looked
			// up among the whole static bones; a bone in neither is ignored. Removing the reverse
			// entry allows the same bone to register again later.
			if (_reverseGroupList.TryGetValue(instanceId, out groupID)) {
				CSwingGroup group = GetGroup(groupID);
				group.UnRegister(bone);
				if (group.IsEmpty()) {
					// Renderers registered for the group are discarded with it, and a later
					// registration with the same ID starts a fresh group.
					_groupList.Remove(groupID);
				}
				_reverseGroupList.Remove(instanceId);
			} else {
				CSwingWorkStaticBone workStatic;
				if (_wholeStaticTable.TryGetValue(instanceId, out workStatic)) {
					_wholeStaticList.Remove(workStatic);
					_wholeStaticTable.Remove(instanceId);
				}
			}
		}

		/// <summary>
		/// Gets the group list.
		/// </summary>
		/// <returns>The group list.</returns>
		public SortedList<int, CSwingGroup> GetGroupList() {
			return _groupList;
		}

		public void SetActiveIfExist(int groupID, bool active) {
			CSwingGroup group;
			if (_groupList.TryGetValue(groupID, out group)) {
				group.SetActive(active);
			}
		}

		public static CSwingManager Instance {
			get {
				// For a component just created by AddComponent, Awake has already run, and the
				// _awake flag makes the explicit call return at once.
				if (_instance == null) {
					_instance = FindObjectOfType<CSwingManager>();
					if (_instance == null) {
						var go = new GameObject("CSwingManager");
						_instance = go.AddComponent<CSwingManager>();
					}

					// enable : false の場合はAwakeが通らないため自発的に呼び出す。
					_instance.Awake();
				}

				return _instance;
			}
		}

		public static bool HasInstance
		{
			// Unlike Instance, this never searches the scene or creates a manager.
			get { return _instance != null; }
		}
	}
}
