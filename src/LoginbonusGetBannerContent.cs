/*
 * Loads the login bonus banner from GameDefine.LOGINBONUS_BANNER_URL when the component wakes and
 * shows it on a UITexture. Any texture it replaces is destroyed, and the held texture is also
 * destroyed when the object is destroyed.
 */
using UnityEngine;
using System.Collections;

using TalsaRa;

public class LoginbonusGetBannerContent : MonoBehaviourExtend {

    [SerializeField] private UITexture _bannerUITex;
    private Texture2D _tex = null;

    private void Awake()
    {
        //-----------------------------------------------------
        //      バナーの取得
        //-----------------------------------------------------
        StartCoroutine(_LoadBanner());
    }

    private void OnDestroy()
    {
        if (_tex != null)
        {
            Destroy(_tex);
            _tex = null;
        }
    }

    private IEnumerator _LoadBanner()
    {
        string BANNER_TEXTURE_URL = GameDefine.LOGINBONUS_BANNER_URL;

        // An empty or null URL ends loading without requesting an image.
        if (string.IsNullOrEmpty(BANNER_TEXTURE_URL))
        {
            if(_tex != null)
                Destroy(_tex);
            yield break;
        }
        yield return StartCoroutine(DalnomexBannerUtility.LoadImage(BANNER_TEXTURE_URL,_UpdateBannerTexture));
    }

    private void _UpdateBannerTexture(Texture2D texture, bool success)
    {
        // The previous texture is destroyed before the new one is stored and assigned to the
        // UITexture.
        if(_tex != null)
            Destroy(_tex);
        _tex = texture;
        _bannerUITex.mainTexture = _tex;
    }
}
