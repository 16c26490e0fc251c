/*
 * A MonoBehaviour whose enable, disable and VR-mode methods have empty bodies.
 */
using UnityEngine;

public class CardboardController : MonoBehaviour
{
	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public void SetVRModeEnable(bool enable)
	{
	}
}
