using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []エフェクトの再生
	/// </summary>
	[AbstractCommand.Command("effect", "effectplay", "エフェクトの再生")]
	public class EffectPlayCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 再生するエフェクトのリソースパス
		/// </summary>
		[RequiredParameter("再生するエフェクト")]
		public StringParameter src;

		/// <summary>
		/// エフェクトを識別するためのID
		/// </summary>
		/// <remarks>
		/// 未指定の場合はsrcで指定した文字列を指定する
		/// </remarks>
		[OptionalParameter("識別するためのID", "srcで指定した文字列")]
		public StringParameter id;

		/// <summary>
		/// x座標値
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("x座標値", "0")]
		public FloatParameter x;

		/// <summary>
		/// y座標値
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("y座標値", "0")]
		public FloatParameter y;

		/// <summary>
		/// z座標値
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("z座標値", "0")]
		public FloatParameter z;

		/// <summary>
		/// x軸の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("x軸の角度", "0")]
		public FloatParameter rx;

		/// <summary>
		/// y軸の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("y軸の角度", "0")]
		public FloatParameter ry;

		/// <summary>
		/// z軸の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("z軸の角度", "0")]
		public FloatParameter rz;

		/// <summary>
		/// アニメーション開始までの遅延時間
		/// </summary>
		[OptionalParameter("再生前の遅延時間", "0")]
		public FloatParameter delay;

		private string _effectId;

		/// <summary>
		/// PreExecute registers the resource ahead of time so the asset can be loaded before
		/// Execute asks for it. The path also serves as the default ID.
		/// </summary>
		public override void PreExecute() {
			_effectId = src.GetValue();
			Engine.Resource.Register(_effectId);
		}

		public override void Execute() {
			var effect = Engine.Resource.GetAsset<GameObject>(_effectId);
			// If the asset is missing or failed to load, nothing is played and no error is raised.
			if (effect == null) {
				return;
			}

			// When no ID is given, the resource path is used. Playing the same src twice without
			// IDs therefore shares one ID.
			var id = this.id.GetValue(_effectId);
			var position = new Vector3(x.GetValue(0.0f), y.GetValue(0.0f), z.GetValue(0.0f));
			var rotation = new Vector3(rx.GetValue(0.0f), ry.GetValue(0.0f), rz.GetValue(0.0f));
			var d = delay.GetValue(0.0f);

			// Rotation is passed as Euler angles in degrees. The delay is given in seconds and
			// defaults to 0.
			Engine.Effect.PlayEffect(id, effect, position, rotation, d);
		}
	}
}
