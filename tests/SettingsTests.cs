using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    // Settings jobs run through the program: a returning
    // player opens the settings from the hangar's top panel and taps the rows' options.
    public class SettingsTests
    {
        private const string OpenSettings = "wait 3\ntap Loader\nwait 2\ntap PanelTop btnOptions\nwait 0.5\n";

        // A tap on the n-th option button of the shown tab. A picker makes its buttons from one prefab, placed from the
        // right, so a row of k options holds indexes k-1 .. 0 in that order (e.g. on the graphics tab: quality #0-#3 are
        // Ultra, High, Medium, Low; shadows #4 On, #5 Off; effects #6 On, #7 Off).
        private static string Option(int nth)
        {
            return "tap Settings SettingsOption(Clone)#" + nth + "\n";
        }

        private static string Player(string extraPrefs = "")
        {
            string folder = HostRun.NewDataFolder();
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_HangarTutorialCompleted\":1,"
                + "\"Profile_DailyDate\":" + today + extraPrefs + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            return folder;
        }

        // Requests go by their data key: the chat's poll for new messages takes the server transfer, to the address
        // the settings hold (a server on this machine), and the answer reaches the chat; a sent message takes the
        // local transfer and never reaches the server.
        [Fact]
        public void ChatPollGoesToTheServerAtTheSettingsAddressWhileASentMessageStaysLocal()
        {
            string folder = Player(",\"Profile_Experience\":1500"); // rank 3: the chat field is open
            var asked = new List<string>();
            HostRun.RunWithChatServer("wait 3\ntap Loader\nwait 2\ntap Hangar chatButton\nwait 61\ntype hello\ntap Chat btnSend\nwait 1", folder, asked);

            // The next poll names the last message the first answer brought, as the form field of the chat's room (the
            // answer comes on the machine's clock, so the polls made before it arrives name none).
            Assert.Equal("POST /chat/messages ", asked[0]);
            Assert.Equal("POST /chat/messages country=1", asked[asked.Count - 1]);
            Assert.DoesNotContain(asked, a => !a.StartsWith("POST /chat/messages", StringComparison.Ordinal));
            Assert.Contains("Chat Country:1", HostRun.Log);
            Assert.Contains("Parameters: [UI, SetChatMessage, Country, hello]", HostRun.Log);
        }

        // Music by place, followed through the clips the dispatcher asks the sound bundle for (no bundle server runs
        // here, so each asked clip is logged as missing and the game goes on): the loading track while the data loads,
        // the map track in the hangar, the loading track while the battle map loads, the map track in the battle and a
        // battle-result track when the battle clock runs out.
        [Fact]
        public void MusicFollowsThePlaceFromLoadingToTheHangarTheBattleAndItsResult()
        {
            string folder = Player(",\"Profile_BattleTutorialCompleted\":1");
            HostRun.Run("wait 3\ntap Loader\nwait 5\nkey BackQuote\ngui type layout MatchMaker\ngui key Return\nkey BackQuote\n"
                + "wait 16\ntap UnitSelection Bottom\nwait 605", folder);
            var asked = new List<string>();
            foreach (Match clip in Regex.Matches(HostRun.Log, "Clip '(\\w+)' with path 'Sounds/Music/"))
            {
                if (asked.Count == 0 || asked[asked.Count - 1] != clip.Groups[1].Value)
                {
                    asked.Add(clip.Groups[1].Value);
                }
            }
            Assert.True(asked.Count >= 5, string.Join(", ", asked));
            Assert.Equal(new[] { "Loading", "Battle", "Loading", "Battle" }, asked.GetRange(0, 4));
            Assert.Matches("^(Victory|Defeat|Draw)$", asked[4]);
        }


        [Fact]
        public void SettingsChangedOnTheScreenAreSavedAndReadBackAtTheNextStart()
        {
            string folder = Player();
            HostRun.Run(OpenSettings + Option(2)
                + "tap Settings Tab#1\nwait 0.2\n" + Option(5)
                + "tap Settings Tab#2\nwait 0.2\n" + Option(2)
                + "tap Settings Tab#3\nwait 0.2\n" + Option(3)
                + "tap Settings buttonBack\nwait 0.5", folder);
            Assert.Contains("\"CommonSettings_Notifications\": 0", HostRun.Prefs(folder));

            // The next start reads them back: each row shows its saved option selected, and closing the settings again
            // saves the same values.
            string screen = HostRun.Run(OpenSettings + "screen\ntap Settings Tab#1\nwait 0.2\nscreen\ntap Settings Tab#2\nwait 0.2\nscreen\n"
                + "tap Settings Tab#3\nwait 0.2\nscreen\ntap Settings buttonBack\nwait 0.5\nscreen", folder);
            const string Shown = "]\n  [SettingsOption(Clone)#1";
            Assert.Contains("[pickerNotifications#3" + Shown + "]\n  [SettingsOption(Clone) selected]", screen);
            Assert.Contains("[pickerShadows#3" + Shown + "]\n  [SettingsOption(Clone) selected]", screen);
            Assert.Contains("[pickerBackingReverse#105" + Shown + " selected]\n  [SettingsOption(Clone)]", screen);
            Assert.Contains("[pickerMarkerHP#2" + Shown + "]\n  [SettingsOption(Clone) selected]", screen);
            Assert.Contains("[pickerMarkerNick" + Shown + " selected]\n  [SettingsOption(Clone)]", screen);
            string last = screen.Substring(screen.LastIndexOf("== PanelBot", StringComparison.Ordinal));
            Assert.Contains("== Hangar (WndHangar)", screen);
            Assert.DoesNotContain("== Settings", last);
            string prefs = HostRun.Prefs(folder);
            Assert.Contains("\"CommonSettings_Notifications\": 0", prefs);
            Assert.Contains("\"GraphicsSettings_Shadows\": 0", prefs);
            Assert.Contains("\"ControlsSettings_BackingReverse\": 1", prefs);
            Assert.Contains("\"MarkersSettings_HP\": 0", prefs);
            Assert.Contains("\"MarkersSettings_Nick\": 1", prefs);
        }

        // The language picker, the nickname row and the volume sliders: changed by taps and typing, applied at once,
        // saved on closing and shown again at the next start (the sliders step on from the saved volume).
        [Fact]
        public void LanguageNicknameAndVolumesAreChangedOnTheScreenAndReadBackAtTheNextStart()
        {
            string folder = Player(",\"Profile_Gold\":300");
            const string Sliders = "tap Settings Tab#4\nwait 0.2\ntap Settings panelSound/lineMusicVolume/sliderMusic/minus\n"
                + "tap Settings panelSound/lineSoundsVolume/sliderSounds/minus\ntap Settings panelSound/lineSoundsVolume/sliderSounds/minus\n"
                + "tap Settings buttonBack\nwait 0.5\n";
            string screen = HostRun.Run(OpenSettings + "tap Settings panelMain/lineLanguage/pickerLanguage/button2\nwait 0.2\n"
                + "tap Settings panelMain/lineNick/inputNick\ntype Commander\nwait 1\nscreen\n" + Sliders, folder);
            Assert.Contains("Text: Графика", screen);
            Assert.Contains("Text: Commander", screen);
            string prefs = HostRun.Prefs(folder);
            Assert.Contains("\"CommonSettings_Language\": 30", prefs);
            Assert.Contains("\"Profile_Gold\": 200", prefs);
            Assert.Contains("\"SoundSettings_MusicVolume\": 0.99", prefs);
            Assert.Contains("\"SoundSettings_EffectsVolume\": 0.98", prefs);

            screen = HostRun.Run(OpenSettings + "screen\n" + Sliders, folder);
            Assert.Contains("Text: Русский", screen);
            Assert.Contains("[button2#1 disabled]", screen);
            Assert.Contains("Text: Commander", screen);
            prefs = HostRun.Prefs(folder);
            Assert.Contains("\"SoundSettings_MusicVolume\": 0.98", prefs);
            Assert.Contains("\"SoundSettings_EffectsVolume\": 0.96", prefs);
        }

        // The graphics preset sets its own effects and render distance (the first start takes Medium: effects on, distance 1);
        // at the next start the row shows the picked preset, and a manual change keeps the preset's other values read back
        // and makes the preset Manual (-1).
        [Fact]
        public void GraphicsPresetSetsItsValuesAndAManualChangeAtTheNextStartMakesItManual()
        {
            string folder = Player();
            HostRun.Run(OpenSettings + "tap Settings Tab#1\nwait 0.2\n" + Option(3)
                + "tap Settings buttonBack\nwait 0.5", folder);
            string prefs = HostRun.Prefs(folder);
            Assert.Contains("\"GraphicsSettings_Quality\": 0", prefs);
            Assert.Contains("\"GraphicsSettings_Shadows\": 0", prefs);
            Assert.Contains("\"GraphicsSettings_Effects\": 0", prefs);
            Assert.Contains("\"GraphicsSettings_RenderDistance\": 0", prefs);

            string screen = HostRun.Run(OpenSettings + "tap Settings Tab#1\nwait 0.2\nscreen\n" + Option(4)
                + "tap Settings buttonBack\nwait 0.5", folder);
            Assert.Contains("[SettingsOption(Clone)#1]\n  [SettingsOption(Clone) selected]\n  [lineShadows#3]", screen);
            prefs = HostRun.Prefs(folder);
            Assert.Contains("\"GraphicsSettings_Quality\": -1", prefs);
            Assert.Contains("\"GraphicsSettings_Shadows\": 1", prefs);
            Assert.Contains("\"GraphicsSettings_Effects\": 0", prefs);
            Assert.Contains("\"GraphicsSettings_RenderDistance\": 0", prefs);

            // A Manual preset is none of the quality row's options: none shows selected, while the shadows row shows On.
            screen = HostRun.Run(OpenSettings + "tap Settings Tab#1\nwait 0.2\nscreen", folder);
            string quality = screen.Substring(screen.IndexOf("[pickerQuality]", StringComparison.Ordinal));
            Assert.DoesNotContain("selected", quality.Substring(0, quality.IndexOf("[lineShadows#3]", StringComparison.Ordinal)));
            Assert.Contains("[pickerShadows#3]\n  [SettingsOption(Clone)#1 selected]", screen);
        }

        // The nickname row takes the change price: too little gold shows the shortfall and keeps the name and the
        // balance; a name under four characters is refused before any price is asked.
        [Fact]
        public void NicknameChangeIsRefusedWithoutTheGoldOrWithAShortName()
        {
            string folder = Player();
            string screen = HostRun.Run(OpenSettings + "tap Settings panelMain/lineNick/inputNick\ntype Commander\nwait 1\nscreen\n"
                + "tap MessageBox buttonCancel\nwait 0.5\ntap Settings panelMain/lineNick/inputNick\ntype Abc\nwait 1\nscreen", folder);
            string[] screens = screen.Split("== PanelBot", StringSplitOptions.None);
            Assert.Contains("Message: You do not have enough money.", screens[1]);
            Assert.Contains("PriceValue_1: 50", screens[1]);
            Assert.Contains("Message: This nickname cannot be used.", screens[2]);
            Assert.DoesNotContain("Commander", screen);
            Assert.DoesNotContain("Profile_Gold", HostRun.Prefs(folder));
        }

        [Fact]
        public void ChangingTheServerAsksThenQuitsAndTheNextStartAsksForTheServer()
        {
            string folder = Player();
            string screen = HostRun.Run(OpenSettings + Option(0) + "wait 0.5\n"
                + "tap MessageBox buttonCancel\nwait 0.5\nscreen\n"
                + Option(0) + "wait 0.5\nscreen\n"
                + "tap MessageBox buttonAccept\nwait 0.5\nscreen", folder);
            string[] screens = screen.Split("== PanelBot", StringSplitOptions.None);

            // Cancel keeps the game running; Accept quits it before the last screen.
            Assert.Equal(3, screens.Length);
            Assert.DoesNotContain("== MessageBox", screens[1]);
            Assert.Contains("== Settings (WndSettings)", screens[1]);
            Assert.Contains("Message: Choose a server.", screens[2]);
            Assert.Contains("\"ServerId\": -1", HostRun.Prefs(folder));

            screen = HostRun.Run("wait 2\nscreen", folder);
            Assert.StartsWith("== PickServer (WndPickServer)", screen);
        }

        // The saved graphics quality (High) is read back at start, before the hangar map's load applies
        // its material quality, so no quality index of -1 is met.
        [Fact]
        public void TheSavedQualityIsReadBeforeTheHangarMapLoads()
        {
            HostRun.Run("wait 3\ntap Loader\nwait 2", Player(",\"FirstBoot\":1,\"GraphicsSettings_Quality\":2"));
            Assert.Contains("LEVEL LOADED scn_main", HostRun.Log);
            Assert.DoesNotContain("Index of GraphicsQualityLogic", HostRun.Log);
        }
    }
}
