/*
 * Builds battles in-process from quest-start response records and drives them through the game's
 * own battle classes, to check damage, effects, AI targeting, waves, continues and turn limits.
 * Skill and Unit make the records. StartBattle passes the enemy waves through QuestStartInfo,
 * appends the party as user-side characters, builds a BattleInfo and opens its first wave. Act
 * plays one actor's turn: the AI's choice, the skill manager's prepare, execute, attack and
 * finalize steps, then a turn count. Run repeats such turns in descending speed order until a win,
 * a loss or a draw.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Dalnomex.Api;
using Game;
using Game.AI;
using Game.AttachEffect;
using GameEnum;
using Network;
using UnityEngine;
using Xunit;

// The battle reads the local settings (skip animations) while it runs skills.
[Collection("LocalSettings")]
public class BattleTests
{
    // Building units asks the asset catalogue which icons exist: an empty catalogue will do (a first
    // Setup only; one already made stays).
    public BattleTests()
    {
        // xUnit makes a new instance for each test, so this runs before every test.
        Evvivia.EvviviaManager.Setup(new Evvivia.EvviviaSettings { serverUrl = "http://127.0.0.1:9/", appId = "battle-tests", version = 1 });
    }

    // ---- a battle built from a quest start's data ----

    static QuestStartWavesEnemiesSkillsResponseData Skill(SkillBattleTarget group, SkillEffectEffectType type, int value,
        SkillEffectTarget target = SkillEffectTarget.ONE, int turn = 0)
    {
        // Each skill carries a single effect entry of the given type, with rank 1, target_num 1,
        // probability 100 and a RATED_VALUE value. skill_id and name are the effect type's name,
        // and the entry id is that name plus "_1". Attack() is ATK at 100, which the damage tests
        // read as attack × 100%.
        return new QuestStartWavesEnemiesSkillsResponseData
        {
            skill_id = type.ToString(), name = type.ToString(), battle_target = group, skill_type = SkillType.ACTIVE, max_level = 1,
            effect = new QuestStartWavesEnemiesSkillsEffectResponseData
            {
                effect_list = new[]
                {
                    new QuestStartWavesEnemiesSkillsEffectEffectListResponseData
                    {
                        skill_effect_id = type + "_1", name = type.ToString(), rank = 1, target = target, target_num = 1,
                        probability = 100, is_main_group = true,
                        detail = new QuestStartWavesEnemiesSkillsEffectEffectListDetailResponseData
                        {
                            effect_type = type, value = value, value_type = SkillEffectValueType.RATED_VALUE, turn = turn,
                        },
                    },
                },
            },
        };
    }

    static QuestStartWavesEnemiesSkillsResponseData Attack() => Skill(SkillBattleTarget.ENEMY, SkillEffectEffectType.ATK, 100);

    /// <summary>
    /// The id serves as the name, character set, motion set and icon, so Find can look a unit up by
    /// its id. Level and accuracy are fixed. With no skills passed, the unit gets the plain Attack.
    /// </summary>
    static QuestStartWavesEnemiesResponseData Unit(string id, GameEnum.Attribute attribute, int hp, int attack, int defense, int speed,
        params QuestStartWavesEnemiesSkillsResponseData[] skills)
    {
        return new QuestStartWavesEnemiesResponseData
        {
            enemy_id = id, name = id, attribute = attribute.ToString(), level = 1,
            parameter = new QuestStartWavesEnemiesParameterResponseData { health = hp, attack = attack, defense = defense, speed = speed, accuracy = 100 },
            model = new QuestStartWavesEnemiesModelResponseData { character_set_id = id, motion_set_id = id, resource_icon = id },
            skills = skills.Length > 0 ? skills : new[] { Attack() },
        };
    }

    // The quest start's enemy waves go through QuestStartInfo; the party comes from the same start data
    // shape (the deck cards need the card master) and is put on the user's side.
    static BattleInfo StartBattle(QuestStartWavesEnemiesResponseData[] party, params QuestStartWavesEnemiesResponseData[][] waves)
        => StartBattle(0, party, waves);

    /// <summary>
    /// A turnLimit of 0 is what the two-argument overload passes.
    /// </summary>
    static BattleInfo StartBattle(int turnLimit, QuestStartWavesEnemiesResponseData[] party, params QuestStartWavesEnemiesResponseData[][] waves)
    {
        var dto = new QuestStartResponseDto
        {
            stage_id = "stage", token = "token",
            waves = waves.Select(w => new QuestStartWavesResponseData { enemies = w }).ToArray(),
            deck_cards = new QuestStartDeckCardsResponseData[0],
            stage_model = new QuestStartStageModelResponseData(),
        };
        var start = new QuestStartInfo().SetByResponse(dto);
        // Set after SetByResponse, so the test's limit replaces whatever the response set.
        start.situation.turnLimit = turnLimit;
        // The party goes through the same wave conversion as the enemies. Each resulting character
        // takes its list position as index and positionIndex before it joins start.characters.
        var members = QuestStartHelper.CreateWaveData(new QuestStartWavesResponseData { enemies = party });
        for (int i = 0; i < members.enemies.Count; i++)
        {
            var c = members.enemies[i].character;
            c.index = i;
            c.positionIndex = i;
            start.characters.Add(c);
        }
        var battle = new BattleInfo(new BattleDataBuilder().Build(start));
        // This first call puts wave one on the field; turns can't start without it. Calling it
        // again moves to the next wave, which then reads waveCount 1.
        battle.executeInfo.InitializeWave();
        return battle;
    }

    static BattleSkillManager Skills(BattleInfo battle)
    {
        // The manager is a component, so it needs a GameObject before Initialize ties it to this
        // battle.
        var manager = new GameObject("skills").AddComponent<BattleSkillManager>();
        manager.Initialize(battle);
        return manager;
    }

    /// <summary>
    /// Single throws unless exactly one character has the name, so unit ids within a battle must
    /// differ.
    /// </summary>
    static BattleCharacterInfo Find(BattleInfo battle, string name) =>
        battle.executeInfo.GetCharacter(c => c.name == name).Single();

    // One turn as the wave plays it: the seat's AI picks skill and target, the skill is registered and
    // resolved, then the actor's turn ends.
    static void Act(BattleSkillManager manager, BattleInfo battle, BattleCharacterInfo actor, TargetingOverriderBase mark = null)
    {
        var ai = BattleAILogicFactory.CreateAILogic(battle.fixedInfo, actor);
        // A null mark leaves the AI's own target choice in place.
        ai.customTargetingLogic = mark;
        ai.GenerateAIResult(battle.executeInfo);
        // Both lists are taken before the skill runs, so they hold who was alive or dead at the
        // turn's start.
        var turn = battle.executeInfo.GetCharacter(c => c.isAlive);
        var dead = battle.executeInfo.GetCharacter(c => c.isDie);
        manager.PrepareTurn(actor);
        manager.ExecuteSkill(actor, actor.skills[ai.skillIndex], ai.targetIndex);
        manager.AttackTurn(actor, turn, dead);
        manager.FinalizeTurn(actor, turn);
        // One count per actor's turn, not per round: two actors acting once each make turnCount 2.
        battle.executeInfo.CountUpTurn();
    }

    static GameEnum.BattleEndType Run(BattleInfo battle, int maxRounds = 100)
    {
        var manager = Skills(battle);
        for (int round = 0; round < maxRounds; round++)
        {
            // The order is recomputed each round and copied with ToList, so deaths mid-round don't
            // alter the loop. The isAlive check below skips anyone killed earlier in the same
            // round.
            foreach (var actor in battle.executeInfo.GetCharacter(c => c.isAlive).OrderByDescending(c => c.mainSpeed).ToList())
            {
                if (!battle.executeInfo.HasAliveEnemy())
                {
                    // With the enemies gone, the last wave means a win. Otherwise the next wave
                    // opens and the break starts a new round, so the new enemies join the speed
                    // order.
                    if (battle.executeInfo.waveInfo.IsBattleEnd()) return GameEnum.BattleEndType.WIN;
                    battle.executeInfo.InitializeWave();
                    break;
                }
                if (!battle.executeInfo.HasAliveAlly()) return GameEnum.BattleEndType.LOSE;
                if (!BattleUtility.HasNextTurn(battle.executeInfo, battle.fixedInfo)) return GameEnum.BattleEndType.DRAW;
                if (actor.isAlive) Act(manager, battle, actor);
            }
        }
        // Hitting maxRounds without an outcome is reported as a draw.
        return GameEnum.BattleEndType.DRAW;
    }

    [Fact]
    public void QuestStartBattleRunsThroughBothWavesToAWin()
    {
        // Hero attack 400 less half of defence 20 gives about 390, which kills the 300-health
        // slime in one hit. The 600-health golem takes two.
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 400, 100, 200) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 300, 50, 20, 50) },
            new[] { Unit("golem", GameEnum.Attribute.RED, 600, 50, 20, 50) });

        Assert.Equal(GameEnum.BattleEndType.WIN, Run(battle));
        Assert.Equal(1, battle.executeInfo.waveInfo.waveCount);
        Assert.True(Find(battle, "hero").isAlive);
        Assert.True(Find(battle, "golem").isDie);
        // Left alone, the battle's check finds nothing (the next wave's new speeds are its own change): questEnd's attack_score 0.
        Assert.Equal(0, battle.executeInfo.userPlayingInfo.GetZkStonePoint());
    }

    [Fact]
    public void AValueChangedOutsideACheckIsCountedAtTheNextCheck()
    {
        // Hero attack 200 against defence 100 gives about 150 per hit, so the 1000-health slime
        // survives both turns.
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 1000, 1, 100, 50) },
            new[] { Unit("golem", GameEnum.Attribute.RED, 900, 1, 0, 50) });
        var manager = Skills(battle);
        var hero = Find(battle, "hero");
        // A normal turn leaves the count at 0.
        Act(manager, battle, hero);
        Assert.Equal(0, battle.executeInfo.userPlayingInfo.GetZkStonePoint());

        // The slime's health drops behind the battle's back, with no check and seal round it.
        Find(battle, "slime").Damage(500);
        // The 500 taken outside any check is picked up by this turn's check, raising the count to
        // 1.
        Act(manager, battle, hero);

        Assert.Equal(1, battle.executeInfo.userPlayingInfo.GetZkStonePoint());
    }

    [Fact]
    public void QuestEndsAverageDamageIsTheHitsTotalOverTheirCount()
    {
        // Same numbers as the last test: about 150 per hit, and the slime lives through three.
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 1000, 1, 100, 50) });
        var manager = Skills(battle);
        var hero = Find(battle, "hero");
        var slime = Find(battle, "slime");
        Act(manager, battle, hero);
        Act(manager, battle, hero);
        Act(manager, battle, hero);

        // Three hits of about 150 each: the average is about 150, not the largest hit over three.
        var playing = battle.executeInfo.userPlayingInfo;
        Assert.Equal(3, playing.damageCount);
        // Integer division of the slime's total loss by the hit count, matching the stored
        // average.
        Assert.Equal((1000 - slime.currentHp) / 3, playing.damageAverage);
        Assert.Equal(0, playing.GetZkStonePoint());
    }

    [Fact]
    public void AnAttackTakesAttackLessHalfTheDefenceWithinTheDamageRange()
    {
        // Attack 200 and defence 100, with both sides the same attribute, so no attribute bonus
        // applies.
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 1000, 50, 100, 50) });
        var slime = Find(battle, "slime");

        Act(Skills(battle), battle, Find(battle, "hero"));

        // 200 × 100% − 100 × 50% = 150, give or take the damage range of 5.
        Assert.InRange(1000 - slime.currentHp, 145, 155);
    }

    [Fact]
    public void AnAdvantagedAttributeHitsHalfAgainAsHard()
    {
        // Same numbers as the last test except the target is GREEN.
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200) },
            new[] { Unit("leaf", GameEnum.Attribute.GREEN, 1000, 50, 100, 50) });
        var leaf = Find(battle, "leaf");

        Act(Skills(battle), battle, Find(battle, "hero"));

        // RED is good against GREEN: attack 200 + 50% = 300, less half the defence: 250 (±5).
        Assert.Equal(Compatibility.GOOD, BattleUtility.GetCompatibility(battle.fixedInfo.situation.battleType, Find(battle, "hero"), leaf));
        Assert.InRange(1000 - leaf.currentHp, 245, 255);
    }

    [Fact]
    public void PoisonStaysOnTheTargetAndHurtsAtTheEndOfItsTurn()
    {
        // The witch's only skill is a 10-value poison lasting 3 turns. The slime's only skill
        // heals itself by 0, so it never hurts anyone.
        var battle = StartBattle(
            new[] { Unit("witch", GameEnum.Attribute.RED, 3000, 10, 100, 200, Skill(SkillBattleTarget.ENEMY, SkillEffectEffectType.POISON, 10, turn: 3)) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 1000, 1, 100, 50, Skill(SkillBattleTarget.USER, SkillEffectEffectType.HEAL, 0)) });
        var manager = Skills(battle);
        var slime = Find(battle, "slime");

        Act(manager, battle, Find(battle, "witch"));
        Assert.Contains(slime.attachEffects, e => e is Poison);
        // Applying the poison costs nothing at once.
        Assert.Equal(1000, slime.currentHp);

        var turn = battle.executeInfo.GetCharacter(c => c.isAlive);
        // Finalizing the slime's own turn triggers the poison.
        manager.FinalizeTurn(slime, turn);

        // 10% of the total health.
        Assert.Equal(900, slime.currentHp);
    }

    [Fact]
    public void TheAiAimsAtTheEnemyTheUserMarked()
    {
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200) },
            new[] { Unit("a", GameEnum.Attribute.RED, 1000, 1, 100, 50), Unit("b", GameEnum.Attribute.RED, 1000, 1, 100, 50) });
        // Without the mark, the AI could hit either of the two identical enemies.
        var mark = new BattleAutoUserTargeting();
        mark.OnSelectTargeting(Find(battle, "b"));

        Act(Skills(battle), battle, Find(battle, "hero"), mark);

        Assert.True(Find(battle, "b").currentHp < 1000);
        Assert.Equal(1000, Find(battle, "a").currentHp);
    }

    [Fact]
    public void TheNextWaveBringsItsEnemiesAndKeepsTheParty()
    {
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 100, 1, 0, 50) },
            new[] { Unit("golem", GameEnum.Attribute.RED, 900, 1, 0, 50), Unit("bat", GameEnum.Attribute.RED, 90, 1, 0, 50) });
        var hero = Find(battle, "hero");
        // Party damage taken before the wave change should carry over.
        hero.Damage(500);

        battle.executeInfo.InitializeWave();

        Assert.Equal(1, battle.executeInfo.waveInfo.waveCount);
        // Sorted by name so the check ignores the order the wave lists them in.
        Assert.Equal(new[] { "bat", "golem" }, battle.executeInfo.GetEnemyCharacter(0).Select(c => c.name).OrderBy(n => n));
        // 3000 less 500: the next wave neither heals nor replaces the party.
        Assert.Equal(2500, Find(battle, "hero").currentHp);
    }

    [Fact]
    public void AHitTheAttributeFullyBlocksStaysBlockedUnderADamageCut()
    {
        var guard = Skill(SkillBattleTarget.USER, SkillEffectEffectType.RED_DEF_UP, 100, turn: 3);
        // Both effects are joined into one skill, so a single slime action applies a full red
        // resistance (100) and a damage cut (20) together.
        guard.effect.effect_list = guard.effect.effect_list
            .Concat(Skill(SkillBattleTarget.USER, SkillEffectEffectType.IMPREGNABLE, 20, turn: 3).effect.effect_list).ToArray();
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 1000, 1, 100, 50, guard) });
        var manager = Skills(battle);
        var slime = Find(battle, "slime");
        // The slime acts first, so its self-targeted guard is on before the red hero attacks.
        Act(manager, battle, slime);

        Act(manager, battle, Find(battle, "hero"));

        // A full red resistance blocks the red hit; the damage cut must not turn the block into 1 damage.
        Assert.Equal(1000, slime.currentHp);
    }

    [Fact]
    public void AContinueRevivesTheFallenPartyAndGrantsAnotherTurnLimit()
    {
        var battle = StartBattle(
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 200, 100, 200), Unit("mage", GameEnum.Attribute.RED, 2000, 200, 100, 150) },
            new[] { Unit("slime", GameEnum.Attribute.RED, 100, 1, 0, 50) });
        var hero = Find(battle, "hero");
        // Damage equal to full health fells the hero, while the mage drops to 1500.
        hero.Damage(3000);
        Find(battle, "mage").Damage(500);
        // A revive key is set as if the continue had been paid for.
        battle.executeInfo.apiCacheInfo.UpdateReviveCacheKey("paid");
        var phase = new GameObject("continue").AddComponent<BattleContinuePhase>();

        // The revival itself runs before the phase waits for its effect.
        var run = (IEnumerator)typeof(BattleContinuePhase).GetMethod("_Execute", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(phase, new object[] { null, battle.executeInfo, null, null });
        run.MoveNext();

        Assert.Equal(3000, Find(battle, "hero").currentHp);
        // The living mage stays at 1500: only the fallen hero comes back, at full health.
        Assert.Equal(1500, Find(battle, "mage").currentHp);
        Assert.Equal(1, battle.executeInfo.userPlayingInfo.continueCount);
        Assert.Null(battle.executeInfo.apiCacheInfo.reviveCacheKey);
    }

    [Fact]
    public void ABattleOutOfTurnsIsADrawUntilAContinueGivesMoreTurns()
    {
        // Attack 1 against defence 1000 barely scratches the 99999-health wall, so turns run out
        // first. Hero (speed 200) then wall each act once, making turnCount 2. The next round's
        // check finds no turn left.
        var battle = StartBattle(2,
            new[] { Unit("hero", GameEnum.Attribute.RED, 3000, 1, 1000, 200) },
            new[] { Unit("wall", GameEnum.Attribute.RED, 99999, 1, 1000, 50) });

        Assert.Equal(GameEnum.BattleEndType.DRAW, Run(battle));
        Assert.Equal(2, battle.executeInfo.turnCount);
        Assert.False(BattleUtility.HasNextTurn(battle.executeInfo, battle.fixedInfo));

        // Each continue adds another turn limit, so turns remain after one.
        battle.executeInfo.userPlayingInfo.CountUpContinue();
        Assert.True(BattleUtility.HasNextTurn(battle.executeInfo, battle.fixedInfo));
    }
}
