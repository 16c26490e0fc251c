using UnityEngine;

/// <summary>
/// ビルボード制御をする。
/// </summary>
public class StageBillBoard : MonoBehaviour
{
	/// <summary>
	/// ビルボードタイプ
	/// </summary>
	public BillBoardType type;
	/// <summary>
	/// ビルボードをつける方向
	/// </summary>
	[Tooltip("こちらを向かせる軸")]
	public ForWardType forwardType;
	/// <summary>
	/// ビルボードタイプ
	/// </summary>
	public enum BillBoardType
	{
		/// <summary>Y軸でこちらに向く</summary>
		Y,
		/// <summary>こちらに向く</summary>
		ALL,
		/// <summary>フォワードベクトルも向かせる</summary>
		VEC_ALL,
	}
	/// <summary>
	/// 向く方向
	/// </summary>
	public enum ForWardType
	{
		/// <summary>手前を向く</summary>
		FRONT,
		/// <summary>逆を向く</summary>
		BACK,
	}

	/// <summary>
	/// OnEnable
	/// </summary>
	void OnEnable()
	{
		StageCameraEvent.onPreCull += PreCull;
	}

	/// <summary>
	/// OnDisable
	/// </summary>
	void OnDisable()
	{
		StageCameraEvent.onPreCull -= PreCull;
	}

	/// <summary>
	/// カメラそれぞれの描画前イベント
	/// </summary>
	void PreCull()
	{
		// Camera.current is the camera currently rendering, so each camera gets its own facing
		// before it culls.
		Transform t = Camera.current.transform;
		Vector3 toStandard = t.position - this.transform.position;
		Vector3 target = Vector3.zero;
		Vector3 upVec = Vector3.up;
		if(this.type == BillBoardType.Y) {
			// Flattening the offset keeps the object upright, turning only around the world Y
			// axis.
			toStandard.y = 0;
			upVec = Vector3.up;
		}
		// 視線ベクトルの回転
		else if(this.type == BillBoardType.ALL) {
			// ALL rolls with the camera. VEC_ALL leaves the world up vector, so it faces the
			// camera without roll.
			upVec = t.up;
		}

		// 正面に向かせるパターン
		if(this.forwardType == ForWardType.FRONT) {
			target = this.transform.position + toStandard;
		}
		// 後ろに向かせるパターン
		else if(this.forwardType == ForWardType.BACK) {
			// Mirrors the offset so the forward axis points away from the camera.
			target = this.transform.position - toStandard;
		}

		this.transform.LookAt(target, upVec);
	}
}
