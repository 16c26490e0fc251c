/*
 * Shows one gacha result as a thumbnail cell. Each Setup method first calls _InitializeIcon, which
 * creates the thumbnail on first use and reuses it afterwards. Only SetupCardIcon records a card
 * id and new flag, keeps the thumbnail clickable and shows the new badge. Every other Setup method
 * disables the button and hides the badge. SetAnchor positions the cell, and Open plays the reveal
 * animation and then sets isOpenDone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

namespace Home.Gacha
{
  public class GachaRewardIcon : TalsaRa.MonoBehaviourExtend
  {
    //----------------------------------
    //定数
    //----------------------------------
    public enum ViewType
    {
      Card,
      Item,
      Ability,
    }
    
    //アイコンは幅、高さとも140px
    private const float CELL_WIDTH = 140.0f;
    /// <summary>
    /// Fixed cell size that SetAnchor adds to the given position to place the right and bottom
    /// edges.
    /// </summary>
    private const float CELL_HEIGHT = 140.0f;

    //----------------------------------
    //Component
    //----------------------------------
    [SerializeField] UISprite _isNew = null;

    private UIWidget _thumbWidget = null;
    public UIWidget IconWidget { get { return _thumbWidget; } }
    
		private UIWidget _widget = null;
		public UIWidget widget
		{
			get
			{
				// Attached or fetched lazily on first access, so SetAnchor and _InitializeIcon can
				// use it before any other setup.
				if (_widget == null) 
					_widget = WeakAddComponent<UIWidget>(gameObject);
				return _widget;
			}
		}

    //カードインスタンス
    DalnomexThumbnailController _thumb = null;

    //クリック時の挙動をセットする
    public System.Action<string, bool> OnClickAction {get; set;}

    //ガチャで入手したカードIDを保持：各setupでセット
		public string CardId{ get; private set; }

    //ガチャで入手したカードIDの新規フラグ：各setupでセット
    bool _isNewCard = false;

    //開演済みフラグ；
    public bool isOpenDone { get; private set; }

    //----------------------------------
    //メソッド
    //----------------------------------
    //ガチャ結果アイコンでカード出力
    public void SetupCardIcon(string cardId, bool isNew)
    {
      // CardId is written only here; the other Setup methods leave any earlier value in place.
      CardId = cardId;
      //マスタからガチャで入手したカードを設定
      var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(cardId);
      
      _InitializeIcon();

      //カードを更新
      _thumb.UpdateCard(cardInfo);
      
      // Taps report the card id and its new flag through OnClickAction.
      _thumb.button.onClick = _OnClickAction;
      
      _isNewCard = isNew;
      if(_isNew != null)
        _isNew.gameObject.SetActive(isNew);
    }
    
    /// <summary>
    /// ガチャ結果アイコンでアイテム出力
    /// </summary>
    public void SetupItemIcon(string itemId, int value = 0)
    {
      //マスタからガチャで入手したアイテム情報を設定
      var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(itemId);

      _InitializeIcon();

      //アイテムを更新
      if (value > 0)
      {
				// A positive value is shown as a quantity badge; zero or less shows the bare item.
				var extendParam = new ItemExtendThumbController.ExtendItemParam(ItemExtendThumbController.ItemExtendType.QUANTITY, value.ToString(), string.Empty);
        _thumb.UpdateItem(itemInfo, extendParam);
      }
      else
      {
        _thumb.UpdateItem(itemInfo, null);
      }

      // Non-card results are not clickable.
      _thumb.button.Disable();

      if (_isNew != null)
        _isNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// ガチャ結果アイコンでアビリティ出力
    /// </summary>
    public void SetupAbilityIcon(GameEnum.AbilityEffectType effectType, GameEnum.AbilityRarity rarity, GameEnum.WeaponType weaponType, GameEnum.AbilityEffectValueType valueType = GameEnum.AbilityEffectValueType.NONE, int baseValue = 0)
    {
      _InitializeIcon();

      //アビリティを更新
      _thumb.UpdateAbility(effectType, rarity, weaponType, valueType, baseValue);

      _thumb.button.Disable();

      if (_isNew != null)
        _isNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// ガチャ結果アイコンでポイント出力
    /// </summary>
    public void SetupPointIcon(GameEnum.PointType type, int value = 0)
    {
      _InitializeIcon();

      //ポイントを更新
      _thumb.UpdatePoint(type, value);
      _thumb.button.Disable();

      if (_isNew != null)
        _isNew.gameObject.SetActive(false);
    }


    /// <summary>
    /// ガチャ結果アイコンで報酬出力
    /// </summary>
    public void SetupRewardIcon(Dalnomex.Api.RewardDto reward)
    {
      _InitializeIcon();

      //報酬を更新
      _thumb.UpdateReward(reward);
      // Both the basic reward view and its expanded details are refreshed from the same reward.
      _thumb.UpdateRewardExpand(reward);

      _thumb.button.Disable();

      if (_isNew != null)
        _isNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// ガチャ結果アイコンで報酬出力
    /// </summary>
    public void SetupRewardIcon(Network.RewardInfo reward)
    {
      _InitializeIcon();

      //報酬を更新
      _thumb.UpdateReward(reward);
      _thumb.UpdateRewardExpand(reward);

      _thumb.button.Disable();


      if (_isNew != null)
        _isNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// 座標指定する
    /// </summary>
    public void SetAnchor(Transform trans, Vector3 pos)
    {
			// NGUI anchors: left and right are measured from the target's left edge, top and
			// bottom from its top edge. For example, pos (20, -10) gives left 20, right 160, top
			// -10 and bottom -150.
			widget.leftAnchor.Set(trans, 0.0f, pos.x);
      widget.rightAnchor.Set(trans, 0.0f, pos.x + CELL_WIDTH);
			widget.topAnchor.Set(trans, 1.0f, pos.y);
      widget.bottomAnchor.Set(trans, 1.0f, pos.y - CELL_HEIGHT);
    }

    //サムネイルのサイズを変更する
    public void SetSize(int size)
    {
      // Needs a Setup call first, since _thumb is created there.
      _thumb.SetSize(size);
    }

    //ガチャ結果のアイコンをクリックする場合のアクション設定
    private void _OnClickAction()
    {
      if(OnClickAction != null)
        OnClickAction(CardId, _isNewCard);
    }


		private void _InitializeIcon() {
			if (_thumb == null) {
				// Created once per icon, one depth above the cell widget so it draws on top.
				_thumb = DalnomexThumbnailController.Create(gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
				_thumb.SetDepth(widget.depth + 1);
				_thumbWidget = WeakAddComponent<UIWidget>(_thumb);
			}
		}


    //アイコンが並んでいく演出
    public IEnumerator Open(float delay)
    {
      //アイコンを表示する
      _thumbWidget.alpha = 0.0f;
      // Open relies on _thumbWidget, so a Setup method must run before it.
      _thumbWidget.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
      
      var seq = DOTween.Sequence();
      seq.AppendInterval(delay);
      // The joined scale and fade start at this callback, right after the delay. For example, a
      // delay of 0.5 plays the first sound at 0.5, finishes growing at 0.7, plays the second sound
      // at 0.7 and completes at 1.7.
      seq.AppendCallback(() => {
        TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.TREASURE02);
        TalsaRa.MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_REWARD,new CachingEffect.PlayArgs(transform, transform.position, Vector3.zero, Vector3.one, EffectDefine.ScaleMode.IGNORE_PARENT_SCALE));
      });
      seq.Join(_thumbWidget.transform.DOScale(1.0f, 0.2f));
      seq.Join(DOTween.To(
        () => _thumbWidget.alpha,
        (float a) => _thumbWidget.alpha = a,
        1.0f,
        0.2f));
      seq.AppendCallback(() => { 
        TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.TREASURE03);
      });
      seq.AppendInterval(1.0f);
      //アニメーションを走らせる
      seq.Play();

      yield return seq.WaitForCompletion();

      // Set only after the one-second hold ends, not as soon as the icon appears.
      isOpenDone = true;
    }
  }
}
