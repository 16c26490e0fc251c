/*
 * Drives one axis of this transform from one axis of a target's transform, in edit mode as well.
 * Init records the target's starting value and both starting rotations. Each Update reads the
 * chosen axis of the target, either as a rotation angle relative to the recorded start or as a
 * local position. It skips the value if its offset from init lies outside (_min, _max), multiplies
 * it by _coefficient, and writes it to the same axis here. A rotation result is applied on top of
 * this object's recorded starting rotation.
 */
using UnityEngine;

namespace Character
{
	[ExecuteInEditMode]
	public class CharacterExpressionBone : MonoBehaviour
	{
		public enum TransformType
		{
			ROTATION,
			POSITION,
		}

		public enum AxisType
		{
			X,
			Y,
			Z,
		}

		public enum CalcType
		{
			MULTI,
		}

		[SerializeField]
		private GameObject	_target = null;
		
		[SerializeField]
		private AxisType		_axisType;
		
		[SerializeField]
		private TransformType	_transformType;
		
		[SerializeField]
		private CalcType		_calcType;
		
		[SerializeField]
		private float			_coefficient;

		[SerializeField]
		private float			_min;
		
		[SerializeField]
		private float			_max;

		/// <summary>
		/// Serialized but hidden, so the values captured by Init are saved with the object.
		/// </summary>
		[SerializeField, HideInInspector]
		private Quaternion		_initTargetQuat;
		[SerializeField, HideInInspector]
		private Quaternion		_initQuat;
		
		[HideInInspector]
		public float			init;
		
		
		
		void Update()
		{
			UpdateAxis();
		}

		public void Init()
		{
			if (_target == null) {
				return;
			}
			
			init = _GetInitValue();
			_initTargetQuat = _target.transform.localRotation;
			_initQuat = transform.localRotation;
		}
		
		private float _GetInitValue()
		{
			switch(_transformType) {
			case TransformType.ROTATION:
				var euler = _target.transform.localRotation;
				// 2·atan2(axis, w) recovers the angle about one axis. A rotation of θ about X has
				// x = sin(θ/2) and w = cos(θ/2); for 90°, x = w ≈ 0.707, atan2 gives 45°, and
				// doubling gives 90.
				return Mathf.Atan2(_GetAxisValue(euler), euler.w) * Mathf.Rad2Deg * 2;
				
			case TransformType.POSITION:
				return _GetAxisValue(_target.transform.localPosition);
				
			default:
				return 0;
			}
		}
		
		private void UpdateAxis()
		{
			if (_target == null) {
				return;
			}
			
			float target = 0;
			switch(_transformType)
			{
			case TransformType.ROTATION:
				// Measured against the target rotation recorded by Init, so it reads 0 at the
				// starting pose.
				target = _GetQuaternionDelta(_initTargetQuat, _target.transform.localRotation);
				break;
				
			case TransformType.POSITION:
				target = _GetAxisValue(_target.transform.localPosition);
				break;
			};
			
			// An out-of-range value leaves this transform where it was last set; it is not
			// clamped.
			if (_CheckRange(target)) {
				if (_calcType == CalcType.MULTI) {
					target *= _coefficient;
				}
				_SetAxisValue(target);
			}
		}
		
		private bool _CheckRange(float target)
		{
			// Equal bounds, such as both left at 0, turn off the range check.
			if (_min == _max) {
				return true;
			}
			
			float delta = (target - init);
			// The bounds are exclusive offsets from init; with init 10, _min -5 and _max 5, only
			// targets strictly between 5 and 15 pass.
			if (delta > _min && delta < _max) {
				return true;
			}
			return false;
		}
		
		private float _GetAxisValue(Vector3 vec)
		{
			switch (_axisType) {
			case AxisType.X:
				return vec.x;
			case AxisType.Y:
				return vec.y;
			default:
				return vec.z;
			}
		}

		private void _SetAxisValue(float value)
		{
			switch (_transformType) {
			case TransformType.POSITION:
				// Overwrites only the selected axis and keeps the other two.
				transform.localPosition = _SetAxisValue(transform.localPosition, value);
				break;
			case TransformType.ROTATION:
				Vector3 vec = _SetAxisValue(Vector3.zero, value);
				// Sets only the chosen Euler axis, in degrees, and composes it after the starting
				// rotation recorded by Init.
				transform.localRotation = _initQuat * Quaternion.Euler(vec);
				break;
			default:
				Debug.LogError ("TransformTypeが不正です. " + _transformType);
				break;
			}
		}
		
		private Vector3 _SetAxisValue(Vector3 vec, float value)
		{
			switch (_axisType) {
			case AxisType.X:
				vec.x = value;
				break;
			case AxisType.Y:
				vec.y = value;
				break;
			default:
				vec.z = value;
				break;
			}
			return vec;
		}

		private float _GetAxisValue(Quaternion quat)
		{
			switch (_axisType) {
			case AxisType.X:
				return quat.x;
			case AxisType.Y:
				return quat.y;
			default:
				return quat.z;
			}
		}

		private Quaternion _SetAxisValue(Quaternion qua, float value)
		{
			switch (_axisType) {
			case AxisType.X:
				qua.x = value;
				break;
			case AxisType.Y:
				qua.y = value;
				break;
			default:
				qua.z = value;
				break;
			}
			return qua;
		}

		/// <summary>
		/// 2つのクォータニオンの差異を求める
		/// </summary>
		private float _GetQuaternionDelta(Quaternion fromQuat, Quaternion toQuat)
		{
			// Inverse(from) * to is the rotation taking from to to; its axis component then gives
			// an angle as in _GetInitValue.
			var dest = Quaternion.Inverse(fromQuat) * toQuat;
			return Mathf.Atan2(_GetAxisValue(dest), dest.w) * Mathf.Rad2Deg * 2;
		}
	}
}
