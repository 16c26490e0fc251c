/*
 * A button that acts as a checkbox: setting IsChecked stores the flag and swaps the check sprite,
 * and SetBaseAnchor pins the button beside another transform.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Storymap
{
    public class StoryListFilter : DalnomexButtonBase
    {
        [SerializeField] private UISprite _checkedImg;
        private bool _isChecked;

        public bool IsChecked
        {
            set
            {
                _isChecked = value;
                // The flag is still stored when no sprite is assigned.
                if (_checkedImg != null)
                {
                    _checkedImg.spriteName = _isChecked ? "checkbox_on" : "checkbox_off";
                }
            }
            get
            {
                return _isChecked;
            }
        }

        public void SetBaseAnchor(Transform target)
        {
            var sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                // All four anchors are relative 1, the target's right and top edges, making the
                // widget 126 wide (−176 to −50) and 50 tall, from 34 to 84 above the target's top.
                sprite.leftAnchor.Set(target, 1, -176);
                sprite.rightAnchor.Set(target, 1, -50);
                sprite.bottomAnchor.Set(target, 1, 34);
                sprite.topAnchor.Set(target, 1, 84);
                sprite.ResetAndUpdateAnchors();
            }
        }
    }
}
