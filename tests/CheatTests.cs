/*
 * Presses the debug console's buttons by their names and checks the language cycle and the two
 * share commands, which send the debug log and the save data.
 */
using System.Linq;
using CalvaVan.Cheats;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The debug console's commands (J56), as CheatInstaller adds them.</summary>
public class CheatTests
{
    private static void Run(DebugConsole console, string command)
    {
        // Matches the button whose GameObject name equals the command. Single throws if there is
        // none or more than one.
        Program.Press(console.GetComponentsInChildren<Button>().Single(button => button.name == command));
    }

    [Fact]
    public void LangCyclesTheLanguagesAndTheConsoleTextAndTheSaveAreShared()
    {
        World.Start();
        // Clears the recorded shares so that indexes 0 and 1 below count only this test's shares.
        EtceteraAndroid.ResetForTests();
        DebugConsole console = Object.FindObjectOfType<DebugConsole>();

        Run(console, "LANG");
        Assert.Equal("es-ES", Localizer.CurrentLanguageId);
        Assert.Equal("es-ES", PlayerPrefs.GetString("Language"));
        // Six more presses bring the language back to en-US.
        for (int press = 0; press < 6; press++)
        {
            Run(console, "LANG");
        }
        Assert.Equal("en-US", Localizer.CurrentLanguageId);

        SaveData.Save();
        Run(console, "Send Debug");
        Run(console, "Send Save");
        Assert.Equal(new[] { "Debug log", "Save Data" }, EtceteraAndroid.Shares.Select(share => share.Subject));
        // The debug log has a line for each language switched to, including es-ES and po-PL from
        // the cycle above.
        Assert.Contains("Log: es-ES", EtceteraAndroid.Shares[0].Text);
        Assert.Contains("Log: po-PL", EtceteraAndroid.Shares[0].Text);
        Assert.Equal(SaveData.GetSaveData(), EtceteraAndroid.Shares[1].Text);
        Assert.Contains("TutorialIndex", EtceteraAndroid.Shares[1].Text);
    }
}
