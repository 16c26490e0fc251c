/*
 * Fills the login bonus get panel: three labels from the given strings, and a medium-size
 * thumbnail for one reward.
 */
using UnityEngine;

using TalsaRa;

public class LoginbonusGetContent : MonoBehaviourExtend {

    [SerializeField] private UIWidget _bonusThumbWidget = null;
    [SerializeField] private UILabel _loginbonusLbl = null;
    [SerializeField] private UILabel _bonusNameLbl = null;
    [SerializeField] private UILabel _noticeLbl = null;

    public void UpdateBonusGetContent(string loginbonusTxt,string bonusNameTxt,string noticeTxt)
    {
        _loginbonusLbl.text = loginbonusTxt;
        _bonusNameLbl.text = bonusNameTxt;
        _noticeLbl.text = noticeTxt;
    }

    public void UpdateBonusGetThumb(Dalnomex.Api.RewardDto reward)
    {
        // Each call creates a new thumbnail under the widget, with its background on and its depth
        // set to 3.
        DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(_bonusThumbWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
        thumb.ActiveBackground(true);
        thumb.UpdateReward(reward);
        thumb.SetDepth(3);
    }
}
