/*
 * Shows asset download progress as a gauge and a percentage. Progress is worked out from the
 * Evvivia download executor's executing plus queued count, measured against the largest count seen
 * since the object was enabled.
 */
using TalsaRa;
using UnityEngine;

namespace Loading
{
	/// <summary>
	/// Asset loading.
	/// </summary>
	public class AssetLoading : MonoBehaviourExtend
	{
		/// <summary>
		/// コンテナ
		/// </summary>
		[SerializeField]
		UIWidget container;

		/// <summary>
		/// ゲージ
		/// </summary>
		[SerializeField]
		UIWidget gauge;

		/// <summary>
		/// テキスト
		/// </summary>
		[SerializeField]
		UILabel downloadingText;

		/// <summary>
		/// This is filled lazily on first access through the panel property.
		/// </summary>
		UIPanel _panel;

		/// <summary>
		/// スライダー用に保持される
		/// </summary>
		int taskCount = 0;

		/// <summary>
		/// 自身のパネルを取得
		/// </summary>
		public UIPanel panel
		{
			get
			{
				if(_panel == null)
				{
					_panel = GetComponent<UIPanel>();
				}
				return _panel;
			}
		}

		/// <summary>
		/// This also raises taskCount when more work appears. For example, enabled with 10 pending
		/// and now 4 left gives (10-4)/10 = 0.6, and with nothing pending it returns 1.
		/// </summary>
		public float loadProgress
		{
			get
			{
				Evvivia.IExecutor executor = Evvivia.EvviviaManager.DownloadExecutor;
				int value = executor.ExecutingCount + executor.QueuedCount;
				if (value > taskCount)
				{
					taskCount = value;
				}

				if (value > 0)
				{
					return ((float)(taskCount - value)) / taskCount;
				}
				return 1f;
			}
		}

		void OnEnable()
		{
			Evvivia.IExecutor executor = Evvivia.EvviviaManager.DownloadExecutor;
			taskCount    = executor.ExecutingCount + executor.QueuedCount;
		}

		void Update()
		{
			// This is the remaining width in pixels. For example, a container 320 wide at progress
			// 0.6 gives round(0.4*320) = 128, and odd results are rounded down to even.
			int val = Mathf.RoundToInt((1f - loadProgress) * container.width);
			if (val % 2 == 1)
			{
				// ゲージ表示バグ回避
				val--;
			}

			// With more than 312 pixels remaining the gauge is hidden. Otherwise its right edge is
			// pulled in by the remaining width, clamped to the container.
			if (val > 312)
			{
				gauge.enabled = false;
			}
			else
			{
				gauge.enabled = true;
				gauge.rightAnchor.absolute = -Mathf.Clamp(val, 0, container.width);
				
			}

			downloadingText.text = string.Format("{0}%", Mathf.RoundToInt(loadProgress * 100f));
		}
	}
}
