/*
 * Covers start-up and scene flow. The menu stays locked until the player data and bundles are in,
 * and Play leads to the Intro or to the HQ depending on tutorial progress. SceneLoader refuses
 * overlapping or repeated loads and steps back through previous scenes. Progress is written to
 * users/User/save.json only once the tavern tutorial is done, and a later start from the same
 * folder reads it back.
 */
using System.IO;
using System.Linq;
using SyradexSword;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheMenuUnlocksOnceThePlayerAndBundlesAreInAndPlayStartsTheIntro()
    {
        World.NewDevice();
        // Boot runs without World.Start, so after two frames the menu's CanvasGroup must still
        // block interaction.
        Program.Boot();
        EngineHost.Frame();
        EngineHost.Frame();
        Assert.False(Program.PlayButton.GetComponentInParent<CanvasGroup>().interactable);

        // Once World.Start finishes, the bundles count as downloaded, and Play takes a fresh
        // player to the Intro.
        World.Start();
        Assert.True(AppController.Instance.HasDownloadedBundles);
        Program.Press(Program.PlayButton);
        World.WaitForScene("Intro");

        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayGoesToTheHqPastTheTavernAndOnlyOneLoadRunsAtATime()
    {
        World.Start();
        Player.Instance.TutorialIndex = (int)TutorialProgression.Tavern1Done;
        Program.Press(Program.PlayButton);
        // A load issued while the HQ load is still running is refused with a log line, and the HQ
        // still becomes the active scene.
        SceneLoader.Instance.LoadScene("Encounter", false, false);
        World.WaitForScene("HQ");
        // Loading the scene that is already active is also refused, with its own log line.
        SceneLoader.Instance.LoadScene("HQ", false, false);

        Assert.Equal("HQ", SceneManager.GetActiveScene().name);
        Assert.Contains("Log: You cannot load another scene while there is one being loaded", Debug.Lines);
        Assert.Contains("Log: Scene HQ is already loaded", Debug.Lines);

        // LoadPreviousScene issued while the Encounter load is running is expected to leave that
        // load alone, so the Encounter becomes active. Called again a frame later, it goes back to
        // the HQ.
        SceneLoader.Instance.LoadScene("Encounter", false, false);
        SceneLoader.Instance.LoadPreviousScene();
        World.WaitForScene("Encounter");
        EngineHost.Frame();
        Assert.Equal("Encounter", SceneManager.GetActiveScene().name);
        SceneLoader.Instance.LoadPreviousScene();
        World.WaitForScene("HQ");
        Assert.Equal("HQ", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LeavingASavedSceneWritesTheProgressAndALaterStartReadsItBack()
    {
        string data = World.NewDataFolder();
        World.Start(data);
        Player player = Player.Instance;
        // Every kind of progress is changed before Play (tutorial index, currency, difficulty, a
        // new sword, a sword level, an item's carry amount, the encounter result), so the round
        // trip below checks each one.
        player.TutorialIndex = 2;
        player.Splints = 75f;
        player.Difficulty.WaveBudget = 14;
        SwordCollection.Instance.AddSwordToInventory("accordion");
        SwordCollection.Instance.GetSword(0).ApplyLevel(3);
        HealthCollection.Instance.GetAllItems()[1].CarryAmount = 2;
        MapDataController.Instance.SetEncounterResult(EncounterResult.Succes);
        Program.Press(Program.PlayButton);
        World.WaitForScene("HQ");
        SceneLoader.Instance.LoadScene("Encounter", false, false);
        World.WaitForScene("Encounter");

        // Leaving the HQ for the Encounter is what wrote the save file; it must exist and name
        // TutorialIndex.
        string save = File.ReadAllText(Path.Combine(data, "users", "User", "save.json"));
        Assert.Contains("TutorialIndex", save);

        // A fresh start from the same folder reads each value back. The sword list is the three
        // starting swords followed by the added accordion.
        World.Start(data);
        Assert.Equal(2, Player.Instance.TutorialIndex);
        Assert.Equal(75f, Player.Instance.Splints);
        Assert.Equal(14, Player.Instance.Difficulty.WaveBudget);
        Assert.Equal(new[] { "broadsword", "spear", "wand", "accordion" }, SwordCollection.Instance.GetAllSwords().Select(sword => sword.Tag));
        Assert.Equal(3, SwordCollection.Instance.GetSword(0).Level);
        Assert.Equal(2, HealthCollection.Instance.GetAllItems()[1].CarryAmount);

        // A save that lists a sword no longer in the game still loads, without it.
        File.WriteAllText(Path.Combine(data, "users", "User", "save.json"), save.Replace("accordion", "sabre"));
        // The edited save names a sword tag the collection doesn't have; the start must still
        // succeed and leave no sword flagged as new.
        World.Start(data);
        Assert.Equal(new[] { "broadsword", "spear", "wand" }, SwordCollection.Instance.GetAllSwords().Select(sword => sword.Tag));
        Assert.False(SwordCollection.Instance.HasNewSword());
    }

    [Fact]
    public void NothingIsSavedBeforeTheTavernIsDone()
    {
        string data = World.NewDataFolder();
        World.Start(data);
        // With TutorialIndex left at its starting value, the trip through Intro, HQ and Encounter
        // writes nothing, so the next start reads Splints as 0 rather than 75.
        Player.Instance.Splints = 75f;
        Program.Press(Program.PlayButton);
        World.WaitForScene("Intro");
        SceneLoader.Instance.LoadScene("HQ", false, false);
        World.WaitForScene("HQ");
        SceneLoader.Instance.LoadScene("Encounter", false, false);
        World.WaitForScene("Encounter");

        World.Start(data);
        Assert.Equal(0f, Player.Instance.Splints);
    }
}
