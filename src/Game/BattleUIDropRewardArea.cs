/*
 * Fills the pause screen's drop reward area: Luna rewards are summed into one label and the other
 * rewards are mapped by index onto the treasure box slots in the grid.
 */
using TalsaRa;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
  public class BattleUIDropRewardArea : MonoBehaviourExtend
  {
    [SerializeField]
    private UILabel _lunaLabel;
    [SerializeField]
    private UIGrid _dropItemsContainer;

    public void SetDrops(ICollection<BattleRewardInfo> rewards)
    {
      var items = new List<BattleRewardInfo>(rewards);
      var treasureBoxes = new List<BattleRewardInfo>();

      if (items != null)
      {
        int sum = 0;
        // nullは見ない
        foreach (var item in rewards)
        {
          if (item.IsLuna)
          {
            sum += item.quantity;
          }
          else
          {
            treasureBoxes.Add(item);
          }
        }
        _SetLunaCount(sum);
      }

      var boxes = _dropItemsContainer.GetChildList();
      // Slot i shows the i-th non-Luna reward; e.g. rewards [Luna 100, box, Luna 50, non-treasure
      // item] give label 150, slot 0 the box, slot 1 hidden because its item is not a treasure,
      // and every slot past the list hidden.
      for (int i = 0; i < boxes.Count; i++)
      {
        var config = boxes[i].GetComponent<TreasureBox>();
        if (config == null)
        {
          continue;
        }

        if (i >= treasureBoxes.Count)
        {
          config.HideImmediate();
          continue;
        }

        var target = treasureBoxes[i];
        if (target == null || !target.IsTreasure)
        {
          config.HideImmediate();
          continue;
        }

        config.SetRarity(target.rarity);
        config.ShowImmediate();
      }
    }

    private void _SetLunaCount(int luna)
    {
      _lunaLabel.text = Utility.ConvertLunaText(luna);
      _lunaLabel.ProcessText();
      _lunaLabel.UpdateAnchors();
    }
  }
}
