/*
 * Shows the recommendation result in a tall window with a single OK button, which closes the
 * window and then runs the callback given to Create.
 */
using TalsaRa;
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
    public class AbilityRecommendResultWindow : DalnomexCommonWindowBase
    {
        private AbilityRecommendResultContent _content;

        public Action callback;

        public static AbilityRecommendResultWindow Create(GameObject parent, Action callback)
        {
            var window = Create<AbilityRecommendResultWindow>(parent);
            // The callback is assigned after Create<T>, and the OK handler reads the field only
            // when pressed; it is called without a null check.
            window.callback = callback;
            return window;
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            SetWindowSize<AbilityRecommendResultWindow>(520, 870)
                .SetTitle<AbilityRecommendResultWindow>(Localize.Get("home.card_deck.recommend.ability.result.title"))
                .SetMessage<AbilityRecommendResultWindow>(string.Empty)
                .AddButton<AbilityRecommendResultWindow>(ButtonType.SINGLE_OK, () =>
                {
                    Close();
                    callback();
                });
            _content = AbilityRecommendResultContent.Create(gameObject);
        }

        public void SetContent(bool setAll, List<UserCharacterAbilityInfo> info)
        {
            _content.SetContent(setAll, info);
        }
    }
}
