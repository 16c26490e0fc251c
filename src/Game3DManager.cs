/*
 * Gives access to the camera and light controllers, looking each up among this object's children
 * on first use when it is not assigned. Plays a MotionDefine on a character model and, when the
 * motion carries camera animation, on the camera with the same transition.
 */
using TalsaRa;
using UnityEngine;

/// <summary>
/// 3D表示（カメラ・ライト・キャラクターモデル）の窓口。
/// カメラとライトの制御を持ち、モーション定義をモデルとカメラにまとめて再生する。
/// </summary>
public class Game3DManager : MonoBehaviourExtendSingleton<Game3DManager>
{
	[SerializeField]
	private GameCameraController _cameraController;

	[SerializeField]
	private GameLightController _lightController;

	public GameCameraController GetCameraController()
	{
		// The lookup passes true, so inactive children are searched as well, and the result is
		// cached in the field.
		if (_cameraController == null)
		{
			_cameraController = GetComponentInChildren<GameCameraController>(true);
		}
		return _cameraController;
	}

	public GameLightController GetLightController()
	{
		if (_lightController == null)
		{
			_lightController = GetComponentInChildren<GameLightController>(true);
		}
		return _lightController;
	}

	/// <summary>
	/// モーションをモデルに再生し、カメラのクリップがあればカメラにも同じ遷移時間で再生する。
	/// モーションかモデルが無ければ false。
	/// </summary>
	public bool PlayMotionDefine(MotionDefine motion, CharacterModelController model, float transition = 0.0f)
	{
		if (motion == null || model == null)
		{
			return false;
		}

		model.PlayMotion(motion, transition);

		if (motion.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null && GetCameraController() != null)
		{
			GetCameraController().PlayMotion(motion, transition);
		}
		return true;
	}

	/// <summary>
	/// キャラクター管理のモデル番号で再生する。
	/// </summary>
	public bool PlayMotionDefine(MotionDefine motion, int modelIndex, float transition = 0.0f)
	{
		// Without a CharacterManager this returns false, just as it does for a missing model.
		if (!CharacterManager.HasInstance)
		{
			return false;
		}
		return PlayMotionDefine(motion, CharacterManager.Instance.GetCharacterModel(modelIndex), transition);
	}
}
