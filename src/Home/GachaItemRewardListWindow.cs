/*
 * Opens a large window listing the gacha bonus-box prizes. OpenWindow sets the size and title,
 * builds the content and opens the window. The content's help button closes this window and opens
 * the "gacha_lucky" detail help page.
 */
using System.Collections.Generic;
using Network;
using UnityEngine;

namespace Home
{
    public class GachaItemRewardListWindow : DalnomexCommonWindowBase
    {
        public static void OpenWindow(GameObject parent, List<GachaAdditionalBoxPrizeInfo> prizeList, List<UserGachaAdditionalBoxHistory> history)
        {
            var win = Create<GachaItemRewardListWindow>(parent);
            win.SetWindowSize<DalnomexCommonWindowBase>(WindowSize.SIZE_L);
            win.SetTitle<DalnomexCommonWindowBase>(Localize.Get("gacha.chance_item.window.title"));
            win.SetContent(parent, prizeList, history);
            win.Open();
        }

        private void SetContent(GameObject parent, List<GachaAdditionalBoxPrizeInfo> prizeList, List<UserGachaAdditionalBoxHistory> history)
        {
            var content = GachaItemRewardListContent.Create(this.gameObject);
            // The content is registered with the window before its list is filled.
            AddContents<DalnomexCommonWindowBase>(content.gameObject);
            content.SetupList(prizeList, history);

            // The help page opens under the original parent rather than this window, which is
            // closing. Its URL resolves to the detail URL followed by "/gacha_lucky".
            content.SetHelpButton(() =>
            {
                Close();
                HelpWindow.OpenWindow(parent, HelpWindow.HelpCategory.DETAIL, "gacha_lucky");
            });
        }
    }
}
