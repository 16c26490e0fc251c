/*
 * Places a small icon for each registered training slot in a horizontal row under this object, and
 * destroys those icons on request.
 */
using System.Collections.Generic;

using UnityEngine;

using TalsaRa;
using Network;

namespace Home.Training {
	public class NowTrainingIconList : MonoBehaviour
	{
		[SerializeField] private TrainingCharacterIcon _iconPrefab;

		private List<TrainingCharacterIcon> _list = new List<TrainingCharacterIcon>();

		/// <summary>初期化</summary>
		/// <param name="list"></param>
		public void Initialize(List<TrainingStatus> list)
		{
			// Icons start at x = -20 and step by 40, so three icons sit at -20, 20 and 60.
			var posX = -20.0f;
			foreach (var data in list.FindAll(data => data.isRegistered))
			{
				var icon = Instantiate(_iconPrefab);
				icon.Initialize(transform, data.CharacterId);
				icon.SetSmall(new Vector3(posX, 3.0f, 0.0f));
				posX += 40.0f;
				_list.Add(icon);
			}
		}

		public void Destroy()
		{
			foreach (var icon in _list)
			{
				if (icon != null && icon.gameObject != null)
				{
					Destroy(icon.gameObject);
				}
			}
			_list.Clear();
		}
	}
}
