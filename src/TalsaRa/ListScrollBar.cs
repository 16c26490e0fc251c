/*
 * Drives a scroll bar made of a back track widget and a front thumb from two rates the list sets:
 * scaleRate sizes the thumb against the track and posRate places it. The rate setters flag a
 * change, and Update resizes the thumb only on changed frames. Update then sets the panel's alpha
 * by barType, fading with DOTween in NEED mode.
 */
using System;

using UnityEngine;
using DG.Tweening;

namespace TalsaRa {
    public class ListScrollBar : MonoBehaviour {

        /// <summary>
        /// ALWAYS keeps the bar visible, HIDE keeps it invisible, and NEED shows it while it
        /// changes or is dragged and fades it out otherwise.
        /// </summary>
        public enum BarType {
            ALWAYS,
            HIDE,
            NEED
        }

        public UIWidget scrollBarFront;
        public UIWidget scrollBarBack;

        public BarType barType;

        /// <summary>
        /// Set by the rate setters when a value differs, and reset at the end of each Update.
        /// </summary>
        private bool _changed = false;

        public int scrollBaseLength { get; set;}
        public float scrollBasePos;

        private float _posRate;
        public float posRate {
            get{
                return _posRate;
            }
            set{
                if(!_posRate.Equals(value)){
                    _changed = true;
                }
                _posRate = value;
            }
        }

        public bool isDragging { get; set; }

        private float _scaleRate;
        public float scaleRate {
            get{
                return _scaleRate;
            }
            set{
                if(!_scaleRate.Equals(value)){
                    _changed = true;
                }
                _scaleRate = value;
            }
        }

        private UIPanel _panel;
        private UIAnchor _anchor;
        public UIAnchor Anchor
        {
            // Looks up the UIAnchor on every access, adding one when none exists.
            get
            {
                _anchor = GetComponent<UIAnchor>();
                if (_anchor == null)
                {
                    _anchor = gameObject.AddComponent<UIAnchor>();
                }
                return _anchor;
            }
        }

        private void Awake()
        {
            _panel = GetComponent<UIPanel>();

            if(scrollBarBack != null){
                // The track length comes from the back widget's height at Awake.
                scrollBaseLength = scrollBarBack.height;
            }
        }

        private void Update(){

            // A NaN posRate skips the whole update, visibility included.
            if(scrollBarFront == null || scrollBarBack == null || Single.IsNaN(posRate)){
                return;
            }

            if(_changed){
                // length
                int length = scrollBarFront.height;
                Vector3 posOffset = scrollBarFront.transform.localPosition;
                // For example, a track of 400 with scaleRate 0.25 gives a thumb of 100, and
                // posRate 0.5 spreads the free 300 to put it 150 below scrollBasePos.
                length = (int)(scrollBaseLength * Mathf.Clamp(scaleRate, 0.01f, 1.0f));
                posOffset.y = scrollBasePos - (scrollBaseLength - length) * posRate;
                scrollBarFront.height = length;
                scrollBarFront.transform.localPosition = posOffset;

                length = scrollBaseLength;
                scrollBarBack.height = length;
            }

            // A thumb that fills the track, or a zero track length, hides the bar whatever barType
            // says.
            if(barType == BarType.HIDE || IsBarEnable() == false){
                _panel.alpha =0;
            }else if(barType == BarType.ALWAYS){
                _panel.alpha = 1f;
            }else if(barType == BarType.NEED){
                if(_changed || isDragging){
                    // Fades start only when no tween targets the panel, so a fade in progress is
                    // not interrupted.
                    if(_panel.alpha != 1f && DOTween.IsTweening(_panel) == false){
                        SetShow();
                    }
                }else{
                    if (DOTween.IsTweening(_panel) == false ){
                        SetHide();
                    }
                }
            }

            _changed = false;

        }

        public void SetHide(){
            DOTween.To(
                        ()=> _panel.alpha, 
                        x=> _panel.alpha = x,
                        0f, 0.2f).SetTarget(_panel);
        }

        public void SetShow(){
            DOTween.To(
                        ()=> _panel.alpha, 
                        x=> _panel.alpha = x,
                        1f, 0.2f).SetTarget(_panel);
        }

        private bool IsBarEnable(){
            if(scrollBaseLength == scrollBarFront.height || scrollBaseLength == 0) {
                return false;
            }
            return true;
        }

        private void OnEnable(){
            if(scrollBarFront != null){
                scrollBarFront.enabled = true;
            }
            if(scrollBarBack != null){
                scrollBarBack.enabled = true;
            }
        }

        private void OnDisable(){
            if (scrollBarFront != null)
            {
                scrollBarFront.enabled = false;
            }
            if (scrollBarBack != null)
            {
                scrollBarBack.enabled = false;
            }
        }
    }
}
