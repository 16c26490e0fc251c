/*
 * Swaps each character material's shader for a counterpart whose name has "/AR" inserted, then
 * feeds that material a clipping vector. OnInitialize caches the property ID and resolves the
 * shaders. UpdateParameter installs each material's override, remembering lookups in _shaderMap.
 * OnUpdate writes (clipHeight, ±1, 0, 0) to every material, and Validate reruns both steps only in
 * play mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Character
{
	/// <summary>
	/// 	キャラのIBL用シエーダ
	/// </summary>
	public class CharacterIBLShader : CharacterOverrideShaderBase
	{
		/// <summary>
		/// クリッピングの高さ
		/// </summary>
		public float clipHeight;

		/// <summary>
		/// クリッピングを反転するか
		/// </summary>
		public bool invert;

		/// <summary>
		/// クリッピングの高さのプロパティID
		/// </summary>
		private int _clipRangeId;

		/// <summary>
		///  元シェーダーとオーバーライドシェーダーとのマップ
		/// </summary>
		private Dictionary<Shader, Shader> _shaderMap = new Dictionary<Shader, Shader>();

		/// <summary>
		///  初期化
		/// </summary>
		/// <param name="materials">マテリアル一覧</param>
		public override void OnInitialize(IEnumerable<MaterialData> materials)
		{
			Debug.LogWarning("Initialize");
			// OnUpdate uses this ID in SetVector, so it must be set first.
			this._clipRangeId = Shader.PropertyToID("_ClipRange");

			this.UpdateParameter(materials);
		}

		/// <summary>
		/// パラメータの更新
		/// </summary>
		/// <param name="materials">マテリアル一覧</param>
		private void UpdateParameter(IEnumerable<MaterialData> materials)
		{
			if( materials == null ) {
				return;
			}

			foreach( var m in materials ) {
				Shader shader = null;

				// Shader.Find runs once per distinct original shader; for example "Char/Toon"
				// becomes "Char/AR/Toon".
				if( !this._shaderMap.TryGetValue(m.originalShader, out shader)) {
					// シェーダはIBLシェーダーである必要がある
					shader = Shader.Find(m.originalShader.name.Insert(4, "/AR"));
					this._shaderMap.Add(m.originalShader, shader);
				}
				m.SetOverrideShader(shader);
			}
		}

		// 更新
		public override void OnUpdate(IEnumerable<MaterialData> materials)
		{
			base.OnUpdate(materials);

			// Inverting only flips the sign in y; clipHeight 1.5 with invert gives (1.5, -1, 0,
			// 0).
			var vec = new Vector4(
				this.clipHeight
				, this.invert ? -1.0f : 1.0f
				, 0.0f
				, 0.0f);

			foreach( var m in materials ) {
				m.material.SetVector(this._clipRangeId, vec);
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="materials">マテリアル一覧</param>
		public override void Validate(IEnumerable<MaterialData> materials)
		{
			if( !Application.isPlaying ) {
				return;
			}

			// Shaders are resolved again before the vector is pushed.
			this.UpdateParameter(materials);
			this.OnUpdate(materials);
		}
	}
}
