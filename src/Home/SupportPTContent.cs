/*
 * Builds the body of the support point window from a Network.SupportPTInfo. Create instantiates
 * the prefab, attaches it under the parent on the parent's layer and fills the labels. Awake
 * separately starts an asynchronous load of the icon texture, and OnDestroy detaches that texture.
 */
using System;
using UnityEngine;

namespace Home {
    public class SupportPTContent : TalsaRa.MonoBehaviourExtend {
        private static readonly string _PREFAB_PATH = "Prefabs/Window/SupportPT/SupportPTContent";

        [SerializeField] private UILabel _gainCountLbl;
        [SerializeField] private UILabel _gainPointLbl;
        [SerializeField] private UILabel _alertLbl;
        [SerializeField] private UITexture _supportPTTex;
        #region - LifeCycle -
        private void Awake() {
            _LoadAndSetSupportPTImage();
        }

        private void OnDestroy() {
            // Clearing mainTexture on destroy detaches the loaded icon from the widget.
            if( _supportPTTex != null && _supportPTTex.mainTexture != null ) {
                _supportPTTex.mainTexture = null;
            }
        }
        #endregion
        private void _LoadAndSetSupportPTImage() {
            TalsaRa.AssetLoader loader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            // The texture is assigned only when the load reports success; on failure _supportPTTex
            // keeps what the prefab gave it.
            loader.LoadMainAsset<Texture2D>( DalnomexResourceDefine.Image.GetSupportPTIcon(), (isSuccess, texture) => {
                if( isSuccess ) {
                    _supportPTTex.mainTexture = texture;
                }
            } );
        }
        public static SupportPTContent Create(GameObject parent, Network.SupportPTInfo info) {
            SupportPTContent supportPtContent = UnityEngine.Object.Instantiate( Resources.Load<SupportPTContent>( _PREFAB_PATH ) );

            supportPtContent.AddChildWithLocalTransform( supportPtContent.gameObject, parent );
            supportPtContent.SetLayer( parent.layer );

            supportPtContent._Initialize( info );

            return (supportPtContent);
        }

        private void _Initialize(Network.SupportPTInfo info) {
            _gainCountLbl.text = Localize.Get( "support_pt.gain_count", info.count );
            _gainPointLbl.text = _GenerateGainPointMessage( info );
            // The warning label is visible only while the point total has overflowed.
            _alertLbl.gameObject.SetActive( info.isOverflow );
        }

        private string _GenerateGainPointMessage(Network.SupportPTInfo info) {
            // Overflow with a positive gain shows current and gained points in the overflow text;
            // overflow with zero or negative gain shows only the current points in the max text;
            // otherwise the default text gets both values.
            if( info.isOverflow ) {
                if( info.gainPoint > 0 ) {
                    return Localize.Get( "support_pt.over_flow.gain_point", info.currentPoint, info.gainPoint );
                } else {
                    return Localize.Get( "support_pt.max.gain_point", info.currentPoint );
                }
            } else {
                return Localize.Get( "support_pt.default.gain_point", info.currentPoint, info.gainPoint );
            }
        }
    }
}
