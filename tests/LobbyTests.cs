using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    // Hangar-side jobs: lobby chat, matchmaking, tasks, ratings and the other hangar screens.
    public class LobbyTests
    {
        // Input that takes a returning player (side and name already chosen) from the start to the hangar.
        private const string ToHangar = "wait 3\ntap Loader\nwait 3\n";

        // The same for a player who has not finished the hangar tutorial: the day's bonus page comes first and is claimed.
        private const string ToHangarPastBonus = ToHangar + "tap DailyBonus button\nwait 1\n";

        // A data folder for a returning player; extra is more "name": value pairs for PlayerPrefs' ints.
        private static string ReturningPlayer(string extra = "")
        {
            string folder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"ServerId\":0" + extra + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            return folder;
        }

        // Ammunition bought for the current tank (Ammunition window), then back to the hangar; the hangar tutorial's
        // window holds the ammunition slots it points at.
        private const string BuyAmmunition = "tap Tutorial Equipment#1\nwait 2\ntap Ammunition plus1\ntap Ammunition plus1\n"
            + "tap Ammunition button1\nwait 2\ntap PanelTop btnBack\nwait 2\n";

        private static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void ChatSendsATypedMessageOnceAndIgnoresEmptyAndRepeatedOnes()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\ntype hello\ntap Chat btnSend\n"
                + "tap Chat btnSend\ntype hello\ntap Chat btnSend\nscreen", ReturningPlayer());

            Assert.Contains("== Chat (WndChat)", screen);
            // The chat controller logs each send request it takes twice (on entry and in its SetChatMessage case).
            Assert.Equal(2, Count(HostRun.Log, "Parameters: [UI, SetChatMessage, Country, hello]"));
            Assert.Equal(2, Count(HostRun.Log, "EMPTY MESSAGE OR DUPLICATE IGNORED"));
        }

        [Fact]
        public void ChatInputOpensOnlyFromTheChatLevelAndNotInTheClanRoomWithoutAClan()
        {
            string low = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\nscreen", ReturningPlayer());
            string high = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\nscreen\ntap Chat Tab#1\nwait 1\nscreen",
                ReturningPlayer(",\"Profile_Experience\":1500"));
            int clan = high.LastIndexOf("== Chat");

            Assert.Contains("[inputCont disabled]", low);
            Assert.Contains("[inputCont]", high.Substring(0, clan));
            Assert.Contains("[Tab#1 selected]", high.Substring(clan));
            Assert.Contains("[inputCont disabled]", high.Substring(clan));
        }

        [Fact]
        public void TasksLinkShowsTheTasksNoticeAndOkClosesIt()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar questsLink\nwait 1\nscreen\ntap MessageBox buttonAccept\nwait 1\nscreen", ReturningPlayer());

            // Shown on the first screen only: OK closed it.
            Assert.Equal(1, Count(screen, "== MessageBox"));
            Assert.Contains("Title: Tasks", screen);
        }

        [Fact]
        public void BattleButtonStaysShutWhileNoTankHasAmmunition()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Equipment btnBattle\nwait 1\nscreen", ReturningPlayer());

            Assert.Contains("[btnBattle disabled]", screen);
            Assert.Contains("RedText: UI_UnitHasNoAmmo", screen);
            Assert.DoesNotContain("== MatchMaker", screen);
        }

        [Fact]
        public void RatingIsAskedForOnlyAfterTheHangarTutorial()
        {
            HostRun.Run(ToHangar + "tap Hangar btnRating\nwait 1", ReturningPlayer());
            string before = HostRun.Log;
            // After the tutorial the day's bonus comes first; claiming it leads back to the hangar.
            HostRun.Run(ToHangar + "tap DailyBonus button\nwait 1\ntap Hangar btnRating\nwait 1", ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1"));
            string after = HostRun.Log;

            // The offline server answers GetScore without rating data, which Statistics reports.
            Assert.DoesNotContain("Statistics data == null!", before);
            Assert.Contains("Statistics data == null!", after);
        }

        [Fact]
        public void DailyBonusIsClaimedOnTodaysDayOnlyAndOncePerDay()
        {
            string folder = ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1");
            // "next" is a line the device does not know: its mark splits the screens before and after the claim.
            string[] first = HostRun.Run(ToHangar + "tap DailyBonus button#1\nwait 1\nscreen\nnext\ntap DailyBonus button\nwait 1\nscreen", folder)
                .Split("unknown command: next");
            string again = HostRun.Run(ToHangar + "screen", folder);

            // Another day's button (disabled) left the bonus open; today's claimed it.
            Assert.Contains("== DailyBonus", first[0]);
            Assert.Contains("Value: 5000", first[0]);
            Assert.DoesNotContain("== DailyBonus", first[1]);
            Assert.Contains("Value: 5500", first[1]);
            Assert.DoesNotContain("== DailyBonus", again);
            Assert.Contains("Value: 5500", again);
        }

        [Fact]
        public void MyStatisticsOpenFromTheTopPanel()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap PanelTop btnStat\nwait 1\nscreen", ReturningPlayer());

            Assert.Contains("== Stat (WndStat)", screen);
            Assert.Contains("Text: Battles", screen);
        }

        [Fact]
        public void StickersSendFromABoughtKitOnlyAndALockedKitAsksForMoney()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\ntap Chat Sticker_0_Untagged\ntap Chat KitIcon_1\nwait 1\n"
                + "tap Chat Sticker_100_Untagged\ntap Chat kitButton\nwait 1\nscreen", ReturningPlayer());

            // One send (logged twice by the chat controller): the sticker of the free kit; the locked kit's is ignored.
            Assert.Equal(2, Count(HostRun.Log, "Parameters: [UI, SetChatMessage, Country, smile_0, 0]"));
            Assert.Equal(2, Count(HostRun.Log, "Parameters: [UI, SetChatMessage"));
            Assert.Contains("[KitIcon_1#1 selected]", screen);
            Assert.Contains("Title: Not enough money", screen);
            Assert.Contains("PriceValue_1: 50", screen);
        }

        [Fact]
        public void BattleButtonStartsMatchmakingOnceATankHasAmmunitionAndAMapLoads()
        {
            string[] screens = HostRun.Run(ToHangarPastBonus + BuyAmmunition + "tap Equipment btnBattle\nwait 1\nscreen\nnext\nwait 30\nscreen",
                ReturningPlayer()).Split("unknown command: next");

            Assert.Contains("== MatchMaker (WndMatchmaker)", screens[0]);
            Assert.Contains("Text: Light", screens[0]);
            Assert.DoesNotContain("== MatchMaker", screens[1]);
            Assert.Contains("== UnitSelection", screens[1]);
            Assert.Matches("LEVEL LOADED scn_\\w+ \\(RENRELOR.MapEntity\\) Battle; previous: Hangar", HostRun.Log);
        }

        [Fact]
        public void GlobalMapOpensFromTheHangarWithItsIncome()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar btnMap\nwait 1\nscreen", ReturningPlayer());

            // The three income rewards (experience, gold, silver) and their period are shown.
            Assert.Contains("== GlobalMap (WndGlobalMap)", screen);
            Assert.Contains("[reward2#2]", screen);
            Assert.Contains("Value: 2 000", screen);
            Assert.Contains("Text2: 1d 10h", screen);
            Assert.DoesNotContain("WndGlobalMap.FillCommon", HostRun.Log);
        }

        [Fact]
        public void LeavingTheMatchmakerStopsItBeforeAMapIsChosen()
        {
            string screen = HostRun.Run(ToHangarPastBonus + BuyAmmunition + "tap Equipment btnBattle\nwait 1\ntap PanelTop btnBack\nwait 30\nscreen",
                ReturningPlayer());

            Assert.Contains("== Hangar (WndHangar)", screen);
            Assert.DoesNotContain("== MatchMaker", screen);
            Assert.DoesNotContain("Battle; previous: Hangar", HostRun.Log);
        }
    }
}
