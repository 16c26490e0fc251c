using UnityEngine;
using System;

public class TimeTest : MonoBehaviour {

    string time = "1482134400000";

	// Use this for initialization
	void Start () {
	    // Dividing the millisecond value by 1000 gives whole seconds.
	    Debug.Log( long.Parse( time ) / 1000 );

        // The base time is the Unix epoch in UTC, so the logged time is in UTC.
        var now = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        now = now.AddSeconds(1482134400);
        Debug.Log(now);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
