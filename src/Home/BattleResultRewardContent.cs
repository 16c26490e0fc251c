/*
 * Shows a battle reward result by handing the reward type and the first reward to a reward module.
 * It also toggles a notice line, which resizes the widget holding it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;
using TalsaRa.InvokeExtension;
using Dalnomex.Api;

namespace Home
{
public class BattleResultRewardContent : TalsaRa.MonoBehaviourExtend
{
  [SerializeField]
  private BattleResultRewardModule rewardModule;

  [SerializeField]
  private UILabel _notiLabel;

  [SerializeField]
  private UIWidget _notiWidget;

  public static BattleResultRewardContent Create(GameObject parent)
  {
    var obj = UnityEngine.Object.Instantiate<BattleResultRewardContent>(Resources.Load<BattleResultRewardContent>("Prefabs/Window/Quest/BattleResultRewardContent"));
    obj.MoveParentWithLocalTransform(parent);
    obj.SetLayer(parent.layer);
    return obj;
  }

  public void SetContent(BattleResultRewardWindow.BattleResultRewardType type, List<RewardDto> rewards)
  {
    // Only rewards[0] is used, so an empty list throws here.
    rewardModule.Setup(type, rewards[0]);
  }

  public void SetNotiActive(bool active)
  {
    _notiLabel.enabled = active;
    // With the notice shown the widget is 70 tall; hidden, it shrinks to 14, so anything anchored
    // to it moves up.
    _notiWidget.height = active ? 70 : 14;
  }
}
}
