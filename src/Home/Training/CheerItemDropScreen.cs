/*
 * Drop area for cheer item drags: a cursor sized to the drop collider shows on hover, but only
 * while the parent TrainingTopDisplay reports a drag, and hides on exit.
 */
using UnityEngine;

namespace Home.Training
{
	public class CheerItemDropScreen : MonoBehaviour
	{
		// カーソル
		[SerializeField]
		private IconSelect _cheerCursor;

		private TrainingTopDisplay _display;

		void Awake()
		{
			_cheerCursor.SetSize(new Vector2(170, 120));	// ドロップエリアのコライダーに合わせる
			_cheerCursor.transform.localPosition = new Vector3(0, 10, 0);
			_cheerCursor.gameObject.SetActive(false);

			// OnHover reads the drag flag from this parent display.
			_display = gameObject.GetComponentInParent<TrainingTopDisplay>();
		}

		/// <summary>
		/// Reparents the cursor with worldPositionStays false, so the local offset set in Awake
		/// stays relative to the new parent.
		/// </summary>
		public void Initialize(Transform parent)
		{
			_cheerCursor.transform.SetParent(parent, false);
		}

		public void OnHover()
		{
			if (_display.CheerItemDragDrop)
				_cheerCursor.gameObject.SetActive(true);
		}

		public void OnExist()
		{
			_cheerCursor.gameObject.SetActive(false);
		}
	}
}
