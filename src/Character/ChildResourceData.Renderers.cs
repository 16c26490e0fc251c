using System.Collections.Generic;
using UnityEngine;

namespace Character
{
	public partial class ChildResourceData
	{
		/// <summary>
		/// Shows or hides every renderer of the list; missing renderers are passed over.
		/// </summary>
		protected static void _SetActiveRenderers(List<Renderer> renderers, bool isActive)
		{
			if (renderers == null)
			{
				return;
			}
			for (int i = 0; i < renderers.Count; i++)
			{
				if (renderers[i] != null)
				{
					renderers[i].enabled = isActive;
				}
			}
		}
	}
}
