/*
 * Aims a character's head and both eyes at a target Transform or a fixed world position on each
 * LateUpdate while the weight is above zero. Each pass resets the bones to their local rest
 * rotation, turns them part way toward the target, caps the turn angle, blends with the previous
 * frame's result and then writes world rotations. _weightBlend splits the weight between head and
 * eyes. Setup hands over the bones and seeds the smoothing history from their current pose.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core.Easing;

namespace Character
{
	/// <summary>
	/// Turns the head and eyes toward a look target.
	/// </summary>
	[ExecuteInEditMode]
	public class CharacterLookTarget : MonoBehaviour {

		[SerializeField]
		private Transform _target;

		/// <summary>
		/// Overall strength of the look-at; at zero LateUpdate leaves the bones untouched.
		/// </summary>
		[Range(0f,1f)]
		[SerializeField]
		private float _weight;

		/// <summary>
		/// The head turns by _weightBlend*_weight and each eye by
		/// (1-_weightBlend)*_eyeWeight*_weight; e.g. blend 0.25, weight 1 and eye weight 0.3 give
		/// 0.25 for the head and 0.225 for the eyes. At 0 SetHead is skipped.
		/// </summary>
		[Range(0f,1f)]
		[Tooltip("0=eye 1=head")]
		[SerializeField]
		private float _weightBlend;
		
		public float LookAtWeight{
			get{return _weight;}
			set{_weight=value;}
		}
		
		/// <summary>
		/// Lerp factor from the previous frame's rotation toward the new one: 1 means no smoothing,
		/// 0.9 keeps a tenth of last frame's pose.
		/// </summary>
		[Range(0f, 1f)]
		[SerializeField]
		private float _smooth=0.9f;
		
		[SerializeField]
		private Transform _head;		
		[SerializeField]
		private Transform _rightEye;
		[Range(0f, 1f)]
		[SerializeField]
		private float _eyeWeight=0.3f;
		[SerializeField]
		private Transform _leftEye;
		[SerializeField]
		private float _eyeLimitAngle=1.8f;		
		[SerializeField]
		private float _maxHeadAngle=70f;
		/// <summary>
		/// Eased 0..1 factor for how much of the head turn is applied; it falls while the head
		/// angle is capped and rises otherwise.
		/// </summary>
		private float _limitWeight=1f;
		
		public void Setup(Transform head,Transform rightEye,Transform leftEye)
		{
			_head=head;
			_rightEye=rightEye;
			_leftEye=leftEye;
			
			if(_head!=null){
				// Seeding the previous rotations keeps the first smoothed frame from blending out
				// of a default quaternion.
				_prevHeadQuat=Quaternion.LookRotation(_head.forward, _head.up);
			}
			if(_rightEye!=null){
				_prevRightEyeQuat=Quaternion.LookRotation(_rightEye.forward, _rightEye.up);
			}
			if (_leftEye != null) {
				_prevLeftEyeQuat=Quaternion.LookRotation(_leftEye.forward, _leftEye.up);
			}
		}
		
		public void SetWeightBlend(float blend){
			_weightBlend=blend;
		}
		
		public void SetTarget(Transform t, float lookAtWeight){
			_weight = lookAtWeight;
			SetTarget(t);
		}
		public void SetTarget(Transform t)
		{
			_target = t;
			// Clearing the custom position means a null Transform aims at the world origin.
			_customTargetPosition = Vector3.zero;
		}
		
		public void SetTarget(Vector3 pos, float lookAtWeight)
		{
			_weight = lookAtWeight;
			SetTarget(pos);
		}
		
		public void SetTarget(Vector3 pos)
		{
			_target = null;
			_customTargetPosition = pos;
		}
		
		public void ResetTarget(){
			SetTarget((Transform)null);
			_weight = 0f;
			// With zero weight LateUpdate stops driving the bones, and the head factor is restored
			// for the next target.
			_limitWeight = 1f;
		}
		
		private Vector3 _customTargetPosition;
		private Quaternion _prevHeadQuat;
		private Quaternion _prevRightEyeQuat;
		private Quaternion _prevLeftEyeQuat;
		private bool _smoothReset;
		
		public void ResetSmooth(){
			// The next update skips smoothing so the pose jumps straight to its target. The flag
			// is cleared by whichever of SetHead or SetEye runs first, so when the head is updated
			// the eyes are still smoothed that frame.
			_smoothReset = true;
		}
		
		void LateUpdate()
		{
			if (_weight>0f) {
				// Eyes are updated whenever the weight is positive; the head only when the blend
				// is not about zero.
				if (!Mathf.Approximately(_weightBlend, 0f)){
					SetHead();
				}
				SetEye();
			}
		}
		
		void SetHead()
		{
			Vector3 targetPos = _customTargetPosition;
			if (_target != null)
			{
				targetPos = _target.position;
			}

			// リセット
			if (_head != null)
			{
				// Resetting first makes forward and up read the rest pose, so angles are measured
				// from a fixed reference and not from last frame's write.
				_head.localRotation = Quaternion.identity;
			}
		
			// 初期向きからターゲットを見たときの向きへのベクトル
			float headToAngle=0f;
			Quaternion curHeadQuat = Quaternion.identity;
			Quaternion headQuat = Quaternion.identity;
			if (_head != null)
			{
				curHeadQuat = Quaternion.LookRotation(_head.forward, _head.up);
				Quaternion targetHeadQuat = Quaternion.LookRotation(targetPos - _head.position, _head.up);
			
				headQuat = Quaternion.Lerp(
						curHeadQuat, 
						targetHeadQuat, 
						_weightBlend*_weight);
			
				headToAngle=Quaternion.Angle(headQuat, curHeadQuat);
			}
			
			float outSmooth=_smooth;			
			
			float headLimitWeight=1f;
			if(headToAngle>_maxHeadAngle){	
				
				// E.g. a 100 degree turn with a 70 degree limit gives 0.7, so the lerp below keeps
				// roughly 70 degrees.
				headLimitWeight=(_maxHeadAngle/headToAngle);
			}
			if(headLimitWeight<1f){				
				headQuat=Quaternion.Lerp(curHeadQuat, headQuat, headLimitWeight);
				// A rate of 1/0.3 per second takes the factor from 1 to 0 in 0.3 s; the clamp
				// keeps it in range.
				_limitWeight-=(Time.deltaTime/0.3f);
			}
			else{
				_limitWeight+=(Time.deltaTime/0.3f);
			}
			_limitWeight=Mathf.Clamp01(_limitWeight);
			
			// N Frame空けてたところでResetするとがくって来るので
			if ( _smoothReset ) {
				_smoothReset=false;
			}else{
				// スムージング
				headQuat=Quaternion.Lerp(
					_prevHeadQuat,
					headQuat,
					outSmooth);
			}
			
			// 回転
			if (_head!=null){
				
				// The slerp starts from the rest rotation, while _prevHeadQuat stores the unscaled
				// headQuat, so easing does not build up in the smoothing history.
				_head.rotation = Quaternion.Slerp( curHeadQuat,headQuat, EaseManager.Evaluate(Ease.InOutSine,null,_limitWeight, 1f, 1f,1f) );
			}

			_prevHeadQuat=headQuat;
		}
		
		#region
		/// <summary>
		/// Eye
		/// </summary>
		private void SetEye()
		{
			Vector3 targetPos = _customTargetPosition;
			if (_target != null)
			{
				targetPos = _target.position;
			}

			// リセット
			if (_rightEye != null)
			{
				_rightEye.localRotation = Quaternion.identity;
			}
			if (_leftEye != null)
			{
				_leftEye.localRotation = Quaternion.identity;
			}
			
			// 目
			float eyeToAngleRight=0f;
			float eyeToAngleLeft=0f;

			Quaternion curRightEyeQuat = Quaternion.identity;
			Quaternion rightEyeQuat = Quaternion.identity;
			Quaternion curLeftEyeQuat = Quaternion.identity;
			Quaternion leftEyeQuat = Quaternion.identity;

			if (_rightEye != null)
			{
				curRightEyeQuat = Quaternion.LookRotation(_rightEye.forward, _rightEye.up);
				
				Quaternion targetRightEyeQuat = Quaternion.LookRotation(targetPos - _rightEye.position, _rightEye.up);
				
				rightEyeQuat = Quaternion.Lerp(
						curRightEyeQuat, 
						targetRightEyeQuat, 
						( 1f - _weightBlend)*_eyeWeight*_weight);
				
				eyeToAngleRight=Quaternion.Angle(rightEyeQuat, curRightEyeQuat);
				
			}
			if (_leftEye != null)
			{
				curLeftEyeQuat = Quaternion.LookRotation(_leftEye.forward, _leftEye.up);

				Quaternion targetLeftEyeQuat = Quaternion.LookRotation(targetPos - _leftEye.position, _leftEye.up);
			
				leftEyeQuat = Quaternion.Lerp(
						curLeftEyeQuat, 
						targetLeftEyeQuat, 
						( 1f - _weightBlend)*_eyeWeight*_weight);
				eyeToAngleLeft=Quaternion.Angle(leftEyeQuat, curLeftEyeQuat);
			}

			float outSmooth=_smooth;	
			
			float eyeLimitWeight=1f;
			// The larger eye angle sets one factor for both eyes so they are scaled alike; e.g.
			// limit 1.8 and a 3.6 degree turn give 0.5. If both angles are 0 the float division
			// gives infinity and no cap applies.
			if(eyeToAngleRight>eyeToAngleLeft){
				eyeLimitWeight=(_eyeLimitAngle/eyeToAngleRight);
			}else{
				eyeLimitWeight=(_eyeLimitAngle/eyeToAngleLeft);
			}
			if(eyeLimitWeight<1f){				
				rightEyeQuat=Quaternion.Lerp(curRightEyeQuat, rightEyeQuat, eyeLimitWeight);
				leftEyeQuat=Quaternion.Lerp(curLeftEyeQuat, leftEyeQuat, eyeLimitWeight);
			}
			
			// N Frame空けてたところでResetするとがくって来るので
			if ( _smoothReset ) {
				_smoothReset=false;
			}else{
				// スムージング
				rightEyeQuat=Quaternion.Lerp(
					_prevRightEyeQuat,
					rightEyeQuat,
					outSmooth);
				leftEyeQuat=Quaternion.Lerp(
					_prevLeftEyeQuat,
					leftEyeQuat,
					outSmooth);
			}
			
			// 回転
			if (_rightEye != null)
			{
				_rightEye.rotation = rightEyeQuat;
			}

			if (_leftEye != null)
			{
				_leftEye.rotation = leftEyeQuat;
			}
			
			// Kept for the next frame's smoothing lerp.
			_prevRightEyeQuat=rightEyeQuat;
			_prevLeftEyeQuat=leftEyeQuat;			
		}
		#endregion
	}
}
