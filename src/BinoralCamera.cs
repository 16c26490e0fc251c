/*
 * Turns the device gyroscope into camera rotation. Start keeps the screen from sleeping, enables
 * the gyro only when the system reports one, and enables the compass. Update then copies the
 * remapped attitude onto the transform each frame, but only when a gyro was obtained.
 */
using UnityEngine;

public class BinoralCamera : MonoBehaviour
{
    public bool emulateMouseInEditor = true;
    public RotationAxes axes = RotationAxes.MouseXAndY;

    private float q0, q1, q2, q3;
    private float m0, m1, m2;
    private string errormessage;
    private Gyroscope gyro;
    private Compass compass;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (SystemInfo.supportsGyroscope)
        {
            gyro = Input.gyro;
            gyro.enabled = true;
        }
        compass = Input.compass;
        compass.enabled = true;
    }

    void Update()
    {
        if (gyro != null)
        {
            Quaternion o = gyro.attitude;
            // Negates x and swaps y with z while negating them, keeping w; for example, attitude
            // (0.1, 0.2, 0.3, 0.9) becomes (-0.1, -0.3, -0.2, 0.9).
            Quaternion r = new Quaternion(-o.x, -o.z, -o.y, o.w);
            transform.rotation = r;
        }
    }
   
    public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
}
