/*
 * Tints every widget in one list with a given color, and sets every widget in a second list to a
 * fixed alpha between 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Home.CardDetail
{
	public class CardDetailUIColorAttacher : MonoBehaviour
	{
		[SerializeField]
		private List<UIWidget> widgets = new List<UIWidget>();
		[SerializeField]
		private List<UIWidget> alphaWidgets = new List<UIWidget>();
		[SerializeField]
		[Range(0.0f, 1.0f)]
		private float alpha = 0.6f;

		public void Attach(Color color)
		{
			for (int i = 0; i < widgets.Count; i++)
			{
				widgets[i].color = color;
			}
			for (int i = 0; i < alphaWidgets.Count; i++)
			{
				alphaWidgets[i].alpha = alpha;
			}
		}
	}
}
