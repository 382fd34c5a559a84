using System;
using System.IO;
using Xunit;

namespace Program.Tests
{
    // Settings jobs (issue 10 job 2, issue 16 job 3, hangar.md job 48) run through the program: a returning
    // player opens the settings from the hangar's top panel and taps the rows' options.
    public class SettingsTests
    {
        private const string OpenSettings = "wait 3\ntap Loader\nwait 2\ntap PanelTop btnOptions\nwait 0.5\n";

        private static string Player()
        {
            string folder = HostRun.NewDataFolder();
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_HangarTutorialCompleted\":1,"
                + "\"Profile_DailyDate\":" + today + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            return folder;
        }

        private static string Prefs(string folder)
        {
            return File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
        }

        [Fact]
        public void SettingsChangedOnTheScreenAreSavedAndReadBackAtTheNextStart()
        {
            string folder = Player();
            HostRun.Run(OpenSettings + "tap Settings panelMain/lineNotifications/pickerNotifications/option0\n"
                + "tap Settings Tab#1\nwait 0.2\ntap Settings panelGraphics/lineShadows/pickerShadows/option0\n"
                + "tap Settings Tab#2\nwait 0.2\ntap Settings panelControls/lineBackingReverse/pickerBackingReverse/option1\n"
                + "tap Settings Tab#3\nwait 0.2\ntap Settings panelMarkers/lineMarkerHP/pickerMarkerHP/option0\n"
                + "tap Settings buttonBack\nwait 0.5", folder);
            Assert.Contains("\"CommonSettings_Notifications\": 0", Prefs(folder));

            // The next start reads them back: closing the settings again saves the same values.
            string screen = HostRun.Run(OpenSettings + "tap Settings buttonBack\nwait 0.5\nscreen", folder);
            Assert.Contains("== Hangar (WndHangar)", screen);
            Assert.DoesNotContain("== Settings", screen);
            string prefs = Prefs(folder);
            Assert.Contains("\"CommonSettings_Notifications\": 0", prefs);
            Assert.Contains("\"GraphicsSettings_Shadows\": 0", prefs);
            Assert.Contains("\"ControlsSettings_BackingReverse\": 1", prefs);
            Assert.Contains("\"MarkersSettings_HP\": 0", prefs);
            Assert.Contains("\"MarkersSettings_Nick\": 1", prefs);
        }

        [Fact]
        public void ChangingTheServerAsksThenQuitsAndTheNextStartAsksForTheServer()
        {
            string folder = Player();
            string screen = HostRun.Run(OpenSettings + "tap Settings panelMain/lineServer/pickerServer/option0\nwait 0.5\n"
                + "tap MessageBox buttonCancel\nwait 0.5\nscreen\n"
                + "tap Settings panelMain/lineServer/pickerServer/option1\nwait 0.5\nscreen\n"
                + "tap MessageBox buttonAccept\nwait 0.5\nscreen", folder);
            string[] screens = screen.Split("== PanelBot", StringSplitOptions.None);

            // Cancel keeps the game running; Accept quits it before the last screen.
            Assert.Equal(3, screens.Length);
            Assert.DoesNotContain("== MessageBox", screens[1]);
            Assert.Contains("== Settings (WndSettings)", screens[1]);
            Assert.Contains("Message: Choose a server.", screens[2]);
            Assert.Contains("\"ServerId\": -1", Prefs(folder));

            screen = HostRun.Run("wait 2\nscreen", folder);
            Assert.StartsWith("== PickServer (WndPickServer)", screen);
        }
    }
}
