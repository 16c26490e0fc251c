/*
 * Fills a box showing how much of a gacha currency the player holds. The item overload shows a
 * given quantity with an item icon. The type overload reads the current holdings from user data.
 * Arena medals and tickets use the first consumption item's icon and count, while every other type
 * shows the paid and earned quartz group instead.
 */
using UnityEngine;


namespace Home.Gacha
{
  public class PossessionBox : TalsaRa.MonoBehaviourExtend
  {
    [SerializeField] TextureAssetLoader _loader = null;

    [SerializeField] UILabel _exchangeAmount = null;
    [SerializeField] GameObject _quartzGroup = null;
    [SerializeField] UILabel _paidLabel = null;
    [SerializeField] UILabel _earnedLabel = null;

    /// <summary>
    /// The quantity passes through Utility.ConvertItemMaxQuantityText before it fills the
    /// "gacha.possession.medal" text.
    /// </summary>
    public void SetPossesionInfo(string itemId, int quantity)
    {
      _loader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(itemId));
      _exchangeAmount.text = Localize.Get("gacha.possession.medal", Utility.ConvertItemMaxQuantityText(quantity));
    }

    public void SetPossesionInfo(GameEnum.GachaType type, Dalnomex.Api.ConsumptionDto consumptions)
    {
      switch (type)
      {
        case GameEnum.GachaType.ARENA:
          if (_quartzGroup != null)
            _quartzGroup.SetActive(false);
          _exchangeAmount.enabled = true;
          // Needs at least one consumption item. The icon and the count both come from entry 0.
          _loader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(consumptions.item[0].item_id));

          var arenaMedal = DalnomexDataManager.GetUser().GetUserItem(consumptions.item[0].item_id);
          // A missing user item counts as 0.
          _exchangeAmount.text = Localize.Get("gacha.possession.medal", Utility.ConvertItemMaxQuantityText(arenaMedal != null ? arenaMedal.quantity:0));
          break;
        case GameEnum.GachaType.TICKET:
          if (_quartzGroup != null)
            _quartzGroup.SetActive(false);
          _exchangeAmount.enabled = true;
          _loader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(consumptions.item[0].item_id));

          var ticket = DalnomexDataManager.GetUser().GetUserItem(consumptions.item[0].item_id);
          // Same as the arena case but with the ticket text; a missing item also counts as 0.
          _exchangeAmount.text = Localize.Get("gacha.possession.ticket", Utility.ConvertItemMaxQuantityText(ticket != null ? ticket.quantity : 0));
          break;
        default:
          //クォーツ
          if (_quartzGroup != null)
            _quartzGroup.SetActive(true);
          // The single amount label is hidden, and quartz is shown as separate paid and earned
          // values.
          _exchangeAmount.enabled = false;
          _loader.LoadAsset(DalnomexResourceDefine.Image.GetQuartzIcon());
          _paidLabel.text = DalnomexDataManager.GetUser().quartzInfo.paid.ToString();
          _earnedLabel.text = DalnomexDataManager.GetUser().quartzInfo.earned.ToString();
          break;
      }
    }
  }
}
