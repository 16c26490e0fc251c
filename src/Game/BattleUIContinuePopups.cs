/*
 * Runs the battle continue dialog chain and records whether the player chose to continue.
 * PopupSequence repeats _ContinuePopups until one pass sets _result to DROPOUT or CONTINUE. A pass
 * that ends any other way leaves SELECTING, so the chain starts again with freshly read user
 * quartz: cancelling the final confirm, declining the drop-out confirm, or going through the
 * quartz-short shop path. Callers read HasContinueRequest after the sequence finishes.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Game
{
  public class BattleUIContinuePopups : MonoBehaviourExtend
  {
    private enum ContinueConfirmResult
    {
      SELECTING,
      DROPOUT,
      CONTINUE,
    }

    /// <summary>
    /// Optional stage ID; when it names a BIG_BOSS stage, the final confirm message gets an extra
    /// paragraph.
    /// </summary>
    public string targetStageId;

    public Home.UseQuartzWindow useQuartzWindowPrefab;

    private ContinueConfirmResult _result;

    public bool HasContinueRequest
    {
      get { return _result == ContinueConfirmResult.CONTINUE; }
    }

    public int ContinuePrice { get; private set; }

    public BuyMyCardConfirmWindow _buyMyCardConfirmPopup;

    private static string _PREFAB_PATH = "Prefabs/Window/BattleUIContinuePopups";

    /// <summary>
    /// Loads the prefab from Resources, instantiates it under parent keeping local transform
    /// values, and stores stageId for the final confirm message.
    /// </summary>
    public static BattleUIContinuePopups Create(GameObject parent, string stageId = null)
    {
      var resource = Resources.Load<BattleUIContinuePopups>(_PREFAB_PATH);
      var instance = Instantiate(resource);
      instance.MoveParentWithLocalTransform(parent);
      instance.targetStageId = stageId;
      return instance;
    }

    public IEnumerator PopupSequence(string battleToken)
    {
      _result = ContinueConfirmResult.SELECTING;
      // The price is read again on each pass, so every retry uses the current
      // BattleDefine.ContinuePrice.
      while (_result == ContinueConfirmResult.SELECTING)
      {
        yield return StartCoroutine(_ContinuePopups(BattleDefine.ContinuePrice));
      }
    }

    private IEnumerator _ContinuePopups(int price)
    {
      var user = DalnomexDataManager.GetUser();
      var userQuartzInfo = user.quartzInfo;

      // Without quartz info no price check is possible, so the sequence ends as a drop-out instead
      // of looping.
      if (userQuartzInfo == null)
      {
        Debug.LogError("userQuartzInfo == null");
        _result = ContinueConfirmResult.DROPOUT;
        yield break;
      }

      bool isYes = false;
      Home.UseQuartzWindow firstContinuePopup = Instantiate(useQuartzWindowPrefab);
      firstContinuePopup.MoveParentWithLocalTransform(gameObject);
      firstContinuePopup.OpenWindow(
        this.gameObject,
        Home.UseQuartzWindow.MessageType.BATTLE_CONTINUE,
        userQuartzInfo.all,
        price,
        () =>
        {
          isYes = true;
          if (firstContinuePopup != null)
          {
            Destroy(firstContinuePopup.gameObject);
          }
          firstContinuePopup = null;
        },
        () =>
        {
          if (firstContinuePopup != null)
          {
            Destroy(firstContinuePopup.gameObject);
          }
          firstContinuePopup = null;
        });
      // Both callbacks null the captured local, which ends this wait; Unity also reports a
      // destroyed popup as null, so removal by other means ends it too.
      yield return new WaitUntil(() => firstContinuePopup == null);

      if (!isYes)
      {
        // Only a confirmed drop-out sets DROPOUT; otherwise _result stays SELECTING and
        // PopupSequence shows the continue popup again.
        yield return BattlePopupDirector.Instance.OpenDropoutConfirm(_ => {if(_)_result = ContinueConfirmResult.DROPOUT;});
        yield break;
      }

      // Example: with 3 quartz and a price of 5, hasEnoughQuartz is false and the shop path runs;
      // afterwards the loop asks again with the updated balance.
      bool hasEnoughQuartz = price <= userQuartzInfo.all;

      if (!hasEnoughQuartz)
      {
        yield return StartCoroutine(_ShopLinePopup(userQuartzInfo.all, price));
        yield break;
      }

      bool isYesRealy = false;
      {
        var msgBody = Localize.Get("game.continue_confirm_message");
        if (!string.IsNullOrEmpty(targetStageId))
        {
          var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(targetStageId);
          if (stageInfo != null && stageInfo.questType == GameEnum.StageQuestType.BIG_BOSS)
          {
            msgBody += "\n\n" + Localize.Get("home.bigboss.result_popup.continue_message");

          }
        }

        var lastConfirmWindow = DalnomexCommonWindowBase.CreateCommonWindow(gameObject)
          .SetTitle(Localize.Get("game.continue_confirm_title"))
          .SetMessage(msgBody);
        lastConfirmWindow.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_YES, () =>
            {
              isYesRealy = true;
              lastConfirmWindow.Close();
            })
          .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
              {
                lastConfirmWindow.Close();
              });
        lastConfirmWindow.Open();
        // The wait ends once the window reads as null, as Unity reports after it is destroyed.
        yield return new WaitUntil(() => lastConfirmWindow == null);
      }

      if (!isYesRealy)
      {
        yield break;
      }

      _result = ContinueConfirmResult.CONTINUE;
    }

    /// <summary>
    /// Offers quartz purchase when the balance is below price; on yes it creates a ShopBuyQuartz
    /// child and waits until its close callback destroys it. It never sets _result, so the caller's
    /// loop continues afterwards.
    /// </summary>
    private IEnumerator _ShopLinePopup(int currentQuartz, int price)
    {
      bool isYes = false;
      Home.UseQuartzWindow shortQuartzPopup = Instantiate(useQuartzWindowPrefab);
      shortQuartzPopup.MoveParentWithLocalTransform(gameObject);
      shortQuartzPopup.OpenWindow(
        this.gameObject,
        Home.UseQuartzWindow.MessageType.SHORT_QUARTZ_GACHA,
        currentQuartz,
        price,
        () =>
        {
          isYes = true;
          if (shortQuartzPopup != null)
          {
            Destroy(shortQuartzPopup.gameObject);
          }
          shortQuartzPopup = null;
        },
        () =>
        {
          if (shortQuartzPopup != null)
          {
            Destroy(shortQuartzPopup.gameObject);
          }
          shortQuartzPopup = null;
        });
      yield return new WaitUntil(() => shortQuartzPopup == null);

      if (!isYes)
      {
        yield break;
      }

      var popupObj = new GameObject(typeof(ShopBuyQuartz).Name);
      AddChildWithLocalTransform(popupObj);
      var popup = popupObj.AddComponent<ShopBuyQuartz>();
      popup.OpenWindow(gameObject);

      popup.OnCloseWindow = (result) =>
      {
        if (popup != null)
        {
          Destroy(popup.gameObject);
        }
      };

      yield return new WaitUntil(() => popup == null);

    }

    /// <summary>
    /// Closes the held buy confirm popup if one is set and drops the reference, so a second call
    /// does nothing.
    /// </summary>
    public void OnConfirmCancel()
    {
      if (_buyMyCardConfirmPopup != null)
      {
        _buyMyCardConfirmPopup.Close();
        _buyMyCardConfirmPopup = null;
      }
    }
  }
}
