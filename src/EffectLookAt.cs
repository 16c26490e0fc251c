/*
 * After each frame's Update, turns this object to face target whenever target is set.
 */
using UnityEngine;

public class EffectLookAt : MonoBehaviour
{
	public Transform target;

	private void LateUpdate()
	{
		if (target != null)
		{
			base.transform.LookAt(target);
		}
	}
}
