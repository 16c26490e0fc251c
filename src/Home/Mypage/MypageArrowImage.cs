/*
 * On each enable, moves the right and left arrows 24 units apart and back three times, at 0.5 s
 * per leg or 3 s in all, then deactivates its own object. Disabling kills the sequence, so each
 * enable restarts the arrows from the centre.
 */
using DG.Tweening;
using UnityEngine;

namespace Home.Mypage
{
	/// <summary>
	/// 矢印が少し動いている
	/// 横だけ
	/// </summary>
	public class MypageArrowImage : MonoBehaviour
	{
		private const int BOUND_TIMES = 3;

		[SerializeField]
		private GameObject _right;

		[SerializeField]
		private GameObject _left;

		private Sequence _seq;

		private const float MOVE_LENGTH = 24.0f;

		private void OnEnable()
		{
			_right.transform.localPosition = Vector3.zero;
			_left.transform.localPosition = Vector3.zero;

			_seq = DOTween.Sequence();
			for (int i = 0; i < BOUND_TIMES; ++i)
			{
				_seq.Append(_right.transform.DOLocalMove(new Vector3(MOVE_LENGTH, 0, 0), 0.5f, false).SetEase(Ease.OutSine));
				_seq.Join(_left.transform.DOLocalMove(new Vector3(-MOVE_LENGTH, 0, 0), 0.5f, false).SetEase(Ease.OutSine));

				_seq.Append(_right.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f, false).SetEase(Ease.InSine));
				_seq.Join(_left.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f, false).SetEase(Ease.InSine));
			}
			_seq.OnComplete(() =>
			{
				this.gameObject.SetActive(false);
			});
			_seq.Play();
		}

		private void OnDisable()
		{
			if (_seq != null)
			{
				_seq.Kill();
			}
			_seq = null;
		}
	}
}
