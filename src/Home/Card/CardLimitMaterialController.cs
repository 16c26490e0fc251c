/*
 * Shows one material slot of the limit break screen, either as an empty slot or as an item
 * thumbnail with owned and required counts. Both Set overloads first call Setup, which creates the
 * medium thumbnail under texBase only once, and then toggle the thumbnail, the base sprite, the
 * mask and the help balloon. A shortfall is marked by a pink count label together with the mask
 * and the balloon.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Card
{
    /// <summary>
    /// リミットブレイク用素材制御
    /// </summary>
    public class CardLimitMaterialController : MonoBehaviour
    {
        [SerializeField]
        private GameObject texBase = null;

        [SerializeField]
        private UISprite maskSprite = null;
        [SerializeField]
        private UISprite helpBaroon = null;
        [SerializeField]
        private UISprite baseSprite = null;

        [SerializeField]
        private CardLimitBreakDisplay display = null;

        private DalnomexThumbnailController materialThumb = null;

        /// <summary>
        /// Guards Setup so that repeated Set calls reuse a single thumbnail.
        /// </summary>
        private bool _setup = false;

        private void Setup()
        {
            if (_setup)
            {
                return;
            }
            _setup = true;
            materialThumb = DalnomexThumbnailController.Create(texBase, DalnomexThumbnailController.ThumbSize.SIZE_M);
            materialThumb.SetDepth(3);
            materialThumb.ActiveDetailWindow(true);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Set()
        {
            Setup();
            materialThumb.gameObject.SetActive(false);
            baseSprite.enabled =  true;
            maskSprite.enabled = false;
            helpBaroon.enabled = false;

            // Empty slots cannot be tapped; the item overload of Set turns the collider back on.
            materialThumb.button.enabledCollider = false;
        }

        /// <summary>
        /// 素材情報セット
        /// </summary>
        /// <param name="item"></param>
        /// <param name="userQuantity"></param>
        /// <param name="needQuantity"></param>
        public void Set(Network.ItemInfo item, int userQuantity, int needQuantity)
        {
            Setup();
            ItemExtendThumbController.ExtendItemParam itemParam =
                new ItemExtendThumbController.ExtendItemParam(ItemExtendThumbController.ItemExtendType.VALUE, userQuantity.ToString(), needQuantity.ToString());
            materialThumb.UpdateItem(item, itemParam);
            // Example: owning 2 of 5 gives the pink label and shows the mask and the balloon;
            // owning 5 of 5 keeps the label gray and hides both.
            materialThumb.UpdateItemExpandLabel(userQuantity < needQuantity ? DalnomexLabelColor.ColorType.DANGER_PINK2 : DalnomexLabelColor.ColorType.NORMAL_GRAY);
            materialThumb.gameObject.SetActive(true);

            materialThumb.button.enabledCollider = true;

            baseSprite.enabled = false;
            helpBaroon.enabled = needQuantity > userQuantity;
            maskSprite.enabled = needQuantity > userQuantity;
        }

        public void DisableTask()
        {
        }
    }
}
