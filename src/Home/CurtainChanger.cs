/*
 * Blends a curtain's cloth material between two looks (NORMAL, SILVER, GOLD, WHITE or RAINBOW).
 * OnEnable finds the renderer slot whose shader name contains "CurtainCloth" and keeps its
 * material. UpdateMaterial then writes the "from" and "to" textures and cubemaps, plus sphere
 * ratios and colours interpolated by range. Other scripts set from, to and range and call
 * UpdateMaterial; OnValidate reapplies inspector edits; OnDisable releases the shared rainbow
 * resources.
 */
using UnityEngine;

namespace Home
{
	public class CurtainChanger : MonoBehaviour
	{
		[System.Serializable]
		public class Resource
		{
			public Texture2D texture;
			public Cubemap sphere;

			public float sphereAdd;
			public float sphereMul;

			public Color rim;
			public Color outline;
			public Color color;
		}

		public enum CurtainType
		{
			NORMAL,
			SILVER,
			GOLD,
			WHITE,
			RAINBOW,
			NONE
		}

		public Resource gold;
		public Resource silver;
		public Resource normal;
		public Resource white;
		public Resource rainbow;

		public SkinnedMeshRenderer curtainRenderer;

		[Space]
		public CurtainType from;
		public CurtainType to;

		/// <summary>
		/// 0 shows the from look and 1 the to look; for example 0.25 with sphereAdd 0 and 4 gives 0
		/// + 0.25 * (4 - 0) = 1.
		/// </summary>
		[Range(0, 1)]
		public float range;

		private Material _material;

		private float _sphereAdd;
		private float _sphereMul;

		private Color _rim;
		private Color _outline;

		void OnEnable()
		{
			//マテリアル差し替え
			Material[] materials = new Material[curtainRenderer.sharedMaterials.Length];

			for (int i = 0; i < curtainRenderer.sharedMaterials.Length; i++)
			{
				var mat = curtainRenderer.sharedMaterials[i];
				if (mat != null && mat.shader.name.Contains("CurtainCloth"))
				{
					// Reading materials rather than sharedMaterials gives this renderer its own
					// material instance, so later property writes change only this curtain.
					_material = curtainRenderer.materials[i];
					materials[i] = _material;
				}
				else
				{
					materials[i] = mat;
				}
			}

			UpdateMaterial();
		}

		void OnDisable()
		{
			//レインボー幕を削除
			CurtainRainbowManager.Instance.Release();
		}

		void OnValidate()
		{
			// Skips inspector edits made before OnEnable has found the cloth material.
			if (_material == null) return;

			UpdateMaterial();
		}

		public void UpdateMaterial()
		{
			var fromResource = GetResoruce(from);
			var toSource = GetResoruce(to);

			// Textures and cubemaps are not mixed here; both are passed, and the shader gets the
			// weight through TARGET_BLEND.
			_material.SetTexture(PropertyId.MAIN_TEXTURE, fromResource.texture);
			_material.SetTexture(PropertyId.MAIN_TEXTURE_TARGET, toSource.texture);

			_material.SetTexture(PropertyId.SPHERE_CUBE, fromResource.sphere);
			_material.SetTexture(PropertyId.SPHERE_CUBE_TARGET, toSource.sphere);

			_material.SetFloat(PropertyId.TARGET_BLEND, range);

			_material.SetFloat(PropertyId.SPHERE_ADD_RATIO, Mathf.Lerp(fromResource.sphereAdd, toSource.sphereAdd, range));
			_material.SetFloat(PropertyId.SPHERE_MUL_RATIO, Mathf.Lerp(fromResource.sphereMul, toSource.sphereMul, range));

			_material.SetColor(PropertyId.RIM_COLOR, Color.Lerp(fromResource.rim, toSource.rim, range));
			_material.SetColor(PropertyId.OUTLINE_COLOR, Color.Lerp(fromResource.outline, toSource.outline, range));
			_material.color = Color.Lerp(fromResource.color, toSource.color, range);
		}

		private Resource GetResoruce(CurtainType type)
		{
			switch (type)
			{
				case CurtainType.NORMAL: return normal;
				case CurtainType.SILVER: return silver;
				case CurtainType.GOLD: return gold;
				case CurtainType.WHITE: return white;
				case CurtainType.RAINBOW: return rainbow;
				// NONE maps to null, so UpdateMaterial must not run with NONE as from or to.
				default: return null;
			}
		}
	}
}
