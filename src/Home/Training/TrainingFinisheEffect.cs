/*
 * Loads a single effect asset and plays it at a given position. Initialize loads the asset once,
 * parents the instance here at zero scale and positions it, then calls the optional callback.
 * StartEffect restarts the instance and tweens it up to full size, and StopEffect halts and hides
 * it. Destroy removes the instance so that the next Initialize loads it again. Initialize has to
 * finish before StartEffect will do anything.
 */
using System;
using System.Collections;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Home.Training
{
	public class TrainingFinisheEffect : MonoBehaviourExtend
	{
		BishamonEffect _effect;
		private AssetLoader _loader;

		private AssetLoader Loader
		{
			get
			{
				if (_loader == null)
				{
					// The loader is added on first use.
					_loader = WeakAddComponent<AssetLoader>(this);
				}
				return _loader;
			}
		}

		public float alpha
		{
			// Alpha reads and writes the w channel of ColorScale. With no effect, the getter
			// returns 1 and the setter does nothing.
			get { return _effect != null ? _effect.ColorScale.w : 1.0f; }
			set { if (_effect != null) _effect.ColorScale.w = value; }
		}

        /// <summary>
        /// エフェクト破棄
        /// </summary>
		public void Destroy()
		{
            if (_effect != null && _effect.gameObject != null)
            {
                Destroy(_effect.gameObject);
            }

            _effect = null;
		}
        
		public IEnumerator Initialize(Vector3 position, Action onFinishe = null)
		{
            if (_effect == null)
            {
                // The asset is loaded only when no instance exists yet, so repeated Initialize
                // calls reuse it.
                yield return AssetLoad();
            }

			// This runs after the load coroutine has finished, and selects the unscaled-time
			// update mode.
			_effect.updateMode = BishamonUpdateMode.UnscaledTime;
            _effect.transform.SetParent(transform);
            // Zero scale keeps the effect invisible until StartEffect tweens it.
            _effect.transform.localScale = Vector3.zero;
            _effect.transform.localPosition = position;

            onFinishe.InvokeSafe();
        }

		private IEnumerator AssetLoad()
        {
			bool finished = false;
			Loader.LoadMainAsset<GameObject>(DalnomexResourceDefine.Effect.Home.TRAINING_FINISH, (success, asset) =>
			{
                // The flag is set before the success check, so the wait ends even when loading
                // fails.
                finished = true;
                if (!success)
                {
                    return;
                }
                this._effect = GameObject.Instantiate(asset).GetComponent<BishamonEffect>();
                this._effect.resourceSpaceID = (asset.GetHashCode());
            });

			yield return new WaitUntil(() => { return finished; });
		}

        /// <summary>
        /// エフェクト再生（拡大）
        /// </summary>
		public void StartEffect()
        {
            if (_effect == null)
            {
                return;
            }

            _effect.Create();
            _effect.gameObject.SetActive(true);
            _effect.StartEffect();

            // The scale is reset first so that every start grows from nothing to 500 over 0.1
            // seconds.
            _effect.transform.localScale = Vector3.zero;
            DG.Tweening.DOTween.To(
                () => _effect.transform.localScale,
                v => _effect.transform.localScale = v,
                new Vector3(500, 500, 0),
                0.1f);
        }

        /// <summary>
        /// エフェクトを止める
        /// </summary>
        public void StopEffect()
        {
            if (_effect != null)
            {
                _effect.StopEffect();
                _effect.gameObject.SetActive(false);
            }
        }
	}
}
