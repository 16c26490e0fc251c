/*
 * Opens the bulk-sell filter window and reports the user's choice. OpenWindow stores both
 * callbacks and builds a medium window 556 high with Cancel and OK buttons and an
 * AbilitySellBulkContent. OK passes the content's filter parameter to onConfirm, and Cancel calls
 * onCancel. Either button then closes the window.
 */
using UnityEngine;

namespace Home
{
	public class AbilitySellBulkWindow : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private AbilitySellBulkContent _contentPrefab;

		private System.Action<AbilitySortParameter> _onConfirm;
		private System.Action _onCancel;

		private AbilitySellBulkContent _content;

		private DalnomexCommonWindowBase _window;

		public void OpenWindow(GameObject parent,System.Action<AbilitySortParameter> onConfirm,System.Action onCancel)
		{
			_onConfirm = onConfirm;
			_onCancel = onCancel;

			this._window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			this._window.isShowCloseButton = false;
			this._window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M,556)
			.SetTitle(Localize.Get("ability.sell.bulk.title"))
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, OnCancel)
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, OnConfirm);
			_content = Instantiate<AbilitySellBulkContent>(_contentPrefab); 
			this._window.AddContents(_content.gameObject);

			this._window.Open();
		}
			
		private void OnConfirm()
		{
			if (_onConfirm != null) {
				// The parameter is read before Close, while the window and its content are still
				// open.
				_onConfirm(_content.GetParam());
			}

			_window.Close();
		}

		private void OnCancel()
		{
			if (_onCancel != null) {
				_onCancel();
			}

			_window.Close();
		}

	}
}
