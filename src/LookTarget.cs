/*
 * Points a character's gaze, and optionally an IK hand or foot, at a target through Animator IK,
 * and also turns the whole object toward it when isIK is off. The target can be a Transform, a
 * world position or a default focus child. Setting a new target records the old position, and
 * OnAnimatorIK blends from it over several passes. The setters return the component, so calls can
 * be chained.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookTarget : MonoBehaviour {
    [SerializeField]
    protected Transform _targetTransform;
    [SerializeField]
    protected Vector3 _targetPosition;


    [SerializeField]
    protected float _weight = 1;	public bool isIK = true;
    [SerializeField]
    protected float _bodyWeight;
    [SerializeField]
    protected float _headWeight = 0.4f;
    [SerializeField]
    protected float _eyeWeight = 0.3f;

    [SerializeField]
    protected float _ikPosWeight = 1;
    [SerializeField]
    protected float _ikRotWeight = 1;
    [SerializeField]
    protected AvatarIKGoal _IKPosGoal;
    [SerializeField]
    protected AvatarIKGoal _IKRotGoal;

    public enum IKGoal : int{
		NONE,
		LEFT_FOOT,
		RIGHT_FOOT,
		LEFT_HAND,
		RIGHT_HAND
	}

	private Animator _animator;
	private bool _useIKPosGoal = false;
	private bool _useIKRotGoal = false;
	public float lookAngleThreshold = 80;
	private Vector3 _beforeTargetPosition;
	/// <summary>
	/// Blend factor from the previous target to the current one. It starts at 0 and rises by 0.2 on
	/// each IK pass.
	/// </summary>
	private float _replacementIndex;
	/// <summary>
	/// Set when SetTarget(null) chose the default focus. Once the blend finishes, the transform
	/// target is cleared.
	/// </summary>
	private bool _defaultTarget;


	private Transform _defaultFocus;
	/// <summary>
	/// Created on first use as a child placed 2 units ahead in local space and 1.6 × 6/7 ≈ 1.37
	/// units up.
	/// </summary>
	private Transform defaultFocus{
		get{
			if(_defaultFocus == null){
				_defaultFocus = new GameObject ("defaultLookTarget").transform;
				_defaultFocus.parent = transform;
				Vector3 direction = Vector3.forward * 2.0f;
				float height = 1.6f;
				Debug.Log (gameObject.name + " height " + height);
				direction.y += height / 7.0f * 6.0f;
				_defaultFocus.localPosition = direction;
			}
			return _defaultFocus;
		}
	}


	void Start () {
		_animator = GetComponent<Animator> ();
	}
	
	void Update () {
	


	}

	void LateUpdate(){
		if (!HasTarget () || _animator == null) {
			return;
		}
		if (!isIK) {
			// Faces the whole object along the full direction to the target, including any
			// vertical tilt.
			transform.forward = (GetTargetPosition() - transform.position).normalized;
		}
	}

	void OnAnimatorIK(int layerIndex){
		if (!HasTarget () || _animator == null) {
			return;
		}

		Vector3 target = GetTargetPosition ();

		// A target outside the angle threshold sets nothing on the Animator in this pass.
		if (!AngleValidation (target)) {
			return;
		}

		if(_replacementIndex <= 1.0f){
			Vector3 fromTarget = GetBeforeTargetPosition ();
			// Interpolates from the previous target at 0, 0.2, 0.4 and so on, so the gaze slides
			// instead of jumping. The blended point is then checked against the angle again.
			target = Vector3.Lerp (fromTarget, target, _replacementIndex);
			_replacementIndex += 0.2f;
			if (!AngleValidation (target)) {
				return;
			}
		}

		_animator.SetLookAtPosition (target);
		_animator.SetLookAtWeight (_weight, _bodyWeight, _headWeight, _eyeWeight);

		if (_useIKPosGoal && _ikPosWeight > 0) {
			_animator.SetIKPosition (_IKPosGoal, target);
			_animator.SetIKPositionWeight (_IKPosGoal, _ikPosWeight);
		}
		if(_useIKRotGoal && _ikRotWeight > 0 && _targetTransform != null){
			_animator.SetIKRotation (_IKRotGoal, _targetTransform.rotation);
			_animator.SetIKRotationWeight (_IKRotGoal, _ikRotWeight);
		}

		// After a blend to the default focus, clearing the transform leaves HasTarget false when
		// no position is set, so look-at stops being applied from the next pass.
		if (_defaultTarget && _replacementIndex >= 1.0f) {
			_targetTransform = null;
			_defaultTarget = false;
		}
	}

	public void Reset(){
		_weight = 1;
		_bodyWeight = 0;
		_headWeight = 0.4f;
		_eyeWeight = 0.3f;
		_ikPosWeight = 1;
		_ikRotWeight = 1;
		_useIKPosGoal = false;
		_useIKRotGoal = false;
		_defaultTarget = false;
		_targetPosition = Vector3.zero;
		_targetTransform = null;
	}

	protected bool HasTarget(){
		// Vector3.zero counts as no position, so SetTarget(Vector3.zero) leaves no target at all.
		return _targetTransform != null || _targetPosition != Vector3.zero;
	}

	private bool AngleValidation(Vector3 target){
		// This is the angle between forward and the direction to the target. A target straight
		// ahead gives 0 and passes; one directly behind gives 180 and fails against the default
		// 80.
		float angle = 180.0f - Vector3.Angle(transform.position - target, transform.forward);
		return lookAngleThreshold > angle;
	}

	protected Vector3 GetTargetPosition(){
		if (_targetTransform != null) {
			return _targetTransform.position;
		} else if(_targetPosition != Vector3.zero){
			return _targetPosition;
		} else {
			return defaultFocus.position;
		}
	}

	protected Vector3 GetBeforeTargetPosition(){
		// Falls back to the default focus when no earlier position was recorded.
		if (_beforeTargetPosition != Vector3.zero) {
			return _beforeTargetPosition;
		} else {
			return defaultFocus.position;
		}
	}

	public LookTarget SetWeight(float weight){
		this._weight = weight;
		return this;
	}

	public LookTarget SetBodyWeight(float bodyWeight){
		this._bodyWeight = bodyWeight;
		return this;
	}

	public LookTarget SetHeadWeight(float headWeight){
		this._headWeight = headWeight;
		return this;
	}

	public LookTarget SetEyeWeight(float eyeWeight){
		this._eyeWeight = eyeWeight;
		return this;
	}

	public LookTarget SetTarget(Transform target = null){
		// Records where the gaze was, so OnAnimatorIK can blend from it, and restarts the blend at
		// 0.
		_beforeTargetPosition = GetTargetPosition ();
		_replacementIndex = 0;
		_defaultTarget = false;

		if (target == null) {
			target = defaultFocus.transform;
			_defaultTarget = true;
		}

		this._targetTransform = target;
		this._targetPosition = Vector3.zero;
		return this;
	}

	public LookTarget SetTarget(Vector3 target){
		_beforeTargetPosition = GetTargetPosition ();
		_replacementIndex = 0;
		_defaultTarget = false;
		this._targetTransform = null;
		this._targetPosition = target;
		return this;
	}

	public LookTarget SetIKPositionGoal(IKGoal goal){
		if (goal == IKGoal.NONE) {
			_useIKPosGoal = false;
		} else {
			_useIKPosGoal = true;
			// IKGoal values are offset by one from AvatarIKGoal: LEFT_FOOT (1) maps to LeftFoot
			// (0) and RIGHT_HAND (4) maps to RightHand (3).
			_IKPosGoal = (AvatarIKGoal)((int)goal - 1);
		}
		return this;
	}

	public LookTarget SetIKPositionWeight(float weight){
		this._ikPosWeight = weight;
		return this;
	}

	public LookTarget SetIKPositionGoal(IKGoal goal, float weight){
		return SetIKPositionGoal (goal).SetIKPositionWeight (weight);
	}

	public LookTarget SetIKRotationGoal(IKGoal goal){
		if (goal == IKGoal.NONE) {
			_useIKRotGoal = false;
		} else {
			_useIKRotGoal = true;
			_IKRotGoal = (AvatarIKGoal)((int)goal - 1);
		}
		return this;
	}

	public LookTarget SetIKRotationWeight(float weight){
		this._ikRotWeight = weight;
		return this;
	}

	public LookTarget SetIKRotationGoal(IKGoal goal, float weight){
		return SetIKRotationGoal (goal).SetIKRotationWeight (weight);
	}
}
