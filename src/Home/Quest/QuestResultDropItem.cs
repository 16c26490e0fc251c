/*
 * Turns one reward into an animated reveal: Show builds the thumbnail, picks a treasure-box sprite
 * from the reward's rarity and drops the icon in, and Open later shakes, squashes and bursts that
 * icon before revealing the thumbnail. Open uses the thumbnail that Setup creates, so Show (or
 * Setup) must run before Open. The isShowDone and isOpenDone flags are set only when each tween
 * sequence completes, so a caller can poll them, or it can wait on the coroutines.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Dalnomex.Api;
using Network;

using TalsaRa;

namespace Home.Quest
{
    /// <summary>
    /// One dropped reward: a treasure-box icon drops in, shakes and bursts, and is replaced by the
    /// reward thumbnail.
    /// </summary>
    public class QuestResultDropItem : MonoBehaviourExtend
    {
        /// <summary>
        /// Used both for the fade-and-fall in Show and for how long the thumbnail is held at the
        /// end of Open.
        /// </summary>
        private const float ANIMATION_DURATION = 1.0f;
        /// <summary>
        /// Each of the five shake steps lasts this long, 0.25 seconds in all; the same value is the
        /// pause between the squash and the swell.
        /// </summary>
        private const float ROTATE_DURATION = 0.05f;

        [SerializeField] private UISprite itemIcon;
        [SerializeField] private GameObject spineMock;

        /// <summary>
        /// Tilts the icon 10 degrees around z; Open alternates this and its negation to make the
        /// shake.
        /// </summary>
        private readonly Vector3 ANIMATE_ROTATE = new Vector3(0f, 0f, 10f);

        public DalnomexThumbnailController thumb { get; private set; }
        /// <summary>
        /// Set to true only after the drop-in sequence completes; nothing here sets it back to
        /// false.
        /// </summary>
        public bool isShowDone { get; private set; }
        public bool isOpenDone { get; private set; }

        public void Setup()
        {
            // Creates a size M thumbnail at depth 12 with its detail window enabled, and keeps it
            // hidden.
            thumb = DalnomexThumbnailController.Create(this.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
            thumb.SetDepthWithRoot(12);
            thumb.ActiveDetailWindow(true);
            thumb.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the thumbnail itself, so Setup need not be called first.
        /// </summary>
        public IEnumerator Show(RewardDto reward, float delay)
        {
            Setup();

            // Bronze is used when the reward has no card, item, ability or key item; only the
            // first entry of the matched type sets the rarity.
            GameEnum.TreasureBoxType rarity = GameEnum.TreasureBoxType.BRONZE;
            // The checks run in order card, item, ability, key item, so a reward holding both a
            // card and an item takes the card's rarity.
            if(Network.RewardHelper.HasCardReward(reward)) {
                CardInfo rewardCard = DalnomexDataManager.GetMaster().GetCardInfo(reward.normal.card[0].card_id);
                rarity = GameEnumExtend.GetTreasureBoxTypeByCardRarity(rewardCard.rarity);
            } else if(Network.RewardHelper.HasItemReward(reward)) {
                ItemInfo rewardItem = DalnomexDataManager.GetMaster().GetItemInfo(reward.normal.item[0].item_id);
                rarity = GameEnumExtend.GetTreasureBoxTypeByItemRarity(rewardItem.rarity);
            } else if(Network.RewardHelper.HasAbilityReward(reward)) {
                rarity = GameEnumExtend.GetTreasureBoxTypeByAbilityRarity(reward.normal.ability[0].rarity);
            } else if(Network.RewardHelper.HasKeyItemReward(reward)) {
				KeyItemInfo rewardItem = DalnomexDataManager.GetMaster().GetKeyItem(reward.normal.key_item[0].key_item_id);
                rarity = GameEnumExtend.GetTreasureBoxTypeByKeyItemRarity(rewardItem.rarity);
			}
			
            itemIcon.alpha = 0f;
            itemIcon.enabled = false;

            thumb.UpdateReward(reward);
            thumb.UpdateRewardExpand(reward);
            // The thumbnail is hidden until Open bursts the icon.
            thumb.gameObject.SetActive(false);

            itemIcon.spriteName = rarity.GetDropIconName();
            itemIcon.enabled = true;

            Vector3 pos = Vector3.zero;
            // The icon starts 150 units above and falls to y = 0 while fading in over
            // ANIMATION_DURATION.
            pos.y = 150f;
            itemIcon.transform.localPosition = pos;

            // The fade and the fall are joined, so they run together after the delay, and the
            // whole sequence takes delay + 1.0 seconds.
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(delay);
            seq.Append(DOTween.To(() => itemIcon.alpha, (a) => itemIcon.alpha = a, 1.0f, ANIMATION_DURATION));
            seq.Join(itemIcon.transform.DOLocalMoveY(0f, ANIMATION_DURATION));
            seq.Play();
            yield return seq.WaitForCompletion();
            isShowDone = true;
        }

        public IEnumerator Open(float delay)
        {
            // ドロップアイテムの表示演出
            Sequence hitSequence = DOTween.Sequence();
            // Timeline after the delay: 0.25 shake, 0.2 pause, 0.3 squash to 0.8, 0.05 pause, 0.2
            // swell to 2.0, 0.2 fade, then 1.0 hold. That is 2.2 seconds in total, before
            // isOpenDone is set.
            hitSequence.AppendInterval(delay);

            // ドロップアイテムを振る演出
            hitSequence.Append(itemIcon.transform.DOLocalRotate(ANIMATE_ROTATE, ROTATE_DURATION));
            hitSequence.Append(itemIcon.transform.DOLocalRotate(-ANIMATE_ROTATE, ROTATE_DURATION));
            hitSequence.Append(itemIcon.transform.DOLocalRotate(ANIMATE_ROTATE, ROTATE_DURATION));
            hitSequence.Append(itemIcon.transform.DOLocalRotate(-ANIMATE_ROTATE, ROTATE_DURATION));
            hitSequence.Append(itemIcon.transform.DOLocalRotate(Vector3.zero, ROTATE_DURATION));
            hitSequence.AppendInterval(0.2f);

            // ドロップアイテムを一瞬大きくし、消失させる
            hitSequence.Append(itemIcon.transform.DOScale(0.8f, 0.3f));
            hitSequence.AppendInterval(ROTATE_DURATION);
            hitSequence.Append(itemIcon.transform.DOScale(2.0f, 0.2f));
            hitSequence.AppendCallback (() => {
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.TREASURE02);
			      	// The effect plays at this object's position and ignores the parent's scale.
			      	CachingEffector.Instance.Play (DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_REWARD, new CachingEffect.PlayArgs (transform, transform.position, Vector3.zero, Vector3.one, EffectDefine.ScaleMode.IGNORE_PARENT_SCALE));
              }
            );
            // Join places the fade at the callback's time, so the fade, the sound and the effect
            // all start when the swell ends.
            hitSequence.Join(DOTween.To(() => itemIcon.alpha, (a) => itemIcon.alpha = a, 0f, 0.2f));
            hitSequence.AppendCallback(() =>{
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.TREASURE03);
                // The thumbnail appears only after the icon has faded, then stays for another
                // ANIMATION_DURATION before isOpenDone.
                thumb.gameObject.SetActive(true);
		    });

            // サムネイルが表示しっぱなし
            hitSequence.AppendInterval(ANIMATION_DURATION);
            
            hitSequence.Play();
            yield return hitSequence.WaitForCompletion();
            isOpenDone = true;
        }
    }
}
