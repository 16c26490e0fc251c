/*
 * Builds the display text for active campaigns and finds their bonus multipliers. GetCampaignText
 * turns each campaign value into a localized line by its type, and appends a remaining-time suffix
 * chosen from the campaign end values and the current server time. Two GetRemainingTime overloads
 * reduce a duration to its single largest unit: days, then hours, then minutes.
 * GetQuestCampaignText uses a separate set of quest-top keys, and GetTrainingCampaignText formats
 * a deadline given as DateTime values. GetMagnification scans campaigns for the highest multiplier
 * of one type.
 */
using System.Collections.Generic;
using Network;
using UnityEngine;

namespace Home
{
    public static class CampaignHelper
    {
        /// <summary>
        /// 全てのキャンペーンのテキストを取得する
        /// </summary>
        public static string GetCampaignText(List<CampaignInfo> campaigns)
        {
            // ALL applies no filtering, so every campaign value of every campaign is appended.
            return GetCampaignText(campaigns, ViewType.ALL);
        }

        /// <summary>
        /// Concatenates the per-value texts with no separator added here, then appends one
        /// remaining-time text for the whole list.
        /// </summary>
        public static string GetCampaignText(List<CampaignInfo> campaigns, ViewType viewType)
        {
            var sb = new System.Text.StringBuilder();
            // Holds the smallest end value seen so far, which is then used as the deadline for the
            // combined text.
            ulong end = 0;
            foreach (var campaign in campaigns)
            {
                // The end == 0 test lets the first campaign set the starting value, because 0 is
                // the initial placeholder.
                if (end == 0 || end > campaign.end)
                {
                    end = campaign.end;
                }

                foreach (var value in campaign.values)
                {
                    // CARD keeps only ENHANCE values, and QUEST keeps everything except ENHANCE,
                    // so the two views never show the same value.
                    if (viewType == ViewType.CARD && value.type != GameEnum.CampaignType.ENHANCE)
                    {
                        continue;
                    }
                    if (viewType == ViewType.QUEST && value.type == GameEnum.CampaignType.ENHANCE)
                    {
                        continue;
                    }
                    sb.Append(GetCampaignText(value));
                }
            }
            // Both values are ulong, so the difference is taken only while the end is still ahead.
            // If the current time is past the end, or there are no campaigns and end stays 0, 0 is
            // passed and the empty text is shown.
            var now = DalnomexDataManager.GetTimeInfo().Now;
            // The difference is in milliseconds, because GetRemainingTime(ulong) reads it through
            // TimeSpan.FromMilliseconds.
            sb.Append(GetRemainingTime(end > now ? end - now : 0));
            return sb.ToString();
        }

        /// <summary>
        /// 単体のキャンペーンのテキストを取得する
        /// </summary>
        public static string GetCampaignText(CampaignValueInfo campaign)
        {
            // Types with no case here, and item-drop targets with no case, return an empty string,
            // so the caller appends nothing for them.
            switch (campaign.type)
            {
                case GameEnum.CampaignType.CARD_EXP:
                    return Localize.Get("home.campaign.type.card_exp", campaign.magnification);
                case GameEnum.CampaignType.ENHANCE:
                    return Localize.Get("home.campaign.type.enhance", campaign.magnification);
                case GameEnum.CampaignType.EXP:
                    return Localize.Get("home.campaign.type.exp", campaign.magnification);
                case GameEnum.CampaignType.ITEM_DROP:
                    {
                        switch (campaign.targetReward.targetType)
                        {
                            case GameEnum.CampaignRewardTargetType.item:
                                {
                                    // Both a missing item id and an item whose master name is null
                                    // fall back to the generic all-items text.
                                    if (campaign.targetReward.itemId == null)
                                    {
                                        return Localize.Get("home.campaign.type.item_drop.item_all", campaign.magnification);
                                    }
                                    var name = DalnomexDataManager.GetMaster().GetItemInfo(campaign.targetReward.itemId).name;
                                    if (name == null)
                                    {
                                        return Localize.Get("home.campaign.type.item_drop.item_all", campaign.magnification);
                                    }
                                    return Localize.Get("home.campaign.type.item_drop.specify_item", name, campaign.magnification);
                                }
                            case GameEnum.CampaignRewardTargetType.ability:
                                return Localize.Get("home.campaign.type.item_drop.ability_all", campaign.magnification);
                            case GameEnum.CampaignRewardTargetType.all:
                                return Localize.Get("home.campaign.type.item_drop", campaign.magnification);
                            default:
                                return string.Empty;
                        }
                    }
                case GameEnum.CampaignType.SUPPORT:
                    return Localize.Get("home.campaign.type.support", campaign.magnification);
                case GameEnum.CampaignType.LUNA:
                    return Localize.Get("home.campaign.type.luna", campaign.magnification);
                // This text takes no magnification argument, unlike the other types.
                case GameEnum.CampaignType.STAMINA_HALF:
                    return Localize.Get("home.campaign.type.stamina_half");
                case GameEnum.CampaignType.USER_EXP:
                    return Localize.Get("home.campaign.type.user_exp", campaign.magnification);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 単体のキャンペーンのテキストを取得する(クエストトップ用)
        /// </summary>
        public static string GetQuestCampaignText(CampaignValueInfo campaign)
        {
            // ENHANCE and SUPPORT have no quest-top key, so they fall to the default and yield an
            // empty string.
            switch (campaign.type)
            {
                case GameEnum.CampaignType.CARD_EXP:
                    return Localize.Get("home.campaign.quest_top.type.card_exp", campaign.magnification);
                case GameEnum.CampaignType.EXP:
                    return Localize.Get("home.campaign.quest_top.type.exp", campaign.magnification);
                case GameEnum.CampaignType.ITEM_DROP:
                    return Localize.Get("home.campaign.quest_top.type.item_drop", campaign.magnification);
                case GameEnum.CampaignType.LUNA:
                    return Localize.Get("home.campaign.quest_top.type.luna", campaign.magnification);
                case GameEnum.CampaignType.STAMINA_HALF:
                    return Localize.Get("home.campaign.quest_top.type.stamina_half");
                case GameEnum.CampaignType.USER_EXP:
                    return Localize.Get("home.campaign.quest_top.type.user_exp", campaign.magnification);
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// 修行のキャンペーンテキストを取得
        /// </summary>
        public static string GetTrainingCampaignText(System.DateTime now, System.DateTime end)
        {
            string res;
            // Compares calendar dates only. For example, now Monday 23:00 and end Wednesday 01:00
            // give 2 days, where the exact span would show 1 day.
            if ((end.Date - now.Date).Days > 0)
            {
                res = Localize.Get("mypage.traning_icon.campaign", GetRemainingTime(end.Date - now.Date));
            }
            else
            {
                // On the final day the exact span is used, so an end at 18:30 seen from 15:00 is 3
                // h 30 m and displays as 3 hours.
                res = Localize.Get("mypage.traning_icon.campaign", GetRemainingTime(end - now));
            }
            return res;
        }

        /// <summary>
        /// 残り時間を取得する
        /// </summary>
        static string GetRemainingTime(System.TimeSpan timeSpan)
        {
            // Only the largest nonzero unit is shown. For example, 1 day 5 hours shows as 1 day,
            // and 2 h 45 m shows as 2 hours.
            if (timeSpan.Days > 0)
            {
                return Localize.Get("home.campaign.type.time.day", timeSpan.Days);
            }
            if (timeSpan.Hours > 0)
            {
                return Localize.Get("home.campaign.type.time.hour", timeSpan.Hours);
            }
            // Mathf.Max keeps the minimum at 1, so 30 seconds, or any span under a minute, still
            // shows 1 minute.
            return Localize.Get("home.campaign.type.time.minute", Mathf.Max(1, timeSpan.Minutes));
        }

        /// <summary>
        /// 残り時間を取得する
        /// </summary>
        static string GetRemainingTime(ulong end)
        {
            if (end == 0)
            {
                return string.Empty;
            }
            var ts = System.TimeSpan.FromMilliseconds(end);
            return GetRemainingTime(ts);
        }

        /// <summary>
        /// キャンペーンの倍率を確認
        /// </summary>
        public static int GetMagnification(string areaId, GameEnum.CampaignType type)
        {
            return GetMagnification(DalnomexDataManager.GetMaster().GetCampaignInfo(areaId), type);
        }


        /// <summary>
        /// キャンペーンの倍率を確認
        /// </summary>
        public static int GetMagnification(List<CampaignInfo> campaings, GameEnum.CampaignType type)
        {
            var magnification = 1;
            foreach (var campaing in campaings)
            {
                foreach (var value in campaing.values)
                {
                    if (value.type == type && value.magnification > magnification)
                    {
                        magnification = value.magnification;
                    }
                }
            }
            return magnification;
        }

        /// <summary>
        /// Chooses which campaign values GetCampaignText includes.
        /// </summary>
        public enum ViewType
        {
            ALL,    // 幻影城トップでの表示タイプ
            QUEST,  // クエスト中
            CARD,   // 武器練成中
        }
    }
}
