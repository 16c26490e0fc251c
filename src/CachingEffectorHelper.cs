/*
 * Turns an EffectDefine into what CachingEffector needs: play args that place the effect on a
 * transform, character bone or named child, and hooks that run when an instance is created.
 * PlayEffectDefine combines these to prepare the define's prefab and play it in one call.
 */
using UnityEngine;

/// <summary>
/// EffectDefine（エフェクト定義アセット）から CachingEffector 用の引数を作る補助。
/// </summary>
public static class CachingEffectorHelper
{
	/// <summary>
	/// 定義の位置・回転・スケールで target に付ける再生引数
	/// </summary>
	public static CachingEffect.PlayArgs CreatePlayArgsFrom(EffectDefine define, Transform target)
	{
		return CreatePlayArgsFrom(define, target, false);
	}

	/// <summary>
	/// 定義の位置・回転・スケールで target に付ける再生引数。
	/// useContainer なら target の子から定義の発生ボーン（container）を探してそこへ付ける。
	/// </summary>
	public static CachingEffect.PlayArgs CreatePlayArgsFrom(EffectDefine define, Transform target, bool useContainer)
	{
		var args = new CachingEffect.PlayArgs();
		args.targetBoneTransform = target;
		// A null define still gives args attached to target, with default placement.
		if (define == null) {
			return args;
		}

		args.localPosition = define.position;
		args.localRotation = define.rotation;
		// A zero scale is treated as unset and becomes one, so the effect is not collapsed.
		args.scale = define.scale == Vector3.zero ? Vector3.one : define.scale;
		args.scaleMode = define.scaleMode;

		if (useContainer && target != null && !string.IsNullOrEmpty(define.container)) {
			// The first match by name wins, searching target itself and inactive children too. If
			// nothing matches, the args stay on target.
			foreach (Transform each in target.GetComponentsInChildren<Transform>(true)) {
				if (each.name == define.container) {
					args.targetBoneTransform = each;
					break;
				}
			}
		}
		return args;
	}

	/// <summary>
	/// キャラクターモデルに付ける再生引数。useContainer ならモデルのボーンから発生ボーンを引く。
	/// </summary>
	public static CachingEffect.PlayArgs CreatePlayArgsFrom(EffectDefine define, CharacterModelController model, bool useContainer)
	{
		// Builds the args on the model root first; the bone replaces it only when it is found.
		var args = CreatePlayArgsFrom(define, model != null ? model.transform : null, false);
		if (useContainer && model != null && define != null && !string.IsNullOrEmpty(define.container)) {
			Transform bone = model.GetBoneTransformByBoneName(define.container);
			if (bone != null) {
				args.targetBoneTransform = bone;
			}
		}
		return args;
	}

	/// <summary>
	/// 生成直後に定義の色をエフェクトへ反映する処理
	/// </summary>
	public static CachingEffect.PreInitializeArgs CreateEffectPreInitializeArgsFrom(EffectDefine define)
	{
		// A zero colour means no tint, so no hook is returned.
		if (define == null || define.color == Vector4.zero) {
			return null;
		}
		// Copied out so the closure holds the colour value, not the define.
		Vector4 color = define.color;
		return (GameObject effectObject) => {
			foreach (BishamonEffect each in effectObject.GetComponentsInChildren<BishamonEffect>(true)) {
				each.ColorScale = color;
			}
		};
	}

	/// <summary>
	/// 初期化直後にエフェクト名を定義の名前にする処理
	/// </summary>
	public static CachingEffect.PostInitializeArgs CreateEffectPostInitializeArgsFrom(EffectDefine define)
	{
		if (define == null || string.IsNullOrEmpty(define.effectName)) {
			return null;
		}
		string effectName = define.effectName;
		return (CachingEffect effect) => {
			effect.name = effectName;
		};
	}

	/// <summary>
	/// 定義のプレハブを container に付けて再生する。プレハブが無ければ null。
	/// </summary>
	public static CachingEffect PlayEffectDefine(EffectDefine define, Transform container)
	{
		if (define == null || define.prefab == null) {
			return null;
		}
		var effector = CachingEffector.Instance;
		// Returns null when Prepare reports failure.
		if (!effector.Prepare(define.prefab, 1, CreateEffectPreInitializeArgsFrom(define), CreateEffectPostInitializeArgsFrom(define))) {
			return null;
		}
		// The effect is played under the prefab's name, without looking up the container bone.
		return effector.Play(define.prefab.name, CreatePlayArgsFrom(define, container));
	}
}
