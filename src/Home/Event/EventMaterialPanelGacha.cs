/*
 * Material panel for an event with both an exchange shop and a box gacha. SetData copies icons and
 * stock counts of the event materials into the paired icon and label lists, shows the gacha
 * material and a badge with the gacha count, toggles two finished-term balloons, and for key
 * events shifts the buttons and material widgets to fixed anchor offsets. Each button click is
 * forwarded to its own handler, assigned by the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using TalsaRa.InvokeExtension;

namespace Home.Event
{
    public class EventMaterialPanelGacha : MonoBehaviour
    {
        /// <summary>
        /// Paired by index with _counts, which needs at least as many entries as this list.
        /// </summary>
        [SerializeField]
        private List<TextureAssetLoader> _materials;
        [SerializeField]
        private List<UILabel> _counts;
        [SerializeField]
        private TextureAssetLoader _materialGacha;
        [SerializeField]
        private UILabel _countGacha;
        [SerializeField]
        private DalnomexButtonBase _goExchangeButton;
        [SerializeField]
        private DalnomexButtonBase _goBoxGachaButton;
        [SerializeField]
        private GameObject _exchangeBadge;
        [SerializeField]
        private GameObject _boxGachaBadge;
        [SerializeField]
        private UILabel _gachaBadgeCount;
        [SerializeField]
        private UILabel _goBoxGachaButtonLabel;
        /// <summary>
        /// Optional; the key layout adjusts at most its first two widgets.
        /// </summary>
        [SerializeField]
        private List<UIWidget> _exchangeMaterials;
		[SerializeField]
		private EventFinishedBalloon _exchangeBalloon;
		[SerializeField]
		private EventFinishedBalloon _boxGachaBalloon;

		public System.Action GoExchangeHandler;
        public System.Action GoBoxGachaHandler;
        
        private void Start()
        {
            this._goExchangeButton.onClick = GoExchangeOnClick;
            this._goBoxGachaButton.onClick = GoBoxGachaOnClick;
        }
        
        public void SetData(EventDataInfo info, bool isKey = false)
        {
            var index = 0;
            foreach (var material in info.materials)
            {
                // Materials beyond the slots on screen are dropped; with three materials and two
                // slots only the first two are shown.
                if (index >= this._materials.Count) { break; }
                this._materials[index].LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(material.exchangeMaterialId));
                this._counts[index].text = Utility.ConvertMaterialText(material.stock);
                index++;
            }

            // With no box gacha info the gacha icon and count keep whatever they showed before.
            if (info.boxGachaInfo != null)
            {
                this._materialGacha.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(info.boxGachaInfo.exchangeMaterialId));
                this._countGacha.text = Utility.ConvertMaterialText(info.boxGachaInfo.possessionCount);
            }

            this._exchangeBadge.SetActive(info.isExchangeable);
            // The badge appears only for a positive count, e.g. a count of 3 shows the badge
            // labelled 3; zero or missing info hides it.
            if (info.boxGachaInfo != null && info.boxGachaInfo.GachaCount > 0)
            {
                this._boxGachaBadge.gameObject.SetActive(true);
                this._gachaBadgeCount.text = info.boxGachaInfo.GachaCount.ToString();
            }
            else
            {
                this._boxGachaBadge.gameObject.SetActive(false);
            }

			// Both balloons get the same term and share its finished state.
			this._exchangeBalloon.SetData (info.term);
			this._exchangeBalloon.gameObject.SetActive (info.term.IsFinished);
			this._boxGachaBalloon.SetData (info.term);
			this._boxGachaBalloon.gameObject.SetActive (info.term.IsFinished);
			if (isKey)
            {
                var exchangeButton = this._goExchangeButton.GetComponent<UIWidget>();
                exchangeButton.leftAnchor.absolute = 217;
                exchangeButton.rightAnchor.absolute = 57;
                exchangeButton.bottomAnchor.absolute = -14;
                exchangeButton.topAnchor.absolute = -1;

                var gachaButton = _goBoxGachaButton.GetComponent<UIWidget>();
                gachaButton.leftAnchor.absolute = 73;
                gachaButton.rightAnchor.absolute = -87;
                gachaButton.bottomAnchor.absolute = -14;
                gachaButton.topAnchor.absolute = -1;
                this._goBoxGachaButtonLabel.spacingX = -3;
                
                // The list may be null or short, so each index is checked before use.
                if (this._exchangeMaterials != null && this._exchangeMaterials.Count > 0)
                {
                    this._exchangeMaterials[0].leftAnchor.absolute = 11;
                    this._exchangeMaterials[0].rightAnchor.absolute = -18;
                    if (this._exchangeMaterials.Count > 1)
                    {
                        this._exchangeMaterials[1].leftAnchor.absolute = 22;
                        this._exchangeMaterials[1].rightAnchor.absolute = -7;
                    }
                }
            }
        }

        private void GoExchangeOnClick()
        {
            GoExchangeHandler.InvokeSafe();
        }

        private void GoBoxGachaOnClick()
        {
            GoBoxGachaHandler.InvokeSafe();
        }
    }
}
