using System.Collections.Generic;
using Dalnomex.Api;
using Home;
using Home.Card;
using Xunit;

public class HomeTests
{
    // Card list: real cells are made for whole rows of four, never more than the cap.
    [Fact]
    public void CardListRealCellsFillWholeRowsUpToTheCap()
    {
        Assert.Equal(8, CardDisplayUtil.CalcRealCellCount(5, 20));
        Assert.Equal(8, CardDisplayUtil.CalcRealCellCount(8, 20));
        Assert.Equal(0, CardDisplayUtil.CalcRealCellCount(0, 20));
        Assert.Equal(12, CardDisplayUtil.CalcRealCellCount(13, 12));
    }

    // Card names: a long name is cut to the limit, with "..." it keeps one character less.
    [Fact]
    public void CardNameIsTruncatedToTheLimit()
    {
        Assert.Equal("abcd", CardDisplayUtil.TruncateString("abcdef", 4));
        Assert.Equal("abc..", CardDisplayUtil.TruncateString("abcdef", 4, true));
        Assert.Equal("abc", CardDisplayUtil.TruncateString("abc", 4, true));
    }

    // Event grade rewards: a lower grade value is a better grade, so a reward for grade S is
    // reached by SS and S but not by A; the row is as tall as its title, rewards and margins.
    [Fact]
    public void GradeRewardCountsAsReachedForAnEqualOrBetterGrade()
    {
        var reward = new Network.EventGradeRewardInfo(GameEnum.QuestStageGrade.S, new RewardDto());

        var better = new AchievementRewardVirtualCell(0, reward, (int)GameEnum.QuestStageGrade.SS, (int)GameEnum.QuestStageGrade.SS);
        var worse = new AchievementRewardVirtualCell(1, reward, (int)GameEnum.QuestStageGrade.A, (int)GameEnum.QuestStageGrade.S);

        Assert.True(better.isObtained);
        Assert.False(worse.isObtained);
        Assert.True(worse.hasObtainedItems);
        // 58 title + 8 bottom + 70 per reward (none here) + 11 between rows.
        Assert.Equal(77f, better.CellSize.y);
    }

    // Clear rewards: with nothing to give, no reward window is made and the caller goes on.
    [Fact]
    public void ClearRewardWindowIsNotMadeWithoutRewards()
    {
        Assert.Null(BattleResultRewardWindow.Create(null, BattleResultRewardWindow.BattleResultRewardType.FIRST_CLEAR, null));
        Assert.Null(BattleResultRewardWindow.Create(null, BattleResultRewardWindow.BattleResultRewardType.STORY_CLEAR, new RewardDto()));
    }

    // Popup tutorials: every kind has a title; the kinds whose pages come from the caller
    // (event how-to ids, tower how-to lists) have no fixed pages.
    [Fact]
    public void PopupTutorialPagesComeFromTheDefineOnlyForFixedKinds()
    {
        foreach (PopupTutorialType type in System.Enum.GetValues(typeof(PopupTutorialType)))
        {
            Assert.True(HomePopupTutorialDefine.TUTORIAL_TITLE_DEFINE.ContainsKey(type));
        }

        Assert.Null(HomePopupTutorialDefine.GetTutorialDetails(PopupTutorialType.EVENT));
        Assert.Null(HomePopupTutorialDefine.GetTutorialDetails(PopupTutorialType.TOWER));
        Assert.Equal(new List<string> { "quest_select_1" }, HomePopupTutorialDefine.GetTutorialDetails(PopupTutorialType.QUEST_SELECT));
    }
    // Quest campaigns: the highest rate of the asked kind counts (rates of other kinds and rates
    // below 1 do not), and without a campaign the rate is 1.
    [Fact]
    public void QuestCampaignUsesTheHighestRateOfItsKind()
    {
        var campaigns = new List<Network.CampaignInfo>
        {
            Campaign(new CampaignValuesResponseData { campaign_type = GameEnum.CampaignType.LUNA, magnification = 2 }),
            Campaign(new CampaignValuesResponseData { campaign_type = GameEnum.CampaignType.LUNA, magnification = 3 },
                     new CampaignValuesResponseData { campaign_type = GameEnum.CampaignType.EXP, magnification = 5 }),
        };

        Assert.Equal(3, CampaignHelper.GetMagnification(campaigns, GameEnum.CampaignType.LUNA));
        Assert.Equal(5, CampaignHelper.GetMagnification(campaigns, GameEnum.CampaignType.EXP));
        Assert.Equal(1, CampaignHelper.GetMagnification(campaigns, GameEnum.CampaignType.ITEM_DROP));
        Assert.Equal(1, CampaignHelper.GetMagnification(new List<Network.CampaignInfo>(), GameEnum.CampaignType.LUNA));
    }

    private static Network.CampaignInfo Campaign(params CampaignValuesResponseData[] values)
    {
        return new Network.CampaignInfo(new CampaignMasterResponseData { campaign_id = "c", values = values });
    }
}
