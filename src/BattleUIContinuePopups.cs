/*
 * Runs the battle continue prompt as coroutines. PopupSequence keeps repeating _ContinuePopups
 * until a round moves _result out of SELECTING. In each round the player is asked to spend quartz.
 * Saying no leads to a dropout confirmation. Having too little quartz leads to a shop prompt.
 * Passing a final confirmation sets CONTINUE. After the sequence ends, callers read
 * HasContinueRequest. Create loads the prefab from Resources and attaches it under the given
 * parent.
 */
using System.Collections;
using TalsaRa;
using Home;
using Network;
using UnityEngine;

public class BattleUIContinuePopups : MonoBehaviourExtend
{
    enum ContinueConfirmResult
    {
        SELECTING,
        DROPOUT,
        CONTINUE,
    }

    /// <summary>
    /// Path used by Resources.Load, relative to a Resources folder.
    /// </summary>
    static string _PREFAB_PATH = "Prefabs/Window/BattleUIContinuePopups";

    static public BattleUIContinuePopups Create(GameObject parent)
    {
        var self = Instantiate(Resources.Load<BattleUIContinuePopups>(_PREFAB_PATH));
        self.MoveParentWithLocalTransform(parent);
        return self;
    }

    public int      ContinuePrice      { get; private set; }

	public UseQuartzWindow	useQuartzWindowPrefab;
	
    ContinueConfirmResult _result;

    public bool HasContinueRequest
    {
        get { return _result == ContinueConfirmResult.CONTINUE; }
    }

    /// <summary>
    /// Most exits from a round leave _result at SELECTING, so the loop runs another round. Examples
    /// are declining the dropout confirmation, returning from the shop, or cancelling the final
    /// confirmation. Only DROPOUT or CONTINUE ends the sequence.
    /// </summary>
    public IEnumerator PopupSequence(string battleToken)
    {
        _result = ContinueConfirmResult.SELECTING;
        while (_result == ContinueConfirmResult.SELECTING)
        {
            yield return StartCoroutine(_ContinuePopups(Game.BattleDefine.ContinuePrice));
        }
    }


	IEnumerator _ContinuePopups( int price )
    {
        // The quartz info is read again at the start of every round, so quartz bought in the shop
        // on the previous round counts here.
        UserQuartzInfo info = DalnomexDataManager.GetUser().quartzInfo;

        if (info == null)
        {
            Debug.LogError("userQuartzInfo == null");
            // Without quartz info there is nothing to offer, so the round ends the whole sequence
            // as a dropout.
            _result = ContinueConfirmResult.DROPOUT;
            yield break;
        }

        var isYes = false;
        UseQuartzWindow popup1 = Instantiate(useQuartzWindowPrefab);
        popup1.MoveParentWithLocalTransform(gameObject);
        // Both callbacks destroy the popup and set popup1 to null, which is the condition the
        // WaitUntil below watches. Only YES sets isYes.
        popup1.OpenWindow(gameObject,
            UseQuartzWindow.MessageType.BATTLE_CONTINUE,
            info.all,
            price,
            () => {
                // YESが押された
                isYes = true;
                if( popup1 != null ) Destroy( popup1.gameObject );
                popup1 = null;
            },
            () => {
                // NOが押された
                if( popup1 != null ) Destroy( popup1.gameObject );
                popup1 = null;
            }
        );

        //ポップアップ終了待ち
        yield return new WaitUntil(() => popup1 == null);


        if (isYes == false)
        {
            // _result is set only if the player confirms the dropout. Declining keeps SELECTING,
            // and the continue offer is shown again.
            yield return BattlePopupDirector.Instance.OpenDropoutConfirm(isDropout =>
            {
                if (isDropout)
                {
                    _result = ContinueConfirmResult.DROPOUT;
                }
            });

            yield break;
        }

        // For example, price 5 with info.all 3 gives false, and the player is sent to the shop
        // instead of the confirmation.
        var hasEnoughQuartz = price <= info.all;

        // クオーツ足りないので、ショップへ促す
        if (!hasEnoughQuartz)
        {
            // After the shop, the round ends with _result still SELECTING, so the next round
            // checks the balance again.
            yield return StartCoroutine(_ShopLinePopup(info.all, price));
            yield break;
        }

		var isYesRealy = false;
        // A second, separate confirmation is shown before the continue is committed.
        var window = DalnomexCommonWindowBase.CreateCommonWindow(gameObject)
            .SetTitle(Localize.Get("game.continue_confirm_title"))
            .SetMessage(Localize.Get("game.continue_confirm_message"));

        window.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_YES, 
            () =>
            {
				isYesRealy = true;
				window.Close();
			}
        ).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, 
            () => {
                window.Close();
            }
        );

        window.Open();
        // The local window is never reassigned, so this wait finishes only once the window object
        // itself compares equal to null after it closes.
        yield return new WaitUntil(()=>window == null);

		// Cancelling here keeps SELECTING, so the continue offer starts over.
		if (isYesRealy == false) {
			yield break;
		}


        _result = ContinueConfirmResult.CONTINUE;
	}

    /// <summary>
    /// Tells the player they are short of quartz. On YES it opens a ShopBuyQuartz window on a new
    /// child object and waits until that window is gone.
    /// </summary>
    IEnumerator _ShopLinePopup(int currentQuartz, int price)
    {
        var isYes = false;
        UseQuartzWindow popupInstance = Instantiate(useQuartzWindowPrefab);
        popupInstance.MoveParentWithLocalTransform(gameObject);
        popupInstance.OpenWindow(gameObject,
            UseQuartzWindow.MessageType.SHORT_QUARTZ_GACHA,
            currentQuartz, 
            price,
            () => {
                // YESが押された
                isYes = true;
                if( popupInstance != null ) Destroy( popupInstance.gameObject );
                popupInstance = null;
            },
            () => {
                // NOが押された
                if( popupInstance != null ) Destroy( popupInstance.gameObject );
                popupInstance = null;
            }
        );
        //ポップアップが閉じられるのを待つ
        yield return new WaitUntil(() => popupInstance == null);

        if( isYes == false )
        {
            yield break;
        }

        // The shop window gets its own GameObject, named after the type and parented under this
        // one with a local transform.
        var popupObj = new GameObject(typeof(ShopBuyQuartz).Name);
        AddChildWithLocalTransform(popupObj);

        var popup = popupObj.AddComponent<ShopBuyQuartz>();
        popup.OpenWindow(gameObject);
        // Destroying the popup's GameObject makes the popup component compare equal to null, which
        // ends the wait below.
        popup.OnCloseWindow = (result =>
        {
            if (popup != null)
            {
                Destroy(popup.gameObject);
            }
        });

        // Window終了待ち
        yield return new WaitUntil(() => popup == null);
    }
}
