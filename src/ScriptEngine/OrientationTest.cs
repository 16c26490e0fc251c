/*
 * On Awake, fills the serialized list with thirty clones of the item prefab, labelled "List Item
 * 1" to "List Item 30".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ScriptEngine {
	public class OrientationTest : MonoBehaviour {
		[SerializeField]
		UIElement _list;

		[SerializeField]
		UIElement _listItemPrefab;

		void Awake() {
			for (int i = 0; i < 30; i++) {
				UIElement iten = UIElement.Instantiate(_listItemPrefab);
				iten.GetComponentInChildren<Text>().text = "List Item " + (i + 1);
				_list.AddChild(iten);
			}
		}
	}
}
