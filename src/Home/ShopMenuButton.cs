/*
 * A shop menu button that opens its assigned shop window through the parent ShopDisplay and
 * supplies its own fade-slide show and hide animations. Its position comes from a fixed 2x2
 * layout, and the slide direction follows the side it sits on.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using GameEnum;

namespace Home
{
    public class ShopMenuButton : DalnomexButtonBase
    {
        /// <summary>
        /// _type must be one of these four keys; SHOP_MENU has no entry, so the indexer in
        /// GetShowAnimation would throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<ShopDisplay.ShopViewType, Vector3> _buttonPos = new Dictionary<ShopDisplay.ShopViewType, Vector3>
        {
            { ShopDisplay.ShopViewType.SHOP_BUY_QUARTZ, new Vector3(-146.0f, 77.0f, 0.0f) },
            { ShopDisplay.ShopViewType.SHOP_CURE_NORMAL, new Vector3(146.0f, 77.0f, 0.0f) },
            { ShopDisplay.ShopViewType.SHOP_CURE_ARENA, new Vector3(-146.0f, -77.0f, 0.0f) },
            { ShopDisplay.ShopViewType.SHOP_ADD_SLOT, new Vector3(146.0f, -77.0f, 0.0f) },
        };

        [SerializeField] private ShopDisplay.ShopViewType _type;

        private ShopDisplay _display;

        public Sequence GetShowAnimation()
        {
            // SHOP_BUY_QUARTZまたはSHOP_CURE_ARENAは左にスライドFadeIn
            localPosition = _buttonPos[_type];

            // Positive x slides RIGHT, anything else LEFT: SHOP_CURE_NORMAL at x 146 goes right.
            DalnomexCommonAnimation.SlideDirection direction = localPosition.x > 0 ? DalnomexCommonAnimation.SlideDirection.RIGHT : DalnomexCommonAnimation.SlideDirection.LEFT;

            return DalnomexCommonAnimation.CommonTransition.FadeSlideIn(widget, (direction));
        }

        public Sequence GetHideAnimation()
        {
            // Uses the current position without resetting it, so it matches the direction chosen
            // on show.
            DalnomexCommonAnimation.SlideDirection direction = localPosition.x > 0 ? DalnomexCommonAnimation.SlideDirection.RIGHT : DalnomexCommonAnimation.SlideDirection.LEFT;

            return DalnomexCommonAnimation.CommonTransition.FadeSlideOut(widget, (direction));
        }

        protected override void OnClickPreTask()
        {
            if (_display == null)
            {
                _display = GetComponentInParent<ShopDisplay>();
            }

            _display.SwitchShop(_type);
        }
    }
}
