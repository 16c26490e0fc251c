using UnityEngine;

/// <summary>
/// モーション定義アセット。1つのモーションで動かす部位（体・顔・動物・武器・小物・カメラ）ごとのクリップと、一緒に鳴らす音を持つ。
/// </summary>
public class MotionDefine : ScriptableObject
{
	/// <summary>
	/// クリップを当てる部位
	/// </summary>
	public enum AnimationType
	{
		BODY,
		FACE,
		ANIMAL,
		WEAPON,
		PROP,
		CAMERA,
	}

	/// <summary>
	/// 部位ごとのクリップ
	/// </summary>
	[System.Serializable]
	public class AnimationData
	{
		public AnimationType type;
		public AnimationClip clip;
	}

	public AnimationData[] animations;

	/// <summary>
	/// モーションと同時に再生する音
	/// </summary>
	public AudioClip audio;

	/// <summary>
	/// ループするモーションか
	/// </summary>
	public bool isLoop;

	/// <summary>
	/// 次のモーションでモデルのスケールを戻すか
	/// </summary>
	public bool isResetScale;

	/// <summary>
	/// モーションの長さ（秒）。一番長いクリップの長さ。
	/// </summary>
	public float length
	{
		get {
			float max = 0f;
			if (animations != null) {
				foreach (AnimationData data in animations) {
					if (data != null && data.clip != null && data.clip.length > max) {
						max = data.clip.length;
					}
				}
			}
			return max;
		}
	}

	/// <summary>
	/// 指定部位のクリップ情報。無ければ null。
	/// </summary>
	public AnimationData GetAnimationData(AnimationType type)
	{
		if (animations == null) {
			return null;
		}
		foreach (AnimationData data in animations) {
			if (data != null && data.type == type) {
				return data;
			}
		}
		return null;
	}
}
