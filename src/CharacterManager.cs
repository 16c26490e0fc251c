/*
 * Singleton registry of character models keyed by an integer index. Models are created or rebuilt
 * through UpdateModel and UpdateHumanModel, which build missing face-based model data from a
 * CharacterDefine asset loaded on awake. Every LateUpdate a second list of the same controllers is
 * sorted by camera range and each controller is given a render queue from its position. Raycasts
 * from the game camera map hit colliders back to models for touch queries, and the destroy methods
 * remove entries from both collections before destroying the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TalsaRa.StringExtension;

/// <summary>
/// Result of a touch raycast: the hit model's index and the body part its collider belongs to.
/// </summary>
public class CharacterTouchData
{
	public int modelIndex;
	public CharacterModelDefine.BodyType detail; // detail body part
}

/// <summary>
/// Character manager
/// </summary>
public class CharacterManager : TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>
{
	// -------------------------------------------------------------------------------------------------------------
	//  define
	// -------------------------------------------------------------------------------------------------------------
	public const int START_RENDER_QUEUE = 2000;
	public const int QUEUE_INTERVAL = 10;
	public delegate void CompleteAction(bool isSuccess);


	// -------------------------------------------------------------------------------------------------------------
	//  fields
	// -------------------------------------------------------------------------------------------------------------
	private Dictionary<int, CharacterModelController> _characterList;
	/// <summary>
	/// Holds the same controllers as _characterList in draw order; CreateCharacter adds to both and
	/// DestroyCharacter removes from both.
	/// </summary>
	private List<CharacterModelController> _characterDepthList;

	private CharacterDefine _define;


	// -------------------------------------------------------------------------------------------------------------
	//  Functions
	// -------------------------------------------------------------------------------------------------------------
	#region lifecycle
	/// <summary>
	/// awake
	/// </summary>
	protected override void OnAwake()
	{
		// create variables
		_characterList = new Dictionary<int, CharacterModelController>();
		_characterDepthList = new List<CharacterModelController>();

		// Loaded once; CreateCharacterDataFromLocal and GetCharacterDefine read it.
		_define = Resources.Load<CharacterDefine>("CharacterDefine");
	}
	#endregion


	#region create Character
	/// <summary>
	/// create character
	/// </summary>
	public CharacterModelController CreateCharacter(int index)
	{
		CharacterModelController c = CharacterModelController.Create(index);

		// Dictionary.Add throws on an index already present, so callers must check first, as
		// _UpdateModel does.
		_characterList.Add(index, c);
		_characterDepthList.Add(c);

		return c;
	}
	
	#endregion


	#region sorting
	/// <summary>
	/// Update
	/// </summary>
	void LateUpdate () 
	{
		this.UpdateCharacterList();	
	}


	/// <summary>
	/// update character list
	/// </summary>
	private void UpdateCharacterList()
	{
		if (_characterList != null)
		{
			// Larger camera range sorts first, so with ranges 5 and 2 the first controller gets
			// 100 and the second 101 as its second argument.
			_characterDepthList.Sort(SortCharacter);

			for (int i = 0; i < _characterDepthList.Count; i++)
			{
				CharacterModelController cmc = _characterDepthList[i];
			
				// The null check skips controllers whose objects Unity has destroyed.
				if (cmc != null) cmc.SetRenderQueue(START_RENDER_QUEUE, 100 + i);
			}
		}
	}
	#endregion


	#region set character
	/// <summary>
	/// set character active list
	/// </summary>
	public void SetCharacterActiveList(params int[] activeList)
	{
		// Indices in activeList that match no model are ignored; an empty list deactivates every
		// model.
		foreach (var pair in _characterList)
		{
			if (Array.Exists(activeList, (int obj) =>
			{
				return obj == pair.Key;
			}))
			{
				pair.Value.SetModelActive(true);
			}
			else
			{
				pair.Value.SetModelActive(false);
			}
		}
	}

	/// <summary>
	/// set character active all
	/// </summary>
	public void SetCharacterActiveAll(bool active)
	{
		foreach (var pair in _characterList)
		{
			pair.Value.SetModelActive(active);
		}
	}

	/// <summary>
	/// set character position
	/// </summary>
	public void SetCharacterPosition(int id, Vector3 position)
	{
		// A missing id logs an error through GetCharacterModelController and is then ignored.
		CharacterModelController cmc = GetCharacterModel(id);
		if (cmc != null)
		{
			cmc.transform.position = position;
		}
	}


	/// <summary>
	/// set character rotation
	/// </summary>
	public void SetCharacterRotation(int id, Quaternion rotation)
	{
		CharacterModelController cmc = GetCharacterModel(id);
		if (cmc != null)
		{
			cmc.transform.rotation = rotation;
		}
	}

	/// <summary>
	/// キャラクターの目線をターゲットに向ける
	/// </summary>
	/// <param name="modelIndex"></param>
	/// <param name="target"></param>
	/// <param name="weight"></param>
	public void SetCharacterLookTarget(int modelIndex, Transform target, float weight = 1f)
	{
		CharacterModelController cmc = GetCharacterModelController(modelIndex);
		if (cmc != null)
		{
			cmc.SetLookTarget(target, weight);
		}
	}

	/// <summary>
	/// キャラクタースケールセット
	/// </summary>
	/// <param name="id"></param>
	/// <param name="scale"></param>
	public void SetCharacterScale(int id, Vector3 scale)
	{
		CharacterModelController cmc = GetCharacterModel(id);
		if (cmc != null)
		{
			cmc.SetModelScale(scale);
		}
	}
	/// <summary>
	/// set character transform
	/// </summary>
	public void SetCharacterTransform(int id, Vector3 position, Quaternion rotation)
	{
		CharacterModelController cmc = GetCharacterModel(id);
		if (cmc != null)
		{
			cmc.transform.position = position;
			cmc.transform.rotation = rotation;
		}
	}
	#endregion


	#region get CharacterModel

	/// <summary>
	/// sort character
	/// </summary>
	private int SortCharacter(CharacterModelController a, CharacterModelController b)
	{
		// The difference is scaled by 1000 and truncated, so ranges closer than 0.001 compare as
		// equal; e.g. 0.0005 becomes 0.5 and then 0.
		float sortNum = b.GetCameraRange() - a.GetCameraRange();

		return (int)(sortNum * 1000f);
	}

	/// <summary>
	/// is exist
	/// </summary>
	public bool IsExist(int modelIndex)
	{
		return _characterList.ContainsKey(modelIndex);
	}

	/// <summary>
	/// get character controller
	/// </summary>
	private CharacterModelController GetCharacterModelController(int modelIndex)
	{
		CharacterModelController ret;
		// On a miss TryGetValue leaves ret null, which is returned after the error log.
		if ( ! _characterList.TryGetValue(modelIndex,out ret) )
		{
			Debug.LogError ( "Not Contains character map, key;"+modelIndex);
		}
		return ret;
	}
	
	/// <summary>
	/// return character
	/// </summary>
	public CharacterModelController GetCharacterModel(int modelIndex)
	{
		CharacterModelController cmc = GetCharacterModelController(modelIndex);
		if (cmc != null)
			return cmc;
		
		return null;
	}



	public List<CharacterModelController> GetCharacterModelList()
	{
		// The result is a new list, so callers can sort or change it without touching the
		// registry.
		List<CharacterModelController> retList = new List<CharacterModelController>(_characterList.Count);

		foreach (var pair in _characterList) {
			CharacterModelController cmc = GetCharacterModel(pair.Key);
			// Destroyed controllers still keyed in the dictionary compare equal to null and are
			// skipped with a warning.
			if (cmc == null) {
				Debug.LogWarning ("Model not found");
				continue;
			}

			retList.Add(cmc);
		}
		retList.Sort( (CharacterModelController x,CharacterModelController y) =>{
			// Ascending modelIndex order; subtraction is fine for the index range
			// GetFreeModelIndex hands out.
			return x.modelIndex - y.modelIndex;
		});
		return retList;
	}
	#endregion

	#region UpdateModel:Character.CharacterModelData
public CharacterModelController UpdateModel(int index, IEnumerable<string> parts, CharacterModelController.CompleteAction completeAction = null, Character.CharacterModelData data = null)
	{
		// Negative indices are rejected and the callback is told of failure.
		if (index < 0) {
			Debug.LogError("Model Index Out of Range");
			if (completeAction != null) completeAction(false);
			return null;
		}

		bool hasBody = false;
		bool hasFace = false;
		string faceAssetName = string.Empty;

		List<string> list = new List<string>();

		// A part naming "body" or starting with "drs" marks a body and one naming "face" marks a
		// face. The checks run in order, so a name containing both "body" and "face" counts only
		// as body, and the last face part gives the asset name.
		foreach (string p in parts)
		{
			if (p.Contains("body")) hasBody = true;
			else if (p.Contains("face"))
			{
				hasFace = true;
				faceAssetName = p;
			}
			else if(p.FastStartsWith("drs")){
				hasBody = true;
			}

			list.Add(p);
		}

		// Only when both a body and a face are given and no data is passed is data built from the
		// face definition, falling back to new CharacterModelData(true). Otherwise data goes on
		// unchanged, possibly null.
		if (hasBody && hasFace)
		{
			// Bodyが指定された＝新しくキャラクター作成
			if (data == null)
			{
				data = CreateCharacterDataFromLocal(faceAssetName);
				if (data == null)
				{
					data = new Character.CharacterModelData(true);
				}
			}
			
			return _UpdateModel(index, list, completeAction, data);
		}
		
		return _UpdateModel(index, list, completeAction, data);
	}

	/// <summary>
	/// Humanモデルアップデートメソッド：secound,third,forth Argumentsは優先度小さい順で埋められる
	/// </summary>
	/// <param name="index"></param>
	/// <param name="body"></param>
	/// <param name="face"></param>
	/// <param name="hair"></param>
	/// <param name="options"></param>
	/// <param name="completeAction"></param>
	/// <param name="data"></param>
	/// <returns></returns>
	public CharacterModelController UpdateHumanModel(int index, string body, string face, string hair = null, IEnumerable<string> options = null, CharacterModelController.CompleteAction completeAction = null, Character.CharacterModelData data=null)
	{
		// Order is body, face, hair, then options; body and face are added even when null or
		// empty, while hair is added only when non-empty.
		List<string> list = new List<string>();
		
		list.Add(body);
		list.Add(face);

		if (!string.IsNullOrEmpty(hair))
		{
            list.Add(hair);
        }

		if (options != null) list.AddRange(options);

		if (data == null)
		{
			data = CreateCharacterDataFromLocal(face);
			if (data == null)
			{
				data = new Character.CharacterModelData(true);
			}
		}

		return _UpdateModel(index, list, completeAction, data);
    }

	private Character.CharacterModelData CreateCharacterDataFromLocal(string faceAssetName)
	{
        // A null result means the face asset has no local definition and the caller falls back to
        // default data.
        var fData = _define.GetCharacterData(faceAssetName);
        if (fData != null)
        {
            // FaceデータからCharacterModelDataの作成
            return new Character.CharacterModelData(fData);
        }
		return null;
    }

	private CharacterModelController _UpdateModel(int index, List<string> parts, CharacterModelController.CompleteAction completeAction, Character.CharacterModelData data = null)
	{
		CharacterModelController cmc = null;

		// A new index creates a controller; an existing one is rebuilt in place with the new
		// parts.
		if (!_characterList.TryGetValue(index, out cmc))
		{
			cmc = CreateCharacter(index);
		}

		cmc.BuildModel(parts, completeAction, data);

		return cmc;
	}
	#endregion

	#region destroy character
	/// <summary>
	/// destroy character
	/// </summary>
	public void DestroyCharacter(int index)
	{
		CharacterModelController cmc;
		if (_characterList.TryGetValue(index, out cmc))
		{
			// Entries leave both collections before the object is destroyed, so the LateUpdate
			// sort never sees a removed controller.
			_characterDepthList.Remove(cmc);
			_characterList.Remove(index);
			if (cmc != null) DestroyImmediate(cmc.gameObject);
		}
		else Debug.LogWarning("DestroyCharacter: Not found.");
	}


	/// <summary>
	/// destroy character all
	/// </summary>
	public void DestroyAllCharacter()
	{
		// Keys are copied first because DestroyCharacter removes from the dictionary, and changing
		// it during enumeration would throw.
		var keys = new List<int>(_characterList.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			DestroyCharacter(keys[i]);
		}
	}
	#endregion
	
	#region get touched character

	/// <summary>
	/// create character touch data
	/// </summary>
	private CharacterTouchData CreateCharacterTouchData(CharacterModelController cmc, Collider col)
	{
		if (cmc != null)
		{
			CharacterTouchData ctd = new CharacterTouchData();
			ctd.modelIndex = cmc.modelIndex;
			ctd.detail = cmc.GetBodyType(col);
			return ctd;
		}
		
		return null;
	}

	/// <summary>
	/// get touched character
	/// </summary>
	public CharacterTouchData GetTouchedCharacterData(float distance)
	{
		Ray ray = GameCameraController.Instance.GetCameraRay();
		RaycastHit hit = new RaycastHit();

		// The ray is limited by distance and by the fixed layer mask; only the nearest hit is
		// examined.
		if (Physics.Raycast(ray, out hit, distance, 4096))
		{
			// 親が存在した場合は管理クラスで再帰的につかむ
			CharacterModelController cmc = hit.collider.transform.root.gameObject.GetComponent<CharacterModelController>();
			if (cmc != null)
				return CreateCharacterTouchData(cmc, hit.collider);
		}

		return null;
	}


	/// <summary>
	/// get touched all character parts
	/// </summary>
	public List<CharacterTouchData> GetTouchedAllCharacterPartsData(float distance)
	{
		Ray ray = GameCameraController.Instance.GetCameraRay();
		
		RaycastHit[] hitAll = Physics.RaycastAll(ray, distance, 4096);
		// RaycastAll returns hits in no set order, so they are sorted nearest first before the
		// scan.
		Array.Sort(hitAll, (RaycastHit x, RaycastHit y) => x.distance.CompareTo(y.distance));
		
		List<CharacterTouchData> retList = new List<CharacterTouchData>();
		
		// -1 means no model matched yet. Only hits on the nearest model are kept: hits on A's
		// head, A's body, B's arm and A's hand yield A's head and body.
		int preIndex = -1;
		
		foreach(var hit in hitAll)
		{
			// 親が存在した場合は管理クラスで再帰的につかむ
			CharacterModelController cmc = hit.collider.transform.root.gameObject.GetComponent<CharacterModelController>();
			if (cmc != null)
			{

				// stop at the first hit that belongs to another model
				if (preIndex >= 0 && cmc.modelIndex != preIndex) break;
				retList.Add(CreateCharacterTouchData(cmc, hit.collider));
				preIndex = cmc.modelIndex;
				
			}
			
		}
		
		return retList;
	}
	#endregion


	#region get model state
	/// <summary>
	/// is processing motion all ? 
	/// </summary>
	public bool IsProcessingMotionAll()
	{
		// True as soon as any model is busy; with no models the result is false.
		foreach (var cmc in _characterList.Values)
		{
			if (cmc.isProcessingMotion)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// is processing motion
	/// </summary>
	public bool IsProcessingMotion(int index)
	{
		CharacterModelController cmc = GetCharacterModel(index);
		if (cmc != null)
		{
			return cmc.isProcessingMotion;
		}
		else Debug.LogWarning("IsProcessingMotion: Not found.");

		return false;
	}
	#endregion

	/// <summary>
	/// Get Free modelIndex number
	/// </summary>
	/// <returns>The free model index.</returns>
	public int GetFreeModelIndex()
	{
		// Returns the lowest unused index from 0 to 99, e.g. 2 when 0, 1 and 3 are taken, and -1
		// when all 100 are in use.
		for ( int i=0; i<100;i ++) {
			CharacterModelController cmc;
			if ( ! _characterList.TryGetValue(i, out cmc))
				return i;
		}
		return -1;
	}


	/// <summary>
	/// キャラクター定義クラスを取得
	/// </summary>
	/// <returns>The character define.</returns>
	public CharacterDefine GetCharacterDefine()
	{
		return _define;
	}
}
