/*
 * Exercises the device-level UI in the simulated engine: Escape routed to back buttons and then to
 * a quit prompt, a rate prompt that shows once the story has begun, and a companion-app button
 * that asks before it opens a store page. Each test starts a fresh world, builds only the objects
 * it needs and advances frames by hand. The Modal and Confirm helpers read the shared modal
 * window, so they only work once something has created it.
 */
using CalvaVan.UI;
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeviceUiTests
{
    private static ModalWindow Modal
    {
        // Looked up on every access rather than cached, so each test sees the window of its own
        // world.
        get { return Object.FindObjectOfType<ModalWindow>(); }
    }

    private static Button Confirm
    {
        // The first Button under the modal, inactive ones included, is the one the tests press to
        // confirm, so this relies on it coming first in the hierarchy.
        get { return Modal.GetComponentsInChildren<Button>(true)[0]; }
    }

    /// <summary>A visible back button of the priority, counting its clicks.</summary>
    private static Button BackButton(GameObject parent, int priority, int[] clicks)
    {
        Button button = Program.Child<Button>(parent);
        // The Image gives the button a canvas renderer, whose alpha the first test later sets to
        // zero so the button no longer counts as visible.
        button.gameObject.AddComponent<Image>();
        Program.Set(button.gameObject.AddComponent<AndroidBackButton>(), ("_priority", priority));
        // The count lives in a one-element array so the lambda and the test share it.
        button.onClick.AddListener(() => clicks[0]++);
        return button;
    }

    private static void PressEscape()
    {
        Input.SimulateKeyUp(KeyCode.Escape);
        // The assertions after each call read the clicks only after both frames have run.
        EngineHost.Frame();
        EngineHost.Frame();
    }

    [Fact]
    public void EscapeClicksTheTopVisibleBackButtonOnceAndWithNoneTheGameAsksBeforeQuitting()
    {
        World.Start();
        GameObject screen = new GameObject("Screen");
        // The screen stays inactive while its buttons are added, so World.Open wakes them
        // together.
        screen.SetActive(false);
        int[] popupClicks = { 0 };
        int[] pageClicks = { 0 };
        Button popup = BackButton(screen, 5, popupClicks);
        Button page = BackButton(screen, 1, pageClicks);
        World.Open(screen);
        EngineHost.Frame();

        PressEscape();
        // With both buttons showing, only the priority-5 popup is clicked, not the priority-1
        // page.
        Assert.Equal(new[] { 1, 0 }, new[] { popupClicks[0], pageClicks[0] });
        popup.gameObject.SetActive(false);
        PressEscape();
        Assert.Equal(new[] { 1, 1 }, new[] { popupClicks[0], pageClicks[0] });
        // At zero alpha the page button counts as hidden, so the next Escape falls through to the
        // quit prompt.
        page.GetComponent<Image>().canvasRenderer.SetAlpha(0f);
        PressEscape();
        Assert.True(((GameObject)World.Get(Modal, "_panel")).activeInHierarchy);
        Assert.Equal("Quit the game?", Modal.GetComponentInChildren<TMP_Text>().text);
        Assert.False(Application.QuitRequested);
        Program.Press(Confirm);

        // Confirming the quit clicks neither back button.
        Assert.Equal(new[] { 1, 1 }, new[] { popupClicks[0], pageClicks[0] });
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TheRatePromptShowsOncePerInstallFromTheFirstStoryOn()
    {
        World.Start();
        GameObject canvas = new GameObject("Canvas");
        CheckRating rating = canvas.AddComponent<CheckRating>();
        World.Container.Inject(rating);

        // StoryIndex is still 0 here, so no prompt appears.
        rating.CheckForRating();
        Assert.Null(canvas.GetComponentInChildren<ModalRateWindow>());
        Player.Instance.StoryIndex = 1;
        rating.CheckForRating();
        rating.CheckForRating();
        // Two checks at story 1 still give a single prompt.
        Assert.Single(canvas.GetComponentsInChildren<ModalRateWindow>());
        Program.Press(canvas.GetComponentInChildren<ModalRateWindow>().GetComponentInChildren<Button>());
        EngineHost.Frame();

        Assert.Null(canvas.GetComponentInChildren<ModalRateWindow>());
        // The opened URL is read back from the lines that Debug collects.
        Assert.Contains("Log: OpenURL: market://details?id=" + Application.identifier, Debug.Lines);
        Assert.True(PlayerPrefs.HasKey(CheckRating.HasRatedGame));
    }

    [Fact]
    public void TheCompanionAppButtonAsksThenFallsBackToTheStoreWithoutTheApp()
    {
        World.Start();
        // Cleared so the later search for an OpenURL line sees only this test's lines.
        Debug.Lines.Clear();
        GameObject buttonObject = new GameObject("CalvaVan");
        buttonObject.AddComponent<Image>();
        // No Button is added here, yet one is pressed below, so OpenExternalApp must give the
        // object its Button.
        buttonObject.AddComponent<OpenExternalApp>();
        EngineHost.Frame();

        Program.Press(buttonObject.GetComponent<Button>());
        Assert.Equal("Open the CalvaVan app?", Modal.GetComponentInChildren<TMP_Text>().text);
        // Nothing is opened before the question is confirmed.
        Assert.Empty(Debug.Lines.FindAll(line => line.Contains("OpenURL")));
        Program.Press(Confirm);

        // With no companion app on the device, confirming opens its store page instead.
        Assert.Contains("Log: OpenURL: market://details?id=com.example.calvavan", Debug.Lines);
    }
}
