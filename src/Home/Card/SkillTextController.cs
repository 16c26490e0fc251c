/*
 * Wraps a label whose text can be read and set, exposing the base sprite's four anchors so a
 * parent can position the element.
 */
using UnityEngine;

namespace Home.Card
{
    public class SkillTextController : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        private UISprite baseSprite;

        [SerializeField]
        private UILabel label;

        public string text { get { return label.text; } set { label.text = value; } }

        public UIRect.AnchorPoint leftAnchor { get { return this.baseSprite.leftAnchor; } }
        public UIRect.AnchorPoint rightAnchor { get { return this.baseSprite.rightAnchor; } }
        public UIRect.AnchorPoint topAnchor { get { return this.baseSprite.topAnchor; } }
        public UIRect.AnchorPoint bottomAnchor { get { return this.baseSprite.bottomAnchor; } }        
    }
}
