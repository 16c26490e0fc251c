using UnityEngine;
using DG.Tweening;


namespace Home.Gacha
{
  /// <summary>
  /// Places the left and right arrows at set start positions and runs a shared bouncing sequence on
  /// them.
  /// </summary>
  public class ArrowAnimation : MonoBehaviour
  {
    /// <summary>
    /// 左矢印ボタン
    /// </summary>
    public DalnomexButtonBase moveLeftArrow;

    /// <summary>
    /// 右矢印ボタン
    /// </summary>
    public DalnomexButtonBase moveRightArrow;

    //アニメーション---------------------------------
    /// <summary>
    /// アニメーションシーケンス
    /// </summary>
    Sequence moveArrowSeq;
    
    /// <summary>
    /// 矢印のアニメーション時間
    /// </summary>
    public float anim_duration = 0.4f;

    /// <summary>
    /// 矢印のアニメーション幅
    /// </summary>
    public float anim_width = 20.0f;

    /// <summary>
    /// 矢印位置
    /// </summary>
    public float arrow_position = 5;

    /// <summary>
    /// 左矢印の位置
    /// </summary>
    private Vector3 moveLeftArrowPos = Vector3.zero;

    /// <summary>
    /// 右矢印の位置
    /// </summary>
    private Vector3 moveRightArrowPos = Vector3.zero;


    /// <summary>
    /// スタート位置を決める
    /// </summary>
    /// <param name="arrowPos"></param>
    public void SetStartPosition(float arrowPos)
    {
      // Mirrored around zero, for example arrowPos 5 puts the arrows at x -5 and x 5.
      moveLeftArrowPos = new Vector3(-1.0f * arrowPos, 0.0f, 0.0f);
      moveRightArrowPos = new Vector3(arrowPos, 0.0f, 0.0f);
    }

    /// <summary>
    /// スタート位置を決める
    /// </summary>
    /// <param name="arrowLPos"></param>
    /// <param name="arrowRPos"></param>
    public void SetStartPosition(float arrowLPos, float arrowRPos)
    {
      moveLeftArrowPos = new Vector3(arrowLPos, 0.0f, 0.0f);
      moveRightArrowPos = new Vector3(arrowRPos, 0.0f, 0.0f);      
    }

    /// <summary>
    ///  スタート位置を決める
    /// </summary>
    /// <param name="arrowLPos"></param>
    /// <param name="arrowRPos"></param>
    public void SetStartPosition(Vector3 arrowLPos, Vector3 arrowRPos)
    {
      moveLeftArrowPos = arrowLPos;
      moveRightArrowPos = arrowRPos;
    }

    /// <summary>
    /// 矢印を動かし始める
    /// </summary>
    public void StartAnimation()
    {
      // Reset both arrows to their start positions before building the sequence, so a restart does
      // not begin from a mid-bounce offset.
      KillAnimation();
      moveLeftArrow.SetLocalPosition(moveLeftArrowPos);
      moveRightArrow.SetLocalPosition(moveRightArrowPos);
      moveArrowSeq = DalnomexCommonAnimation.ArrowAnim(moveLeftArrow.transform, moveRightArrow.transform, -1);
      moveArrowSeq.Play();
    }

    /// <summary>
    /// 矢印アニメーションを終了させる
    /// </summary>
    public void KillAnimation()
    {
      // Safe to call before StartAnimation; Kill stops the sequence but keeps the reference.
      if(moveArrowSeq != null)
        moveArrowSeq.Kill();
    }
  }
}
