/*
 * Fades an empty-list notice in and out. status holds the target state, so Show and Hide return
 * early when it already matches. Every change kills the running tween first, so the latest call
 * wins. The sprite and label are switched on before the fade-in, and switched off only when the
 * fade-out ends.
 */
using DG.Tweening;
using UnityEngine;

namespace Home.Mission
{
	public class MissionListEmptyController : MonoBehaviour
	{
		private const float ACTIVE_DURATION = 0.15f;
		private const float INACTIVE_DURATION = 0.05f;

		[SerializeField]
		private MissionDisplay missionDisplay;
		[SerializeField]
		private UIWidget rootWidget;
		[SerializeField]
		private UISprite baseSprite;
		[SerializeField]
		private UILabel textLabel;

		private Sequence seq = null;
		/// <summary>
		/// Changes at once, not when a tween finishes, so it never lags a tween that is still
		/// running.
		/// </summary>
		private bool status;

		private void Kill()
		{
			if (seq != null)
			{
				seq.Kill();
				seq = null;
			}
		}

		/// <summary>
		/// ステータスを設定する(すぐに反映させる)
		/// </summary>
		/// <param name="status">Status.</param>
		public void SetStatus(bool status)
		{
			this.status = status;
			// Applies immediately; any running tween is stopped and rootWidget alpha is set to match.
			Kill();
			rootWidget.alpha = status ? 1f : 0f;
			baseSprite.enabled = textLabel.enabled = status;
		}

		/// <summary>
		/// 非表示にする
		/// </summary>
		public void Hide()
		{
			if (!status)
			{
				return;
			}

			status = false;
			Kill();

			seq = DOTween.Sequence();
			seq.Append(DOTween.To(() => rootWidget.alpha, a => rootWidget.alpha = a, 0f, INACTIVE_DURATION));

			seq.AppendCallback(() =>
			{
				baseSprite.enabled = textLabel.enabled = false;
			});

			seq.Play();
		}

		/// <summary>
		/// 表示する
		/// </summary>
		public void Show()
		{
			if (status)
			{
				return;
			}

			status = true;
			Kill();

			baseSprite.enabled = textLabel.enabled = true;
			rootWidget.alpha = 0f;

			seq = DOTween.Sequence();
			seq.Append(DOTween.To(() => rootWidget.alpha, a => rootWidget.alpha = a, 1f, ACTIVE_DURATION));

			seq.Play();
		}

		/// <summary>
		/// 指定したリストに合わせて位置調整する
		/// </summary>
		/// <param name="listAreaRect">List area rect.</param>
		public void ResetPosition(Rect listAreaRect)
		{
			// Centres the notice vertically on the list rectangle, with x and z set to zero.
			rootWidget.transform.localPosition = new Vector3(0f, listAreaRect.center.y, 0f);
		}
	}
}
