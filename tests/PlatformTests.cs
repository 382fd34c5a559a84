using System;
using System.IO;
using Xunit;

namespace Program.Tests
{
    // Run through the program: the platform hub, the offer wall, push and retention event, and the
    // hangar model, for a returning player who starts the game and presses a key on the loader.
    public class PlatformTests
    {
        private static string Player(string extraPrefs = "")
        {
            string folder = HostRun.NewDataFolder();
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_HangarTutorialCompleted\":1,"
                + "\"Profile_DailyDate\":" + today + extraPrefs + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            File.WriteAllText(Path.Combine(folder, "ProfileInfo.json"),
                "{\"playerId\":100001,\"playerName\":\"Tanker\",\"vehicleUpgrades\":[{\"vehicleId\":1,\"status\":\"Bought\"}]}");
            return folder;
        }

        private static string InHangar(string input, string folder)
        {
            return HostRun.Run("wait 3\ntap Loader\nwait 3\n" + input, folder);
        }

        // The platforms are loaded from Resources/Platforms and Android signs in at start; the statistics window's
        // leaderboard and achievements buttons sign in first, and the sign-in stand-in refuses. The screenshot post
        // goes to the Facebook platform, which signs in first too and logs the refusal as its login does.
        [Fact]
        public void StatButtonsReachTheAndroidPlatformWhoseSignInIsRefused()
        {
            string screen = InHangar(HostRun.CloseSale + "tap PanelTop btnStat\nwait 1\ntap Stat button1\nwait 0.5\ntap Stat button2\nwait 0.5\n"
                + "tap Stat buttonPost\nwait 0.5\nscreen", Player());
            Assert.Contains("== Stat (WndStat)", screen);
            string log = HostRun.Log;
            Assert.Contains("TF: Adding Platform: Android", log);
            Assert.Contains("TF: Adding Platform: Facebook", log);
            Assert.Contains("TF: Send(EventId.AfterWebPlatformDefined)", log);
            Assert.Contains("TF: Cant ShowLeaderboardUI! Auth failed!", log);
            Assert.Contains("TF: Cant ShowMyAchievments! Auth failed!", log);
            Assert.Contains("TF: PlatformScreenshotPost: Facebook", log);
            Assert.Contains("TF: Facebook post FAILED !!!", log);
            Assert.DoesNotContain("PlatformUserLoginned", log);
        }

        // Launches are counted; from the third one, for a player above level 4, the retention event goes out once, with
        // the player's id when the profile is read. When the server data is in, the offer wall connects and asks for its
        // placement and the push service registers (refused on this machine).
        [Fact]
        public void RetentionEventFromTheThirdLaunchOfferWallAndPushAfterServerData()
        {
            string folder = Player(",\"Retension\":1,\"Profile_Experience\":50000");
            HostRun.Run("wait 1", folder);
            Assert.DoesNotContain("player_retension", HostRun.Log);

            InHangar("", folder);
            string log = HostRun.Log;
            Assert.Contains("[AppsFlyerImpl] AppsFlyerImpl player_retension player_id: 100001", log);
            Assert.Contains("\"Retension\": 3", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            Assert.Contains("\"RetensionSended\": 1", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            Assert.Contains("TF: TapJoy connect success", log);
            Assert.Contains("TF: Requesting TapJoy placement content", log);
            Assert.Contains("TF: PushWoosh.OnFailedToRegisteredForPushNotifications", log);
            InHangar("", folder);
            Assert.DoesNotContain("player_retension", HostRun.Log);
        }

        // The camouflage shop tries the camouflage on the shown tank; its season slots switch it to winter and desert,
        // and the decals tab tries the decal on.
        [Fact]
        public void CamouflageSeasonsAndDecalAreTriedOnTheShownTank()
        {
            string screen = InHangar("tap Equipment Equipment#1\nwait 2\ntap PanelBot Bottom\nwait 1\nscreen\n"
                + "tap Shop Equipment#2\nwait 1\ntap Shop Equipment#1\nwait 1\ntap Shop Tab#1\nwait 1\nscreen", Player());
            string[] shops = screen.Split("== Shop ");
            string camouflages = shops[1].Split("\n== ")[0];
            string decals = shops[2].Split("\n== ")[0];
            Assert.Contains("[Equipment#-3]\n  [Equipment#-2]\n  [Equipment#-1]", camouflages);
            Assert.DoesNotContain("[Equipment#-1]", decals);
            Assert.Contains("Title: Star decal", decals);
            string log = HostRun.Log;
            int grass = log.IndexOf("[Model] T34(Clone) camouflage 401 Grass", StringComparison.Ordinal);
            int winter = log.IndexOf("[Model] T34(Clone) camouflage 401 Winter", StringComparison.Ordinal);
            int desert = log.IndexOf("[Model] T34(Clone) camouflage 401 Desert", StringComparison.Ordinal);
            Assert.True(grass >= 0 && winter > grass && desert > winter, log);
            Assert.Contains("[Model] T34(Clone) decal 501", log);
        }
    }
}
