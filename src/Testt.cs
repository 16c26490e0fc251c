/// <summary>
/// Empty component; attaching it does nothing.
/// </summary>
public class Testt : UnityEngine.MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
