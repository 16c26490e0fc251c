using UnityEngine;

namespace CSwing
{
	/// <summary>
	/// C-Swing chain: sits on a dynamic bone and links it to another dynamic bone, so the segment
	/// between their parents collides too. radius is in millimetres; 0 turns the link off.
	/// </summary>
	public class CSwingChain : MonoBehaviour
	{
		public CSwingDynamicBone bone;

		public float radius;
	}
}
