using System.Collections.Generic;
using Dalnomex.Api;
using Xunit;

/// <summary>
/// The game's MessagePack serializer: responses are read as arrays in MessagePackMember order,
/// request bodies are written as maps keyed by name.
/// </summary>
public class SerializerTests
{
    [Fact]
    public void AResponsePackedByMemberIndexIsReadBackWhole()
    {
        // As the server packs it: each object an array in MessagePackMember order.
        var bytes = MessagePack.MessagePackSerializer.ConvertFromJson("[\"uc1\",\"c9\",40,1200,2,true,[4000000000,5],[1,2,3]]");

        var read = (ArenaGetRivalsRivalsCardsMainResponseData)new DalnomexMsgpackSerializer().Deserialize(typeof(ArenaGetRivalsRivalsCardsMainResponseData), bytes);

        Assert.Equal(("uc1", "c9", 40, 1200, 2, true), (read.user_card_id, read.card_id, read.level, read.exp, read.phase, read.locked));
        Assert.Equal((4000000000UL, 5UL), (read.time.create, read.time.update));
        Assert.Equal((1, 2, 3), (read.skill_levels.skill1, read.skill_levels.skill2, read.skill_levels.skill3));
    }

    [Fact]
    public void ARequestBodyIsPackedAsAMapByName()
    {
        var body = new Dictionary<string, object>
        {
            { "deck_id", 3 },
            { "abilities", new[] { new AbilitySetAbilitiesDto { position = "1", user_ability_id = "a7" } } },
        };

        var bytes = new DalnomexMsgpackSerializer().Serialize(body);

        Assert.Equal("{\"deck_id\":3,\"abilities\":[{\"position\":\"1\",\"user_ability_id\":\"a7\"}]}", MessagePack.MessagePackSerializer.ConvertToJson(bytes));
    }
}
