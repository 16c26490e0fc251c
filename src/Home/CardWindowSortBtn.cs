/*
 * Changes a sort button's look: SetSortActive swaps the assigned sprite between the active and
 * inactive medium button sprite names, and nothing else about the button is touched. OnClick does
 * nothing, so a tap neither sorts nor opens the sort window.
 */
using UnityEngine;
using Home.Card;

namespace Home
{
    public class CardWindowSortBtn: MonoBehaviour
    {
        private const string ACTIVE_SPRITE = "btn_m_active";
        private const string INACTIVE_SPRITE = "btn_m_inactive";
        public UISprite sprite;
        [SerializeField] private CardSortWindow window;

        //==============================================================================
        //
        //  ソートボタンの表示切替
        //      アタッチしたGameObjectはかならずCardWindowSortBtnを持つこと
        //
        //==============================================================================
        public void SetSortActive(bool active)
        {
            if (active)
            {
                sprite.spriteName = ACTIVE_SPRITE;
            }
            else
            {
                sprite.spriteName = INACTIVE_SPRITE;
            }
        }

        public void OnClick()
        {
            // ソート表示は使用しない
        }
    }
}
