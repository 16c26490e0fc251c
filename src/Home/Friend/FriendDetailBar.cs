/*
 * Bar above a friend list showing a caption and a value text, refreshed through UpdateDetailTxt.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Friend
{
    public class FriendDetailBar : ContentsBase
    {
        [SerializeField]
        UILabel _detailLabel;

        [SerializeField]
        UILabel _detailValLabel;

        [SerializeField]
        DalnomexButtonBase _detailButton;

        public virtual void UpdateDetailTxt(string localizeTxt, string valueTxt)
        {
            _detailLabel.text = localizeTxt;
            _detailValLabel.text = valueTxt;
            // Sizes the caption to its rendered text plus 10, so text printed 120 wide gets a
            // right anchor of 130.
            _detailLabel.rightAnchor.absolute = (int)_detailLabel.printedSize.x + 10;
        }
    }
}
