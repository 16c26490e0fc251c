using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Home;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class TrainingFriendServerTests
{
    // From my page through the game's own connections: a training started and cut short by a cheer (its support points
    // spent) ends with the menu's reward item; following back the user who asked makes a friend and answers the request
    // (the count my page shows drops to 0) and puts them first among the quest's supporters; a new name shows in the user's data and profile.
    [Fact]
    public void TrainingFriendsAndProfileChangeWhatTheUserSees()
    {
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            var user = DalnomexDataManager.GetUser();

            // The training screen's start (TrainingTopDisplay), its start, cheer and end (TrainingHelper's connections).
            var training = DalnomexDataManager.GetTrainingInfo();
            bool done = false, ok = false;
            home.StartCoroutine(Home.Training.TrainingHelper.ExecuteTopAPI(s => { done = true; ok = s; },
                (dto1, dto2) => training.Update(dto2.trainings) && training.Update(dto2.cheers) && training.Update(dto2.frames)));
            Assert.True(Player.RunUntil(() => done, 300) && ok);
            Assert.Equal(2, training.SlotList.Count);
            var start = new Network.TrainingMultiStartConnection(new List<Dalnomex.Api.TrainingMultiStartTrainingsDto>
                { new Dalnomex.Api.TrainingMultiStartTrainingsDto { training_id = "1", character_id = "miy", frame_id = "1" } }, (dto1, dto2) => training.Update(dto2.training));
            Assert.True(Player.RunUntil(() => !start.keepWaiting, 300) && start.IsSuccess);
            Assert.NotEqual(0UL, Home.Training.TrainingHelper.GetRemaindTime(training.MenuList, training.TrainingList[0]));
            var cheer = new Network.TrainingShortcutConnection("miy", "PLUM", (dto1, dto2, dto3) => training.Update(dto2.training), true);
            Assert.True(Player.RunUntil(() => !cheer.keepWaiting, 300) && cheer.IsSuccess);
            Assert.Equal(40, user.supportPoint);
            Assert.Equal(0UL, Home.Training.TrainingHelper.GetRemaindTime(training.MenuList, training.TrainingList[0]));
            Dalnomex.Api.TrainingMultiEndResponseDto ended = null;
            var end = new Network.TraningMultiEndConnection(new List<string> { "miy" }, (dto1, dto2, dto3) => (ended = dto1) != null && training.Update(dto2.training));
            Assert.True(Player.RunUntil(() => !end.keepWaiting, 300) && end.IsSuccess);
            Assert.Equal("item_exp_01", ended.list[0].rewards.training.item[0].item_id);
            Assert.Equal(11, user.GetUserItem("item_exp_01").quantity);
            Assert.Empty(training.TrainingList);

            // The friend screen's list (FriendTopDisplay), a follow back (OtherProfileWindow), the list again.
            Network.FriendListInfo friends = null;
            Dalnomex.Api.FriendCountResponseDto count = null;
            var list = new Network.FriendListConnection((dto, dto2) => (friends = new Network.FriendListInfo(dto)) != null && (count = dto2) != null);
            Assert.True(Player.RunUntil(() => !list.keepWaiting, 300) && list.IsSuccess);
            Assert.Equal(1, count.count);
            Assert.Equal(GameEnum.FriendStatus.FOLLOWER, friends.followers[0].friendUser.friendStatus);
            var follow = new Network.FriendFollowConnection(friends.followers[0].friendUser.userId, (dto, dto2) => dto.friend_status == GameEnum.FriendStatus.FRIEND);
            Assert.True(Player.RunUntil(() => !follow.keepWaiting, 300) && follow.IsSuccess);
            list = new Network.FriendListConnection((dto, dto2) => (friends = new Network.FriendListInfo(dto)) != null && (count = dto2) != null);
            Assert.True(Player.RunUntil(() => !list.keepWaiting, 300) && list.IsSuccess);
            Assert.Equal(0, count.count);
            Assert.Single(friends.follows);
            // The quest's supporter choice (QuestSupportContent): the new friend comes first.
            Network.SupporterInfo supporter = null;
            var supporters = new Network.SupporterListConnection(dto => (supporter = new Network.SupporterInfo(dto.supporters[0])) != null);
            Assert.True(Player.RunUntil(() => !supporters.keepWaiting, 300) && supporters.IsSuccess);
            Assert.Equal(GameEnum.SupporterStatus.FRIEND, supporter.type);

            // The name change window (NameChangeContents), then the profile (MyProfileDisplay).
            var rename = new Network.UserChangeNameConnection("Tester", (dto1, dto2) => dto1.success);
            Assert.True(Player.RunUntil(() => !rename.keepWaiting, 300) && rename.IsSuccess);
            Assert.Equal("Tester", user.name);
            Dalnomex.Api.ProfileGetResponseDto profile = null;
            var get = new Network.ProfileGetConnection(user.userId, dto => (profile = dto) != null);
            Assert.True(Player.RunUntil(() => !get.keepWaiting, 300) && get.IsSuccess);
            Assert.Equal("Tester", profile.name);
        }
        finally
        {
            StartTests.Stop(server);
        }
    }
}
