// Stands in for the EasyMovieTexture video player (MediaPlayerCtrl). No video is decoded or drawn; the player
// keeps its file name and state, and Resize fits the objects it draws on to the video's size once one is known.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    public string m_strFileName;
    public GameObject[] m_TargetMaterial;
    public bool m_bFullScreen;
    public bool m_bLoop;
    public bool m_bAutoPlay = true;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    int videoWidth;
    int videoHeight;

    public MEDIAPLAYER_STATE GetCurrentState() { return state; }
    public int GetVideoWidth() { return videoWidth; }
    public int GetVideoHeight() { return videoHeight; }

    /// <summary>Scales the target objects to the video's aspect (height kept); with no video size known, nothing changes.</summary>
    public void Resize()
    {
        if (videoWidth <= 0 || videoHeight <= 0 || m_TargetMaterial == null) return;
        float aspect = (float)videoWidth / videoHeight;
        foreach (GameObject target in m_TargetMaterial)
        {
            if (target == null) continue;
            Vector3 s = target.transform.localScale;
            target.transform.localScale = new Vector3(s.y * aspect, s.y, s.z);
        }
    }
}
