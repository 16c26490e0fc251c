/*
 * Flickers a map light by driving its sub sprite's alpha and scale from Perlin noise over time.
 */
using UnityEngine;
using System;

namespace Home.EndContent
{
	public class EndContentMapLoadLight : MonoBehaviour
	{
		[SerializeField] private UISprite _widget;
		[SerializeField] private UISprite _subTex;

		private float _noiseSeed1;
		private float _noiseSeed2;

		private void Awake()
		{
			_noiseSeed1 = UnityEngine.Random.Range (0.0f, 1.0f);
			_noiseSeed2 = UnityEngine.Random.Range (0.0f, 1.0f);
		}

		/// <summary>
		/// Random per-instance offsets keep lights out of step; a noise value of 0.5 gives alpha
		/// 0.5 and a scale of 1.5.
		/// </summary>
		public void Update()
		{
			float time = Time.time;

			_subTex.alpha = Mathf.PerlinNoise (0, time + _noiseSeed2);

			float scale = Mathf.PerlinNoise (0, time + _noiseSeed1);
			_subTex.transform.localScale = new Vector3 (scale, scale) * 3.0f;
		}

		public void Setup(string characterId)
        {
			// 初期化処理が必要な場合にはここでやる
        }

		public void PlayAnimation(Action callback = null)
		{
			// 演出が必要な場合、ここでやる
		}
	}
}
