/*
 * Builds disabled trigger colliders on humanoid bone transforms and maps a hit collider back to a
 * body part. UpdateCollider destroys the colliders from the previous build, clears both maps, then
 * adds one collider for each supported bone in the given map. Each collider is sized for its bone
 * and registered in _colliderMap (collider to bone) and _invColliderMap (bone to collider).
 * SetEnableColliders switches them all at once, and GetBodyType turns a collider into a BodyType
 * through HumanBoneToBody. BODY_TYPE_WORD gives each BodyType a word, with NONE mapping to the
 * empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterColliderController : MonoBehaviour
{
	public static readonly Dictionary<CharacterModelDefine.BodyType, string> BODY_TYPE_WORD = new Dictionary<CharacterModelDefine.BodyType, string> () {
		{ CharacterModelDefine.BodyType.NONE,	string.Empty },
		{ CharacterModelDefine.BodyType.HEAD,	"頭" },
		{ CharacterModelDefine.BodyType.BODY,	"体" },
		{ CharacterModelDefine.BodyType.ARM,	"腕" },
		{ CharacterModelDefine.BodyType.CHEST,	"胸" },
		{ CharacterModelDefine.BodyType.HAND,	"手" },
		{ CharacterModelDefine.BodyType.LEG,	"脚" },
	};

	private static readonly Dictionary<HumanBodyBones, CharacterModelDefine.BodyType> HumanBoneToBody
		= new Dictionary<HumanBodyBones, CharacterModelDefine.BodyType>()
	{
		{ HumanBodyBones.LeftUpperLeg,	CharacterModelDefine.BodyType.LEG },
		{ HumanBodyBones.RightUpperLeg,	CharacterModelDefine.BodyType.LEG },
		{ HumanBodyBones.LeftLowerLeg,	CharacterModelDefine.BodyType.LEG },
		{ HumanBodyBones.RightLowerLeg,	CharacterModelDefine.BodyType.LEG },
		{ HumanBodyBones.Spine,			CharacterModelDefine.BodyType.BODY },
		{ HumanBodyBones.Chest,			CharacterModelDefine.BodyType.CHEST },
		{ HumanBodyBones.Hips,			CharacterModelDefine.BodyType.BODY },
		{ HumanBodyBones.Neck,			CharacterModelDefine.BodyType.HEAD },
		{ HumanBodyBones.Head,			CharacterModelDefine.BodyType.HEAD },
		{ HumanBodyBones.LeftUpperArm,	CharacterModelDefine.BodyType.ARM },
		{ HumanBodyBones.RightUpperArm,	CharacterModelDefine.BodyType.ARM },
		{ HumanBodyBones.LeftLowerArm,	CharacterModelDefine.BodyType.ARM },
		{ HumanBodyBones.RightLowerArm,	CharacterModelDefine.BodyType.ARM },
		{ HumanBodyBones.LeftHand,		CharacterModelDefine.BodyType.HAND },
		{ HumanBodyBones.RightHand,		CharacterModelDefine.BodyType.HAND },
	};

	/// <summary>
	/// Kept in step: every collider is added to both maps together.
	/// </summary>
	private Dictionary<Collider, HumanBodyBones> _colliderMap;
	private Dictionary<HumanBodyBones, Collider> _invColliderMap;



	public void UpdateCollider(Dictionary<int, Transform> humanBodyBoneMap)
	{
		if (_colliderMap == null) {
			_colliderMap = new Dictionary<Collider, HumanBodyBones> ();
		} else {
			_colliderMap.Clear ();
		}
		if (_invColliderMap == null) {
			_invColliderMap = new Dictionary<HumanBodyBones, Collider> ();
		} else {
			// Old colliders are destroyed through the inverse map before it is cleared, so a
			// rebuild does not stack new colliders on the same bones; DestroyImmediate removes
			// them at once.
			foreach (var pair in _invColliderMap) {
				if (pair.Value != null) {
					DestroyImmediate (pair.Value);
				}
			}
			_invColliderMap.Clear ();
		}
		foreach (var pair in humanBodyBoneMap) {
			// Keys are HumanBodyBones values stored as int and cast back.
			_ApplyCollider ((HumanBodyBones)pair.Key, pair.Value);
		}
	}

	private void _ApplyCollider(HumanBodyBones type, Transform t)
	{
		Collider col = null;
		// A bone that is already registered keeps its existing collider, and no second one is
		// added.
		if (_invColliderMap.TryGetValue (type, out col)) {
			//Active非同期ロードが予期せず呼ばれてしまった場合に対応
			return;
		}

		if (col != null) {
			DestroyImmediate (col);
			col = null;
		}

		switch (type) {
			case HumanBodyBones.Head: {
					// Centers and sizes are in the bone's local space.
					var sphere = t.gameObject.AddComponent<SphereCollider> ();
					sphere.center = new Vector3 (0f, 0.1f, 0f);
					sphere.radius = 0.15f;
					col = sphere;
					break;
				}
			case HumanBodyBones.Chest: {
					var capsule = t.gameObject.AddComponent<CapsuleCollider> ();
					capsule.center = new Vector3 (0f, 0.1f, 0.05f);
					capsule.radius = 0.07f;
					capsule.height = 0.23f;
					// direction 0 lays the capsule's long axis along the bone's local X.
					capsule.direction = 0;
					col = capsule;
					break;
				}
			case HumanBodyBones.Hips: {
					var sphere = t.gameObject.AddComponent<SphereCollider> ();
					sphere.center = new Vector3 (0f, -0.08f, 0.05f);
					sphere.radius = 0.13f;
					col = sphere;
					break;
				}
			case HumanBodyBones.Spine: {
					var box = t.gameObject.AddComponent<BoxCollider> ();
					box.center = new Vector3 (0f, 0.08f, -0.02f);
					box.size = new Vector3 (0.28f, 0.45f, 0.12f);
					col = box;
					break;
				}
			case HumanBodyBones.LeftUpperArm:
			case HumanBodyBones.RightUpperArm: {
					var capsule = t.gameObject.AddComponent<CapsuleCollider> ();
					// Left and right mirror the X offset: 0.1 for the right upper arm, -0.1 for
					// the left.
					capsule.center = new Vector3 (type == HumanBodyBones.RightUpperArm ? 0.1f : -0.1f, 0f, 0f);
					capsule.radius = 0.04f;
					capsule.height = 0.25f;
					capsule.direction = 0;
					col = capsule;
					break;
				}
			case HumanBodyBones.LeftLowerArm:
			case HumanBodyBones.RightLowerArm: {
					var capsule = t.gameObject.AddComponent<CapsuleCollider> ();
					capsule.center = new Vector3 (type == HumanBodyBones.RightLowerArm ? 0.15f : -0.15f, 0f, 0f);
					capsule.radius = 0.03f;
					capsule.height = 0.3f;
					capsule.direction = 0;
					col = capsule;
					break;
				}
			case HumanBodyBones.LeftHand:
			case HumanBodyBones.RightHand: {
					var sphere = t.gameObject.AddComponent<SphereCollider> ();
					sphere.center = new Vector3 (type == HumanBodyBones.RightHand ? 0.05f : -0.05f, 0f, 0f);
					sphere.radius = 0.05f;
					col = sphere;
					break;
				}
			case HumanBodyBones.LeftUpperLeg:
			case HumanBodyBones.RightUpperLeg:
			case HumanBodyBones.LeftLowerLeg:
			case HumanBodyBones.RightLowerLeg: {
					var capsule = t.gameObject.AddComponent<CapsuleCollider> ();
					// Right upper and lower legs use +0.2 and left ones -0.2.
					capsule.center = new Vector3 (type == HumanBodyBones.RightUpperLeg || type == HumanBodyBones.RightLowerLeg ? 0.2f : -0.2f, 0f, 0f);
					capsule.radius = 0.07f;
					capsule.height = 0.4f;
					capsule.direction = 0;
					col = capsule;
					break;
				}

			// Other bones, Neck included, get no collider and are not registered.
			default:
				break;
		}

		if (col != null) {
			// New colliders start as disabled triggers until SetEnableColliders turns them on.
			col.isTrigger = true;
			col.enabled = false;
			_colliderMap.Add (col, type);
			_invColliderMap.Add (type, col);
		}
	}

	public void SetEnableColliders(bool active)
	{
		// Before the first UpdateCollider the map is null and this does nothing.
		if (_invColliderMap != null) {
			foreach (var pair in _invColliderMap) {
				if (pair.Value != null) {
					pair.Value.enabled = active;
				}
			}
		}
	}

	public Transform GetBodyTransform(HumanBodyBones bone)
	{
		Collider col = null;
		_invColliderMap.TryGetValue (bone, out col);
		// Returns the transform of the bone that carries the collider, or null when the bone has
		// none.
		if (col != null) {
			return col.transform;
		}
		return null;
	}

	public CharacterModelDefine.BodyType GetBodyType(Collider col)
	{
		HumanBodyBones bone = HumanBodyBones.Head;
		// A collider this component did not build returns NONE; when _colliderMap is null the
		// lookup is skipped and bone stays Head.
		if (_colliderMap != null && !_colliderMap.TryGetValue (col, out bone)) {
			return CharacterModelDefine.BodyType.NONE;
		}
		return GetBodyType (bone);
	}

	private CharacterModelDefine.BodyType GetBodyType(HumanBodyBones bone)
	{
		CharacterModelDefine.BodyType type = CharacterModelDefine.BodyType.BODY;
		HumanBoneToBody.TryGetValue (bone, out type);
		return type;
	}
}
