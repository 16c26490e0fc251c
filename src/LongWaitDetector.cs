/*
 * Fires onLongWait once when UICamera has reported zero input sources for detectTime seconds in a
 * row; any input restarts the count, and setting _time to -1 blocks repeats until input returns or
 * the component is re-enabled.
 */
using System;
using TalsaRa.InvokeExtension;
using UnityEngine;

public class LongWaitDetector : MonoBehaviour
{
    public System.Action onLongWait;

    public float detectTime = 1f;

    private float _time;

    private void OnEnable()
	{
		_time = 0;
	}

	private void OnDestroy()
	{
		onLongWait = null;
	}

	private void Update()
    {
		if (UICamera.CountInputSources() == 0)
        {
			if(_time >= 0)
			{
				_time += Time.deltaTime;
			}
		}
        else
        {
            _time = 0;
        }

        if(_time >= 0 && _time >= detectTime)
        {
            onLongWait.InvokeSafe();
            _time = -1;
        }
    }
}
