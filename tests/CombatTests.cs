/*
 * Plays battles through the objects and buttons a player would touch, checking wave generation,
 * damage, hero rotation, input gating, health items, and the win and game-over flows. Begin sets
 * up a fresh world and picks the encounter through EncounterManager's static fields, and
 * EncounterStage.Start then builds the battle and returns its CombatManager. Private fields such
 * as the wave list and the button groups are read through World.Get. Every wait goes through
 * EngineHost.RunUntil with a time limit in seconds, so a stalled battle fails instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    /// <summary>A player past the tutorial with three swords, going into a battle of the encounter or story quest.</summary>
    private static void Begin(string info, string storyQuest = null, QuestDifficulty difficulty = QuestDifficulty.Easy)
    {
        World.Start();
        // Index 5 puts the player beyond the early tutorial steps, where, as a later test shows, a
        // lethal hit does not fell a hero.
        Player.Instance.TutorialIndex = 5;
        foreach (string sword in new[] { "accordion", "broadsword", "spear" })
        {
            SwordCollection.Instance.AddSwordToInventory(sword);
        }
        EncounterStage.Prepare();
        // The story quest is set first, because a null info falls back to the quest's own
        // EncounterInfo. Passing neither would throw.
        EncounterManager.StoryQuest = storyQuest == null ? null : Resources.Load<StoryQuest>(storyQuest);
        EncounterManager.EncounterInfo = info == null ? EncounterManager.StoryQuest.EncounterInfo : Resources.Load<EncounterInfo>(info);
        EncounterManager.QuestDifficulty = difficulty;
        // Clears the static loot state that an earlier battle may have left behind.
        SwordLootScreen.NewSword = null;
        SwordLootScreen.IsFromHQ = false;
    }

    /// <summary>The first story quest's battle, its first wave engaged.</summary>
    private static CombatManager StoryBattle()
    {
        // No encounter info is given, so the battle takes Story00's own, on Easy.
        Begin(null, "StoryQuests/Story00");
        return EncounterStage.Start();
    }

    private static List<Wave> Waves()
    {
        return (List<Wave>)World.Get(Object.FindObjectOfType<EncounterManager>(), "_waves");
    }

    /// <summary>Taps the first living enemy every frame, as the player does, until the battle is won.</summary>
    private static void FightToTheEnd(CombatManager combat)
    {
        Assert.True(EngineHost.RunUntil(() =>
        {
            // Destroyed entries are skipped. The battle has 30 seconds to end, and then the loot
            // buttons have 20 seconds to appear.
            Enemy enemy = combat.AliveEnemies.FirstOrDefault(e => e != null && e.IsAlive);
            if (enemy != null)
            {
                EncounterStage.Tap(enemy);
            }
            return combat.BattleEnded;
        }, 30f), "the battle was not won");
        Assert.True(EngineHost.RunUntil(() => LootButtons()[0].gameObject.activeInHierarchy, 20f), "the loot was not offered");
    }

    /// <summary>Continue and upgrade, under the loot.</summary>
    private static Button[] LootButtons()
    {
        // Passing true includes inactive buttons, so indexes 0 and 1 exist before the group is
        // shown.
        return ((GameObject)World.Get(Object.FindObjectOfType<EncounterLootReward>(), "_buttons")).GetComponentsInChildren<Button>(true);
    }

    /// <summary>The game-over screen's button of that field: continue, watch-ad or close.</summary>
    private static GameObject GameOverButton(string field)
    {
        return (GameObject)World.Get(Object.FindObjectOfType<GameOverScreen>(), field);
    }

    private static void Defeat(CombatManager combat)
    {
        // Every living hero takes a 10000-point hit from the first living enemy, far above any
        // health. The party falls, and the game-over object named Screen must appear.
        foreach (EncounterHero hero in combat.Heroes.Where(hero => hero.IsAlive))
        {
            combat.Attack(combat.AliveEnemies[0], Element.Type.None, 10000f, hero);
        }
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("Screen") != null, 10f), "the game-over screen did not show");
    }

    [Fact]
    public void ARandomEncounterSpendsTheWaveBudgetCheapestWaveFirst()
    {
        Begin("EncounterInfos/Rhyboflaven", difficulty: QuestDifficulty.Hard);
        // The asserts expect Hard to turn a budget of 10 into 15 points, of which up to 1 may stay
        // unspent.
        Player.Instance.Difficulty.WaveBudget = 10;

        CombatManager combat = EncounterStage.Start();

        List<Wave> waves = Waves();
        Assert.InRange(waves.Sum(wave => wave.PointCost), 15f - 1f, 15f);
        // The list of costs must equal its own sorted copy, so the cheapest wave comes first.
        Assert.Equal(waves.Select(wave => wave.PointCost).OrderBy(cost => cost), waves.Select(wave => wave.PointCost));
        Assert.NotEmpty(combat.AliveEnemies);
        // Only the first wave is on the field at the start: its non-null enemies are exactly the
        // living ones.
        Assert.Equal(waves[0].Enemies.Count(enemy => enemy != null), combat.AliveEnemies.Count);
        Assert.NotNull(combat.ActiveHero);
    }

    [Fact]
    public void AStoryQuestFightsItsFormationsInOrderAndItsSwordGoesToTheChestFirst()
    {
        CombatManager combat = StoryBattle();
        World.FillLootScenes();
        Sword broadsword = SwordCollection.Instance.GetSwordByTag("broadsword");
        // The level before the battle, to check that the chest levels up the broadsword already
        // owned.
        int level = broadsword.Level;

        // Story00 fixes two formations costing 2 and 4, in that order, instead of spending a
        // budget.
        Assert.Equal(new[] { 2f, 4f }, Waves().Select(wave => wave.PointCost));
        // Starting the quest has already set its sword as the pending chest reward.
        Assert.Equal("broadsword", SwordLootScreen.NewSword.Tag);
        Assert.Equal(1, combat.EnemyLevel);
        FightToTheEnd(combat);
        // Index 1 is the upgrade button. With a sword pending, it leads to the chest cutscene.
        Program.Press(LootButtons()[1]);
        World.WaitForScene("EncounterChestCutscene");

        // The chest gives the sword to the collection, where the one owned levels up, then the kingdom follows.
        Assert.Equal(level + 1, broadsword.Level);
        Assert.Null(SwordLootScreen.NewSword);
        World.ContinueFromLoot();
        World.WaitForScene("Rhyboflaven");
    }

    [Fact]
    public void HitsInTheEnemysElementCountTripleAndTheLastDeathWinsTheTurn()
    {
        CombatManager combat = StoryBattle();
        // Disengaged while the hits are dealt by hand. It is engaged again before the turn that
        // must report the win.
        combat.IsEngaged = false;
        EncounterHero hero = combat.ActiveHero;
        Enemy first = combat.AliveEnemies[0];

        // The hero attacks the first enemy with 10 Multi and then 10 Single. Single is the enemy's
        // element and counts triple, so the floaters read 10 and 30: 40 damage against 44 health
        // leaves 4/44, the fraction Health reports.
        combat.Attack(hero, Element.Type.Multi, 10f, first);
        combat.Attack(hero, Element.Type.Single, 10f, first);

        // Level 1 gives the trollblin 44 health for its 40.
        Assert.Equal(4f / 44f, first.Health, 3);
        Assert.Equal(new[] { "10", "30" }, GameObject.Find("Floaters").GetComponentsInChildren<TextMeshProUGUI>().Select(text => text.text));
        // The 4 health left falls to a plain 10-point hit.
        combat.Attack(hero, Element.Type.None, 10f, first);
        Assert.False(first.IsAlive);
        Assert.DoesNotContain(first, combat.AliveEnemies);
        // Another enemy is still alive, so the turn has no result.
        Assert.Equal(TurnResult.None, combat.ProcessTurn());
        // Killing the last enemy, then engaging again, lets the next turn report the heroes' win.
        combat.Attack(hero, Element.Type.None, 1000f, combat.AliveEnemies[0]);
        combat.IsEngaged = true;
        Assert.Equal(TurnResult.HeroesWon, combat.ProcessTurn());
    }

    [Fact]
    public void EnemiesStrikeTheActiveHeroTheOtherHealsAndEarlyInTheTutorialNoHeroFalls()
    {
        CombatManager combat = StoryBattle();
        EncounterHero active = combat.ActiveHero;
        EncounterHero passive = combat.PassiveHero;
        // The passive hero starts at 50 hit points, so any healing shows as a rise above 50.
        passive.Hero.HitPoints.Current = 50f;

        // Within ten seconds the enemies must have hurt the active hero and the passive one must
        // have healed past 50.
        Assert.True(EngineHost.RunUntil(() => active.Health < 1f && passive.Hero.HitPoints.Current > 50f, 10f));

        // At tutorial index 2 a 1000-point hit leaves the hero at 10 hit points. From index 3 the
        // same hit kills, and the passive hero becomes the active one.
        Player.Instance.TutorialIndex = 2;
        combat.Attack(combat.AliveEnemies[0], Element.Type.None, 1000f, active);
        Assert.Equal(10f, active.Hero.HitPoints.Current);
        Player.Instance.TutorialIndex = 3;
        combat.Attack(combat.AliveEnemies[0], Element.Type.None, 1000f, active);
        Assert.False(active.IsAlive);
        Assert.Same(passive, combat.ActiveHero);
    }

    [Fact]
    public void InputActsOnlyWhenAllowed()
    {
        CombatManager combat = StoryBattle();
        int active = CombatManager.ActiveHeroIndex;
        EncounterHero hero = combat.ActiveHero;
        Enemy enemy = combat.AliveEnemies[0];
        Player player = Player.Instance;

        // Priming without a full charge is ignored.
        combat.PrimeAbility();
        Assert.False(combat.AbilityPrimed);
        player.AbilityCharge = player.AbilityChargeThreshold;
        combat.PrimeAbility();
        Assert.True(combat.AbilityPrimed);
        Sword sword = hero.Sword.Sword;
        // While the ability is primed, a sword swap and a hero switch are refused: the sword and
        // the active index stay.
        combat.SwapSwords(active);
        combat.ActivateHero(1 - active);
        Assert.Same(sword, hero.Sword.Sword);
        Assert.Equal(active, CombatManager.ActiveHeroIndex);
        // A background click calls off the primed ability without disengaging.
        combat.BackgroundClick();
        Assert.False(combat.AbilityPrimed);
        Assert.True(combat.IsEngaged);

        combat.PrimeAbility();
        // Tapping an enemy with the ability primed spends the whole charge at once. The hit itself
        // lands over later frames.
        EncounterStage.Tap(enemy);
        Assert.Equal(0f, player.AbilityCharge);
        Assert.True(EngineHost.RunUntil(() => enemy.Health < 1f && combat.IsEngaged, 10f), "the ability did not hit");

        // A primed item use also blocks switching heroes.
        combat.PrimeItemUse();
        combat.ActivateHero(1 - active);
        Assert.Equal(active, CombatManager.ActiveHeroIndex);
        combat.BackgroundClick();
        // With attacks disabled, a tap after the hero's cooldown has run out deals no damage.
        combat.DisableAttacks = true;
        float health = combat.AliveEnemies[0].Health;
        EngineHost.RunUntil(() => hero.Cooldown <= 0f, 5f);
        EncounterStage.Tap(combat.AliveEnemies[0]);
        Assert.Equal(health, combat.AliveEnemies[0].Health);

        // The other hero is killed, and switching to a fallen hero is refused.
        combat.Attack(enemy, Element.Type.None, 1000f, combat.Heroes[1 - active]);
        combat.ActivateHero(1 - active);
        Assert.Equal(active, CombatManager.ActiveHeroIndex);

        // The last hero falls with the ability primed: it is called off and the battle stays over.
        combat.DisableAttacks = false;
        player.AbilityCharge = player.AbilityChargeThreshold;
        combat.PrimeAbility();
        Defeat(combat);
        Assert.False(combat.AbilityPrimed);
        Assert.False(combat.IsEngaged);
    }

    /// <summary>The item the player has selected, dropped on a hero.</summary>
    private static void Use(CarouselHealthItem item, EncounterItemDrop hero)
    {
        item.IsSelected = true;
        World.DragOnto(item.gameObject, hero.gameObject);
    }

    [Fact]
    public void ARevivalWorksOnAFallenHeroAHealingOnAnInjuredOneAndAWrongPairIsNotUsedUp()
    {
        CombatManager combat = StoryBattle();
        GameObject root = combat.gameObject;
        // The health carousel and two hero drop targets are built under the battle's object, with
        // their private fields wired by name.
        GameObject row = World.Part(root, "Items");
        GameObject itemPrefab = World.Add<CarouselHealthItem>(EngineHost.Prefab("HealthItem")).gameObject;
        World.Add<CarouselItemDrag>(itemPrefab, ("_graphic", EngineHost.Prefab("Graphic")));
        Program.Child<HealthCarousel>(root, ("_content", row.transform), ("_carouselItemPrefab", itemPrefab), ("_combatManager", combat));
        EncounterItemDrop[] onHero = Enumerable.Range(0, 2)
            .Select(i => Program.Child<EncounterItemDrop>(root, ("_combatManager", combat), ("_heroIndex", i))).ToArray();
        // One frame lets the carousel create its items before they are read.
        EngineHost.Frame();
        CarouselHealthItem[] items = row.GetComponentsInChildren<CarouselHealthItem>();
        // The row positions this test relies on: 1 for the potion, 2 for the big potion and 3 for
        // the feather. Each used item starts with one carried.
        CarouselHealthItem potion = items[1];
        CarouselHealthItem feather = items[3];
        potion.GetHealthItem().CarryAmount = 1;
        feather.GetHealthItem().CarryAmount = 1;
        Hero first = Player.Instance.Party.Heroes[0];

        // The first hero is alive and at full health, so neither item is used and both counts stay
        // at 1.
        Use(potion, onHero[0]);
        Use(feather, onHero[0]);
        Assert.Equal(1, potion.GetHealthItem().CarryAmount);
        Assert.Equal(1, feather.GetHealthItem().CarryAmount);

        first.HitPoints.Current = first.HitPoints.Maximum / 2f;
        CarouselHealthItem bigPotion = items[2];
        // With none carried, the big potion does nothing, even on an injured hero.
        bigPotion.GetHealthItem().CarryAmount = 0;
        Use(bigPotion, onHero[0]);
        Assert.Equal(first.HitPoints.Maximum / 2f, first.HitPoints.Current);
        Assert.Equal(0, bigPotion.GetHealthItem().CarryAmount);
        // The potion does heal the injured hero, which uses up its single carry.
        Use(potion, onHero[0]);
        Assert.True(first.HitPoints.Current > first.HitPoints.Maximum / 2f);
        Assert.Equal(0, potion.GetHealthItem().CarryAmount);

        // Only the feather revives the fallen second hero, and using it spends its carry.
        combat.Attack(combat.AliveEnemies[0], Element.Type.None, 10000f, combat.Heroes[1]);
        Assert.False(Player.Instance.Party.Heroes[1].IsAlive);
        Use(feather, onHero[1]);
        Assert.True(Player.Instance.Party.Heroes[1].IsAlive);
        Assert.Equal(0, feather.GetHealthItem().CarryAmount);
    }

    [Fact]
    public void AWonEncounterRaisesTheBudgetGathersTheLootLevelsUpAndGoesBackToTheKingdom()
    {
        Begin("EncounterInfos/Rhyboflaven");
        Player player = Player.Instance;
        player.Difficulty.WaveBudget = 4;
        // Experience is one point short of Balancing's requirement for level 1, so the battle's
        // experience must bring the party to level 1.
        player.Party.Experience = Balancing.GetRequiredExp(1) - 1f;
        CombatManager combat = EncounterStage.Start();
        // The first hero is nearly dead, and the win must restore it to maximum.
        combat.Heroes[0].Hero.HitPoints.Current = 1f;

        FightToTheEnd(combat);

        Assert.Equal(1, player.EncountersWon);
        // A win raises the budget from 4 to 6.
        Assert.Equal(6, player.Difficulty.WaveBudget);
        Assert.Equal(1, player.Party.Level);
        Assert.Equal(player.Party.Heroes[0].HitPoints.Maximum, player.Party.Heroes[0].HitPoints.Current);
        Program.Press(LootButtons()[0]);
        // Continue goes to the chest cutscene only when a sword is pending. Otherwise it goes
        // straight to the kingdom.
        World.WaitForScene(SwordLootScreen.NewSword != null ? "EncounterChestCutscene" : "Rhyboflaven");
        // Splints must equal the loot reward for level 1, to three decimals.
        Assert.Equal(Balancing.GetEncounterLootReward(1), player.Splints, 3);
        Assert.Equal(EncounterResult.Succes, MapDataController.Instance.GetMapState());
    }

    [Fact]
    public void AnAdThatPaysRevivesTheHeroesOnceAndContinueThenRetreats()
    {
        CombatManager combat = StoryBattle();
        // After the retreat, this budget of 12 is expected to read 7.
        Player.Instance.Difficulty.WaveBudget = 12;
        Defeat(combat);
        Assert.True(GameOverButton("_watchAdButton").activeSelf);
        Assert.False(GameOverButton("_continueButton").activeSelf);

        // The ad is made ready and set to pay a revive reward before the press.
        RewardBasedVideoAd.Instance.SimulateLoaded();
        RewardBasedVideoAd.Instance.SimulateReward("revive", 1);
        Program.Press(GameOverButton("_watchAdButton").GetComponent<Button>());
        Assert.True(EngineHost.RunUntil(() => combat.AliveHeroes.Count == 2 && combat.IsEngaged, 10f), "the ad did not revive the heroes");

        // A second defeat no longer offers the ad, so continue is the way out, and it counts as a
        // failed encounter.
        Defeat(combat);
        Assert.False(GameOverButton("_watchAdButton").activeSelf);
        Program.Press(GameOverButton("_continueButton").GetComponent<Button>());
        World.WaitForScene("Rhyboflaven");
        Assert.Equal(EncounterResult.Fail, MapDataController.Instance.GetMapState());
        Assert.Equal(7, Player.Instance.Difficulty.WaveBudget);
    }

    [Fact]
    public void AnAdThatPaysNothingLeavesThePartyDownAndTheScreenUsable()
    {
        CombatManager combat = StoryBattle();
        Defeat(combat);

        // The ad is loaded but given no reward.
        RewardBasedVideoAd.Instance.SimulateLoaded();
        Program.Press(GameOverButton("_watchAdButton").GetComponent<Button>());
        CanvasGroup screen = GameObject.Find("GameOver").GetComponent<CanvasGroup>();
        // Waits until the ad has been shown once and the screen accepts input again, so close
        // still works.
        Assert.True(EngineHost.RunUntil(() => RewardBasedVideoAd.Instance.ShownCount == 1 && screen.interactable, 10f));

        Assert.Empty(combat.AliveHeroes);
        Assert.False(Player.Instance.Party.Heroes[0].IsAlive);
        Program.Press(GameOverButton("_closeButton").GetComponent<Button>());
        World.WaitForScene("Rhyboflaven");
    }
}
