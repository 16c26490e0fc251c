/*
 * Plays a curtain prop's Animator clip chosen by motion type and recolours its cloth through the
 * CurtainChanger on the same object. In DRESS_CHANGE mode, Update caches the layer 0 state and
 * freezes the animator once the out state begins. Hide then resumes it and plays a sound, and
 * Update destroys the object when the out clip finishes. StandByChangeMaterial waits and then
 * calls ChangeMaterial once or twice; each call fades through white into the new type.
 */
using System.Collections;
using UnityEngine;

using DG.Tweening;

using static Dalnomex.ResourceDefine;

namespace Home
{
	public class CurtainController : MonoBehaviour
	{
		/// <summary>
		/// Seconds; the second change comes 4.4 - 2.6 = 1.8 s after the first.
		/// </summary>
		private const float FIRST_MATERIAL_CHANGE_TIME = 2.6f;
		private const float SECOND_MATERIAL_CHANGE_TIME = 4.4f;
		private const float COLOR_CHANGE_TIME = 0.5f;
		private const float HIDE_SE_TIME = 0.1f;

		[SerializeField]
		private GameObject _curtainPart;
		[SerializeField]
		private GameObject _basePart;

		public System.Action onAutoDestroy;

		private CurtainChanger _changer;
		private Animator _animator;

		private MotionType _motionType;
		/// <summary>
		/// Reads the cached state, which Update refreshes only in DRESS_CHANGE mode; in other modes
		/// it stays at its default.
		/// </summary>
		public bool isHiding { get { return _stateInfo.IsName("DressChangeIn"); } }
		
		private AnimatorStateInfo _stateInfo;
		private int curtainOutHash;
		/// <summary>
		/// Set by Hide; Update destroys the object only after this is true.
		/// </summary>
		private bool _isHide;
		/// <summary>
		/// Makes the freeze happen only once, so the speed of 1 set by Hide is not undone.
		/// </summary>
		private bool _startHideMotion;

		/// <summary>
		/// モーションタイプ
		/// </summary>
		public enum MotionType
		{
			NONE = 0,	//ノーマルモーションなし
			DRESS_CHANGE,	//着て脱ぐ
			GACHA_SINGLE,	//シングルガチャ
			GACHA_SPECIAL,	//シングルガチャ特殊
			GACHA_MULTIPLE //マルチガチャ
		}

		private void Awake()
		{
			_changer = GetComponent<CurtainChanger>();
			_startHideMotion = false;
			_motionType = MotionType.NONE;
		}

		/// <summary>
		/// モーションを設定
		/// </summary>
		/// <param name="motionType"></param>
		public void SetUpMotion(MotionType motionType)
		{
			// Update uses _animator only in DRESS_CHANGE mode, which only this method sets, so it
			// must run before hiding can work.
			_animator = GetComponent<Animator>();
			_motionType = motionType;
			switch (motionType)
			{
				//よろいタイプ：最初から見えている状態
				case MotionType.DRESS_CHANGE:
					
					_animator.Play("DressChangeIn");
					curtainOutHash = Animator.StringToHash("DressChangeOut");
					_isHide = false;
					break;

				// シングル
				case MotionType.GACHA_SINGLE:
					_animator.Play("GachaOnce");
					break;

				// シングル特殊
				case MotionType.GACHA_SPECIAL:
					_animator.Play("GachaSpecial");
					break;

				// マルチ
				case MotionType.GACHA_MULTIPLE:
					_animator.Play("GachaMultipleIn");
					break;

				default:
					break;
			}
		}

		private void Update()
		{
			if(_motionType == MotionType.DRESS_CHANGE)
			{
				_stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
				//脱いだとき
				if (_isHide && _stateInfo.shortNameHash == curtainOutHash && _stateInfo.normalizedTime >= 1.0f)
				{
					if (onAutoDestroy != null)
					{
						onAutoDestroy();
					}
					Destroy(this.gameObject);
				}

				//脱ぐアニメーション中の場合、アニメーション再生を止める
				if (!_startHideMotion && _stateInfo.shortNameHash == curtainOutHash)
				{
					_animator.speed = 0;
					_startHideMotion = true;
				}
			}
		}

		/// <summary>
		/// 幕を脱ぐ処理
		/// </summary>
		/// <returns></returns>
		public IEnumerator Hide( System.Action hideStartProcess = null)
		{
			if (_motionType != MotionType.DRESS_CHANGE)
			{
				yield break;
			}

			_isHide = true;
			// Lets Update run at least once so _stateInfo is current before the wait below reads
			// it.
			yield return 0;
			
			//脱ぐ状態になるまで待つ
			yield return new WaitWhile(() => _stateInfo.shortNameHash != curtainOutHash);
			StartCoroutine(_PlayHideSE());

			//脱ぎ処理がスタートするタイミングを通知
			yield return new WaitForSeconds(HIDE_SE_TIME);
			_animator.speed = 1;
			if (hideStartProcess != null)
			{
				hideStartProcess();
			}
		}

		/// <summary>
		/// 脱ぐSEの再生
		/// </summary>
		/// <returns></returns>
		private IEnumerator _PlayHideSE()
		{
			//少し待ってでルームのお着替え音を鳴らす
			yield return new WaitForSeconds(HIDE_SE_TIME);
			TalsaRa.SoundManager.PlaySE(SE.Common.GROUP_NAME, SE.Common.DRESS);
		}

		/// <summary>
		/// カーテン消し
		/// </summary>
		public void RemoveCurtainPart()
		{
			_curtainPart.SetActive(false);
		}

		/// <summary>
		/// 壇消し
		/// </summary>
		public void RemoveBasePart()
		{
			_basePart.SetActive(false);
		}

		/// <summary>
		/// 待機後に幕のマテリアルを切り替える
		/// </summary>
		/// <returns></returns>
		public IEnumerator StandByChangeMaterial(Home.CurtainTypeSet typeSet, bool playSE , float waitTime = 0f)
		{
			if (waitTime > 0f)
			{
				yield return new WaitForSeconds(waitTime);
			}
			else
			{
				yield return new WaitForSeconds(FIRST_MATERIAL_CHANGE_TIME);
			}
			// A destroyed Unity component compares equal to null, so this stops if the curtain was
			// destroyed during the wait.
			if(this == null) yield break;

			if (playSE)
			{
				// The sound waits COLOR_CHANGE_TIME, the length of the first tween, so it plays as
				// the cloth turns fully white.
				StartCoroutine(_StandByColorChangeSE());
			}
			// The first change always starts from NORMAL.
			ChangeMaterial(CurtainChanger.CurtainType.NORMAL, typeSet.firstType);

			if (CurtainChanger.CurtainType.NONE != typeSet.secondType)
			{
				yield return new WaitForSeconds(SECOND_MATERIAL_CHANGE_TIME - FIRST_MATERIAL_CHANGE_TIME);
				if (this == null) yield break;

				if (playSE)
				{
					StartCoroutine(_StandByColorChangeSE());
				}

				ChangeMaterial(typeSet.firstType, typeSet.secondType);
			}
		}

		/// <summary>
		/// 色が変わるタイミングで
		/// </summary>
		/// <returns></returns>
		private IEnumerator _StandByColorChangeSE()
		{
			//色が変わるタイミングを合わせるため、カーテンの捲れを待つ
			yield return new WaitForSeconds(COLOR_CHANGE_TIME);
			//色が変わるタイミングで
			TalsaRa.SoundManager.PlaySE(SE.Common.GROUP_NAME, SE.Common.GACHA03);
		}


		/// <summary>
		/// マテリアルの切り替え
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		public void ChangeMaterial(CurtainChanger.CurtainType from, CurtainChanger.CurtainType to)
		{
			// Each change goes through WHITE. For example, NORMAL to GOLD: range tweens 0 to 1
			// over 0.5 s (normal to white). The callback then sets from to GOLD while range is 1,
			// so the cloth still shows white. Finally range tweens 1 to 0 over 0.5 s, revealing
			// gold.
			_changer.from = from;
			_changer.to = CurtainChanger.CurtainType.WHITE;
			_changer.range = 0f;

			_changer.UpdateMaterial();

			var seq = DOTween.Sequence();

			seq.Append(
				DOTween.To(
					() => _changer.range,
					(x) =>
					{
						_changer.range = x;
						_changer.UpdateMaterial();
					},
					1.0f, COLOR_CHANGE_TIME
				).SetEase(Ease.Linear)
			);

			seq.AppendCallback(() =>
			{
				_changer.from = to;
				_changer.to = CurtainChanger.CurtainType.WHITE;
				_changer.UpdateMaterial();
			});

			seq.Append(
				DOTween.To(
					() => _changer.range,
					(x) =>
					{
						_changer.range = x;
						_changer.UpdateMaterial();
					},
					0, COLOR_CHANGE_TIME
				).SetEase(Ease.Linear)
			);

			seq.Play();
		}
	}
}
