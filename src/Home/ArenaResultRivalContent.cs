/*
 * Fills a result panel describing an arena rival. It is created from a prefab under a given
 * parent, then SetContent writes the rival's name, rank-based level text, grade name, grade icon
 * and first card thumbnail, plus an average level supplied by the caller.
 */
using UnityEngine;
using System;
using Network;
using TalsaRa.InvokeExtension;

namespace Home
{
public class ArenaResultRivalContent : TalsaRa.MonoBehaviourExtend
{
  [SerializeField]
  private GameObject cardThumbParent;

  [SerializeField]
  private UILabel userName;

  [SerializeField]
  private UILabel userLevel;

  [SerializeField]
  private UILabel userRank;

  [SerializeField]
  private TextureAssetLoader gradeTexture;

  [SerializeField]
  private UILabel rivalLevel;


  public static ArenaResultRivalContent Create(GameObject parent)
  {
    // Loads the prefab from Resources and instantiates a copy, which is reparented keeping its
    // local transform and moved onto the parent's layer.
    var obj = UnityEngine.Object.Instantiate<ArenaResultRivalContent>(Resources.Load<ArenaResultRivalContent>("Prefabs/Window/Quest/ArenaResultRivalContent"));
    obj.MoveParentWithLocalTransform(parent);
    obj.SetLayer(parent.layer);
    return obj;
  }

  public void SetContent(ArenaRivalInfo rival, int averageLevel)
  {
    userName.text = rival.name;
    // The level label is built from rival.rank, while averageLevel feeds only the separate
    // rivalLevel label below.
    userLevel.text = Localize.Get("home.quest_support.level", rival.rank);
    userRank.text = DalnomexDataManager.GetMaster().GetGradeInfo(rival.gradeId).name;
    var thumbnail = DalnomexThumbnailController.Create(this.cardThumbParent, DalnomexThumbnailController.ThumbSize.SIZE_L);
    thumbnail.SetDepth(5);
    // Only the main card of the first deck entry is shown, so rival.cards must hold at least one
    // entry or the index throws.
    thumbnail.UpdateCard(rival.cards[0].main);

    gradeTexture.LoadAsset(DalnomexResourceDefine.Image.GetArenaIcon(rival.gradeId), null);

    rivalLevel.text = Localize.Get("arena.level", averageLevel);
  }
}
}
