/*
 * Opens a window listing newly obtained characters and dresses, built under a given parent and
 * filled with rows from a prefab, and closes it on request.
 */
namespace Home.Gacha
{
	using UnityEngine;
	using Network;
	using System.Collections.Generic;
	using System;
	using TalsaRa;

	public class NewItemGet : MonoBehaviourExtend {
        [SerializeField] private NewItemGetContent _prefab;

        private GameObject _parent;
        private NewItemGetWindow _newWindow;

		public void OpenWindow(GameObject parent, List<string> charas, List<NewDressInfo> dresses, Action onClose)
		{
            _parent = parent;
            _newWindow = NewItemGetWindow.Create(_parent);
			_newWindow.OnCloseAction = onClose;
			_newWindow.SetContents(_prefab, charas, dresses);
            _newWindow.Open();
		}

        public void CloseWindow()
        {
			// Expects a window from OpenWindow; the reference is cleared afterwards, so each open
			// pairs with one close.
			_newWindow.Close();
			_newWindow = null;
        }
	}
}
