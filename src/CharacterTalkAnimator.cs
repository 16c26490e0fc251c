/*
 * Drives talk animation parameters by matching the mouth mesh's current blend shape weights
 * against talk shapes defined in a resource. Awake loads TalkDefine, indexes the blend shapes of
 * the first child renderer named "obj_Mth_Base", and turns each defined talk into a normalized
 * target vector over those shapes. LateUpdate runs while isTalk is set or the talk weight is still
 * fading out. It evaluates the Animator without the talk layer, scores every target against the
 * resulting weights, raises the best talk's float parameter while lowering the others, and then
 * blends the talk layer back in.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Animator))]
public class CharacterTalkAnimator : MonoBehaviour {

	public bool isTalk  { get; set; }
    public static readonly string TALK_LAYER = "TalkLayer";
    public const float TALK_CHANGE_TIME = 0.2f;

	public class BlendShapeData {
		public string blendShapeName;
		public SkinnedMeshRenderer renderer;
		public int index;
		public float weight {
			get {
				return renderer.GetBlendShapeWeight (index);
			}
			set {
				renderer.SetBlendShapeWeight (index, value);
			}
		}

	}

	public class VectorTalk{
		public int length;
		public float[] values;

		public VectorTalk(int length){
			this.length = length;
			values = new float[length];
		}

		public float sqrMagnitude{
			get{
				float value = 0;
				for(int i = 0; i < length; i++){
					value +=  values[i] * values[i];
				}
				return value;
			}
		}
		public float magnitude{
			get{
				float value = 0;
				for(int i = 0; i < length; i++){
					value +=  values[i] * values[i];
				}
				if(Mathf.Abs(value) < 0.00001f){
					return 0;
				}else{
					return Mathf.Sqrt(value);
				}

			}
		}

		public static float Distance(VectorTalk a, VectorTalk b){
			float value = 0;
			for (int i = 0; i < a.length; i++){
				float t = a.values[i] - b.values[i];
				value += t * t;
			}
			// Euclidean distance divided by the dimension count: a difference of (3, 4) gives 5 /
			// 2 = 2.5.
			return Mathf.Sqrt(value) / ((float)a.length);
		}

		public static float Dot(VectorTalk a, VectorTalk b){
			float value = 0;
			for (int i = 0; i < a.length; i++){
				value += a.values[i] * b.values[i];
			}
			return value;
		}

	}


    public class TargetTalk{
		public string name;
		public int nameHash;
		public VectorTalk vector;
		public VectorTalk scale;
		public float magnitude;

		public TargetTalk(string name, int dimention){
			this.name = name;
			nameHash = Animator.StringToHash (name);
			vector = new VectorTalk (dimention);
		}

		/// <summary>
		/// Normalizes the target so that every nonzero entry becomes 1 and stores its reciprocal in
		/// scale; zero entries get a scale of 1. A current weight times scale is then compared with
		/// 1: a target of 0.5 gives scale 2, so a current weight of 0.5 matches exactly.
		/// </summary>
		public void UpdateParameter(){
			scale = new VectorTalk (vector.length);
			for (int i = 0; i < vector.length; i++) {
				if (Mathf.Abs (vector.values [i]) < 0.00001f) {
					scale.values [i] = 1;
				} else {
					scale.values [i] = 1 / vector.values [i];
					vector.values [i] *= scale.values [i];
				}
			}
			magnitude = vector.sqrMagnitude;
		}

    }

	public struct TargetLength : System.IComparable<TargetLength>{
		public int index;
		public float length;

		//--------------------------------------------------
		// インターフェースの実装
		//--------------------------------------------------
		public int CompareTo(TargetLength other) {
			// Sorts by length in descending order. Lengths within 0.00001 of each other fall back
			// to ascending index.
			float angle = other.length - length;
			if(Mathf.Abs(angle) < 0.00001f){
				return index - other.index;
			}

			if (0 < angle){			// 〜より大きい
				return 1;
			}
			return -1;
		}
	}

	private int _blendShapeCount;
	private BlendShapeData[] _blendShapeDataList;
	private UnityEngine.Animator _animator;
	private VectorTalk _blendShapeVector;
	private Dictionary<string, int> _blendShapeNameToIndex;
	private TargetTalk[] _targetTalkVector;
	private TargetLength[] _targetLengthList;
	private VectorTalk _calcBuffer;
	private int _talkLayerIndex;
	private float _talkWeight;
	private TalkDefine _define;

	public TargetTalk[] targetVector {
		get{
			return _targetTalkVector;
		}
	}

	public TargetLength[] targetLength {
		get{
			return _targetLengthList;
		}
	}

	public TalkDefine define{
		get{
			return _define;
		}
	}

	void Awake ()
	{
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
		// create vector
		_define = Resources.Load<TalkDefine>("TalkDefine");
		_blendShapeCount = 0;
		isTalk = false;

		if (_define != null) {
			List<SkinnedMeshRenderer> skinnedMeshRendererList = new List<SkinnedMeshRenderer>();
			SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				// Only the first renderer with this name is used, so the vector dimension equals
				// that mesh's blend shape count. If no renderer matches, every array is empty.
				if (renderers [i].name == "obj_Mth_Base") {
					skinnedMeshRendererList.Add(renderers[i]);
					break;
				}
			}

			foreach (SkinnedMeshRenderer r in skinnedMeshRendererList){
				_blendShapeCount += r.sharedMesh.blendShapeCount;
			}
			_blendShapeDataList = new BlendShapeData[_blendShapeCount];
			_blendShapeVector = new VectorTalk(_blendShapeCount);
			_blendShapeNameToIndex = new Dictionary<string, int>(_blendShapeCount);

			_calcBuffer = new VectorTalk(_blendShapeCount);

			int skinnedMeshRendererCounter = 0;
			foreach (SkinnedMeshRenderer r in skinnedMeshRendererList){
				Mesh mesh = r.sharedMesh;
				for (int j = 0; j < mesh.blendShapeCount; j++)
				{
					string blendShapeName = mesh.GetBlendShapeName (j);
					_blendShapeDataList[skinnedMeshRendererCounter] = new BlendShapeData(){index = j, blendShapeName = blendShapeName, renderer=r};
					// Blend shape names must be unique, because Dictionary.Add throws on a
					// repeated key.
					_blendShapeNameToIndex.Add(blendShapeName, skinnedMeshRendererCounter);
					skinnedMeshRendererCounter++;
				}
			}

			_targetTalkVector = new TargetTalk[_define.talks.Count];
			_targetLengthList = new TargetLength[_define.talks.Count];

			for(int i = 0; i < _define.talks.Count; i++){
				_targetTalkVector[i] = new TargetTalk(_define.talks[i].name, _blendShapeCount);
				for(int j = 0; j < _define.talks[i].blends.Count; j++){
					int index;
					// Shapes named in the define but absent from the mesh are ignored, and values
					// with a magnitude under 0.00001 stay zero.
					if(_blendShapeNameToIndex.TryGetValue(_define.talks[i].blends[j].blendShape, out index)){
						float value = _define.talks[i].blends[j].value;
						if(Mathf.Abs(value) >=  0.00001f){
							_targetTalkVector[i].vector.values[index] = value;
						}
					}
				}
				_targetTalkVector[i].UpdateParameter();
			}
		} else {
			Debug.LogError ("TalkDefine not found.");
		}

        _talkLayerIndex = _animator.GetLayerIndex (TALK_LAYER);
    }

    void LateUpdate(){
        _animator.SetLayerWeight (_talkLayerIndex, 0);
        if (isTalk) {
               // The weight moves by deltaTime / 0.2 each frame, so a full fade takes 0.2 s; at
               // 0.05 s per frame that is four frames.
               _talkWeight += Time.deltaTime / TALK_CHANGE_TIME;
        }
        else {
               _talkWeight -= Time.deltaTime / TALK_CHANGE_TIME;
        }

        _talkWeight = Mathf.Clamp01 (_talkWeight);

        if (_talkWeight <= 0) {
        	return;
        }

        // Evaluates the Animator with the talk layer at weight 0, so the blend shape weights read
        // below come from the other layers only.
        _animator.Update(0);

        if (_blendShapeNameToIndex!=null && _blendShapeNameToIndex.Count > 0) {
        	// get current vector
        	for (int i = 0; i < _blendShapeDataList.Length; i++) {
        		// Blend shape weights run from 0 to 100; this scales them to 0 to 1 to match the
        		// target values.
        		_blendShapeVector.values [i] = _blendShapeDataList [i].weight * 0.01f;
        	}

        	// calc distance
        	for (int i = 0; i < _targetLengthList.Length; i++) {
        		_targetLengthList [i].index = i;

        		for (int j = 0; j < _blendShapeVector.length; j++) {
        			_calcBuffer.values [j] = _blendShapeVector.values [j] * _targetTalkVector [i].scale.values [j] - _targetTalkVector [i].vector.values [j];
        		}
                   float angle = _calcBuffer.magnitude;
                   // The score is 1 minus the distance between the scaled current weights and the
                   // normalized target. A perfect match scores 1, and larger differences score
                   // lower, possibly below zero.
                   _targetLengthList[i].length = angle * -1.0f + 1.0f;
            }


        	// get max lenght index
        	int maxLengthIndex = int.MinValue;
        	float maxLength = float.MinValue;
        	bool maxZero = false;
        	for (int i = 0; i < _targetLengthList.Length; i++) {
        		if (_targetLengthList [i].length > maxLength) {
        			maxLength = _targetLengthList [i].length;
        			maxLengthIndex = i;
        		}
        	}

        	// Index equals position in this array, so both branches below pick the same talk. The
        	// strict comparison above means the lowest index wins a tie.
        	if (maxLengthIndex == 0) {
        		maxZero = true;
        	}

        	// update parameter
        	for (int i = 0; i < _targetLengthList.Length; i++) {
        		float v = _animator.GetFloat (_targetTalkVector [_targetLengthList [i].index].nameHash);

        		if ((!maxZero && _targetLengthList[i].index == maxLengthIndex) ||
                   (maxZero && i == 0)) {
        			// The chosen talk's parameter rises and every other one falls at 5 per second,
        			// which is 0.1 per frame at 0.02 s, clamped to the range 0 to 1.
        			v += Time.deltaTime * 5.0f;
        		} else {
        			v -= Time.deltaTime * 5.0f;
        		}

        		v = Mathf.Clamp01 (v);
        		_animator.SetFloat (_targetTalkVector [_targetLengthList [i].index].nameHash, v);
        	}

        	// Reapplies the talk layer at its faded weight and evaluates again, so the updated
        	// parameters show in this frame.
        	_animator.SetLayerWeight (_talkLayerIndex, _talkWeight);
        	_animator.Update (0);
        }
    }

}
