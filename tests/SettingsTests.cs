/*
 * Drives the settings panel's clear-progress button from start to finish. A player with saved
 * progress goes to the HQ. The test then checks that the modal asks first, that Cancel leaves the
 * progress alone, and that Confirm resets the player, returns to the main menu and leaves a save
 * that a fresh start reads as empty.
 */
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void ClearingProgressAsksFirstThenResetsSavesAndStartsOverAtTheMenu()
    {
        string data = World.NewDataFolder();
        World.Start(data);
        Player.Instance.TutorialIndex = (int)TutorialProgression.Tavern1Done;
        Player.Instance.Splints = 75f;
        Player.Instance.StoryIndex = 3;
        SaveData.Save();
        Program.Press(Program.PlayButton);
        World.WaitForScene("HQ");
        GameObject settings = new GameObject("Settings");
        // The panel object stays inactive while its _clearProgressButton field is set, so the
        // panel only enables once that field is in place.
        settings.SetActive(false);
        Button clear = Program.Child<Button>(settings);
        Program.Child<SettingsPanel>(settings, ("_clearProgressButton", clear));
        settings.SetActive(true);
        ModalWindow modal = Object.FindObjectOfType<ModalWindow>();
        // The modal's first child button is used as Confirm and the second as Cancel, so the order
        // of its buttons decides which is which.
        Button confirm = modal.GetComponentsInChildren<Button>(true)[0];
        Button cancel = modal.GetComponentsInChildren<Button>(true)[1];

        Program.Press(clear);
        Assert.Equal("Clear all progress and start over?", modal.GetComponentInChildren<TMP_Text>().text);
        Program.Press(cancel);
        Assert.Equal(75f, Player.Instance.Splints);
        Program.Press(clear);
        Program.Press(confirm);
        World.WaitForScene(Program.MainMenuScene);

        Assert.Equal(0f, Player.Instance.Splints);
        Assert.NotNull(Program.PlayButton);
        World.Start(data);
        Assert.Equal(0, Player.Instance.StoryIndex);
    }
}
