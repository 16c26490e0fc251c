/*
 * Adds a LongWaitDetector to this object and logs "LongWait" when its onLongWait callback fires.
 */
using TalsaRa;
using Sandbox;
using UnityEngine;

namespace Sandbox {
	public class LongWaitTest : MonoBehaviour
	{
		void Start() {
	    	var detector = gameObject.AddComponent<LongWaitDetector>();
			detector.onLongWait = () => { 
				Debug.Log("LongWait");
			};
		}
	}
}
