/*
 * A medium window that holds the recommendation choice buttons; GetRecommendType forwards the two
 * choices from the content.
 */
using TalsaRa;
using System;
using UnityEngine;

namespace Home
{
    public class AbilityRecommendWindow : DalnomexCommonWindowBase
    {
        private AbilityRecommendContent _content;

        public static AbilityRecommendWindow Create(GameObject parent)
        {
            return Create<AbilityRecommendWindow>(parent);
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            // 中央付近で表示させたいので外す
            isShowCloseButton = false;
            SetWindowSize<AbilityRecommendWindow>(WindowSize.SIZE_M)
                .SetTitle<AbilityRecommendWindow>(Localize.Get("home.card_deck.recommend.ability.title"))
                .SetMessage<AbilityRecommendWindow>(string.Empty);
            // The content is created here, so GetRecommendType relies on OnAwake having run.
            _content = AbilityRecommendContent.Create(gameObject);
        }

        public Tuple<bool, bool> GetRecommendType()
        {
            return _content.GetRecommendType();
        }
    }
}
