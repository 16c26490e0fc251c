/*
 * Builds the VR announcement panel from a prefab in Resources and attaches it under a given parent
 * with that parent's layer. When the object is instantiated, Awake starts loading the banner
 * texture and sets the localization key for the attention text. Create is the only entry point
 * shown, and it returns the component so callers can keep a reference.
 */
namespace Home.Mypage
{
    /// <summary>
    /// マイページVR告知コンテンツ.
    /// </summary>
    public class MypageVRContent : TalsaRa.MonoBehaviourExtend
    {
        private static readonly string IMAGE_PATH = "img_ui_banner_vr-lounge";
        [UnityEngine.SerializeField]
        private TextureAssetLoader _textureLoader;
        [UnityEngine.SerializeField]
        private UILocalize _attentionLocalize;

        /// <summary>
        /// MypageVRContentのプレファブを生成し、指定のパスGameObjectにペアレント設定する.
        /// </summary>
        /// <param name="parent">親GameObject</param>
        /// <returns>MypageVRContent</returns>
        public static MypageVRContent Create(UnityEngine.GameObject parent)
        {
            var prefab = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Window/Mypage/MypageVRContent")) as UnityEngine.GameObject;
            var script = prefab.GetComponent<MypageVRContent>();
            script.MoveParentWithLocalTransform(parent);
            script.SetLayer(parent.layer);
            return script;
        }

        private void Awake()
        {
            _textureLoader.LoadAsset(IMAGE_PATH, null);
            _attentionLocalize.key = "mypage.popup.vr_attention";
        }
    }
}
