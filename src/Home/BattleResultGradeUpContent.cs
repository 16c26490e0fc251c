/*
 * Shows a grade-up result: the new grade's name and emblem, plus a small reward thumbnail for each
 * reward, placed in the matching slot of rewardBases.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;
using TalsaRa.InvokeExtension;
using Dalnomex.Api;

namespace Home
{
public class BattleResultGradeUpContent : TalsaRa.MonoBehaviourExtend
{
  [SerializeField]
  private UILabel gradeLabel;

  [SerializeField]
  private TextureAssetLoader gradeTexture;

  [SerializeField]
  private List<GameObject> rewardBases;

  public static BattleResultGradeUpContent Create(GameObject parent)
  {
    var obj = UnityEngine.Object.Instantiate<BattleResultGradeUpContent>(Resources.Load<BattleResultGradeUpContent>("Prefabs/Window/Quest/BattleResultGradeUpContent"));
    obj.MoveParentWithLocalTransform(parent);
    obj.SetLayer(parent.layer);
    return obj;
  }

  public void SetContent(GradeInfo grade, List<RewardDto> rewards)
  {
    gradeLabel.text = grade.name;

    gradeTexture.LoadAsset(DalnomexResourceDefine.Image.GetGradeEmblem(grade.gradeId), null);

    // Rewards map to slots by index, so rewards.Count must not exceed rewardBases.Count. Three
    // rewards use rewardBases[0..2]; a fourth reward with only three slots would throw on
    // rewardBases[3].
    for (int i = 0; i < rewards.Count; i ++)
    {
      // A thumbnail is created on every call, and no earlier one is removed here.
      var thumbnail = DalnomexThumbnailController.Create(rewardBases[i], DalnomexThumbnailController.ThumbSize.SIZE_S);
      thumbnail.SetDepth(4);
      thumbnail.UpdateReward(rewards[i]);
      thumbnail.UpdateRewardExpand(rewards[i]);
    }
  }
}
}
