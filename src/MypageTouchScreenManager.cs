using UnityEngine;

/// <summary>
/// ピック判定されるオブジェクトに付与し、
/// タッチ中かどうかをisTouchedで返す
/// </summary>
public class MypageTouchScreenManager : MonoBehaviour 
{
    bool _isTouched = false;
    public bool isTouched
    {
        get;
        private set;
    }

    // Use this for initialization
    void Start () 
    {
        isTouched = false;
        _isTouched = false;
    }

    /// <summary>
    /// NGUI sends OnPress to the object hit by the touch; the state is only staged here.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            _isTouched = true;
        }
        else
        {
            _isTouched = false;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Published in LateUpdate, so every reader sees the same value for the whole of the next
        // frame.
        isTouched = _isTouched;
    }
}
