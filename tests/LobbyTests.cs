using System;
using System.Collections.Generic;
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

        // The same for a player who has not finished the hangar tutorial: the day's bonus page comes first and is claimed,
        // then the full-screen sale is closed.
        private const string ToHangarPastBonus = ToHangar + "tap DailyBonus button\nwait 1\n" + HostRun.CloseSale;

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

        private static string Window(string screen, string name)
        {
            return BattleFlowTests.Window(screen, name);
        }

        private static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void ChatSendsATypedMessageOnceAndIgnoresEmptyAndRepeatedOnes()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\ntype hello\ntap Chat btnSend\n"
                + "tap Chat btnSend\ntype hello\ntap Chat btnSend\nscreen", ReturningPlayer(",\"Profile_Experience\":1500"));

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
            Assert.Contains("RedText: No ammunition", screen);
            Assert.DoesNotContain("== MatchMaker", screen);
        }

        [Fact]
        public void RatingShowsMyOwnRowOnlyAfterTheHangarTutorial()
        {
            string before = HostRun.Run(ToHangar + "tap Hangar btnRating\nwait 2\nscreen", ReturningPlayer());
            // After the tutorial the day's bonus comes first; claiming it leads back to the hangar.
            string after = HostRun.Run(ToHangarPastBonus + "tap Hangar btnRating\nwait 2\nscreen",
                ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1,\"Profile_Experience\":1500"));

            Assert.DoesNotContain("== Rating", before);
            // The player's own row, first in the world list and on the podium, scored by the player's experience.
            Assert.Contains("== Rating (WndRating)", after);
            Assert.Contains("Name: Player\n  Place: 1\n  ScoreValue: 1 500", after);
            Assert.Contains("Tab: WORLD", after);
            Assert.Contains("Text: Player\n  Exp_Value: 1 500", after);
        }

        [Fact]
        public void RanksReachedInBattleAreAwardedOnceEachAndTheirPopUpOpensTheRanks()
        {
            // Experience enough for rank 3 while rank 1 is the last rewarded; a battle left from the unit selection ends it.
            string folder = ReturningPlayer(",\"Profile_BattleTutorialCompleted\":1,\"Profile_HangarTutorialCompleted\":1,\"Profile_Experience\":1500,\"Profile_Rank\":1");
            string[] screens = HostRun.Run(ToHangar + HostRun.CloseSale + "key BackQuote\ngui type layout MatchMaker\ngui key Return\nkey BackQuote\nwait 16\n"
                + "tap UnitSelection buttonQuit\nwait 1\ntap MessageBox buttonAccept\nwait 6\ntap BattleResult buttonClose\nwait 2\nscreen\nnext\n"
                + "tap RankUp\nwait 2\nscreen", folder).Split("unknown command: next");
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));

            // Ranks 2 and 3: silver 1000 + 2000 and gold 5 + 10 on top of the start balance and the day's bonus (500
            // silver, claimed as the battle's layout closed its page).
            Assert.Contains("\"Profile_Rank\": 3", prefs);
            Assert.Contains("\"Profile_Silver\": 8500", prefs);
            Assert.Contains("\"Profile_Gold\": 65", prefs);
            Assert.Contains("== RankUp (WndRankUp)", screens[0]);
            Assert.Contains("Value1: 1 000", screens[0]);
            // The pop-up's rank is shown in the ranks with its awards.
            Assert.Contains("== Ranks (WndRanks)", screens[1]);
            Assert.Contains("Exp: Rank acquired\n  Text: Silver\n  Value: 1 000\n  Text: Gold\n  Value: 5", screens[1]);
        }

        [Fact]
        public void RanksOpenedWithoutARankShowTheFirstOneOverTheBackground()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "key BackQuote\ngui type layout Ranks\ngui key Return\nkey BackQuote\nwait 2\nscreen",
                ReturningPlayer());

            Assert.Contains("== Ranks (WndRanks)", screen);
            Assert.Contains("== Background (WndBackground)", screen);
            // The first rank has no level-up award.
            Assert.Contains("Exp: Rank acquired\n  Text: Silver\n  Value: 0\n  Text: Gold\n  Value: 0", screen);
            Assert.DoesNotContain("at RENRELOR.WndRanks", HostRun.Log);
        }

        [Fact]
        public void HangarTutorialAdvancesPastItsStepAndASkipEndsItForGood()
        {
            string folder = ReturningPlayer();
            string[] screens = HostRun.Run(ToHangarPastBonus + "screen\nnext\n" + BuyAmmunition + "screen\nnext\ntap Tutorial buttonSkip\nwait 1\nscreen",
                folder).Split("unknown command: next");
            string again = HostRun.Run(ToHangar + "tap DailyBonus button\nwait 1\nscreen", folder);

            Assert.Contains("Text: Welcome to the hangar. This is your tank.", screens[0]);
            // The pointed-at slot was used; back in the hangar the next step points at the equipment.
            Assert.Contains("Text: Upgrade its modules and buy shells and consumables here.", screens[1]);
            Assert.DoesNotContain("== Tutorial", screens[2]);
            Assert.Contains("== Hangar (WndHangar)", screens[2]);
            Assert.DoesNotContain("== Tutorial", again);
        }

        // A battle asked for from the console, won by three shots at the half-health bot, and its end screen closed.
        private const string Victory = "key BackQuote\ngui type layout MatchMaker\ngui key Return\nkey BackQuote\nwait 16\n"
            + "tap UnitSelection Bottom\nwait 5\ntap BattleShooting button\nwait 8\ntap BattleShooting button\nwait 8\n"
            + "tap BattleShooting button\nwait 8\ntap EndBattle button\nwait 8\n";

        [Fact]
        public void AVictoryAsksToRateTheGameUntilThePlayerAnswers()
        {
            string folder = BattleFlowTests.WithShells(ReturningPlayer(",\"Profile_BattleTutorialCompleted\":1,\"Profile_HangarTutorialCompleted\":1"));
            string first = HostRun.Run(ToHangar + Victory + "tap BattleResult buttonClose\nwait 2\nscreen\ntap RateGame buttonLater\nwait 1", folder);
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
            string second = HostRun.Run(ToHangar + Victory + "tap BattleResult buttonClose\nwait 2\nscreen", folder);

            Assert.Contains("== RateGame (WndRateGame)", first);
            Assert.Contains("\"Profile_Rated\": -1", prefs);
            Assert.Contains("== Hangar (WndHangar)", second);
            Assert.DoesNotContain("== RateGame", second);
        }

        [Fact]
        public void ChatShowsEachOfMySentLinesOnce()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\ntype hello\ntap Chat btnSend\nwait 2\n"
                + "type again\ntap Chat btnSend\nwait 7\nscreen", ReturningPlayer(",\"Profile_Experience\":1500"));

            // Both lines came back from the server (with the send's answer), and the later polls added none again.
            Assert.Equal(2, Count(screen, "[chatItem(Clone)"));
            Assert.Contains("Chat 'Country' - added new messages '1'", HostRun.Log);
            Assert.DoesNotContain("at RENRELOR.WndChat", HostRun.Log);
            Assert.DoesNotContain("at RENRELOR.ChatPanel", HostRun.Log);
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

        // A sent text comes back as a line showing its text; a sent sticker (art that exists) comes back as a sticker,
        // its text hidden.
        [Fact]
        public void SentTextShowsItsTextAndSentStickerShowsAsASticker()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\ntype hello\ntap Chat btnSend\nwait 1\n"
                + "tap Chat Sticker_0_Untagged\nwait 1\nscreen", ReturningPlayer(",\"Profile_Experience\":1500"));

            Assert.Equal(2, Count(screen, "[chatItem(Clone)"));
            Assert.Equal(2, Count(screen, "Time: "));
            Assert.Matches(@"Time: \d\d:\d\d\n  Text: hello\n", screen);
            Assert.DoesNotContain("smile_0", screen);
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
            // The tank item under the matchmaker's list is not ticked by the window's timer (only bought camouflages are).
            Assert.DoesNotContain("returns NULL", HostRun.Log);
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

        // The server's summary for this player (the shipped one with a notification, sent twice) in the player's data
        // folder: after the hangar is laid out the mail box shows it once, and a tap on its second button answers it and
        // closes it.
        [Fact]
        public void ServerNotificationShowsOnceInTheHangarAndItsButtonClosesIt()
        {
            string folder = ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1,\"Profile_DailyDate\":"
                + System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400);
            string notification = "{\"id\": 5, \"header\": \"Gift\", \"text\": \"A gift for you\", "
                + "\"buttons\": [{\"button\": \"Acquire\"}, {\"button\": \"Close\"}]}";
            string summary = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "GameData", "summaryData.json"));
            File.WriteAllText(Path.Combine(folder, "summaryData.json"),
                "{\"notifications\": [" + notification + ", " + notification + "]," + summary.Substring(summary.IndexOf('{') + 1));

            string[] screens = HostRun.Run(ToHangar + "screen\nnext\ntap Notification buttonCancel\nwait 2\nscreen", folder)
                .Split("unknown command: next");

            Assert.Equal(1, Count(screens[0], "== Notification (WndNotification)"));
            Assert.Contains("Title: Gift", screens[0]);
            Assert.Contains("Message1: A gift for you", screens[0]);
            Assert.Contains("Text: Close", screens[0]);
            Assert.Contains("== Hangar (WndHangar)", screens[1]);
            Assert.DoesNotContain("== Notification", screens[1]);
            Assert.DoesNotContain("Cant click", HostRun.Log);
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

        // Texts on screen are the table's in the saved language (English where it has none): the hangar's
        // no-ammunition line and page title (keys set for display), the daily bonus days counted from 1, and the
        // shop's tabs (keys the table lacked).
        [Theory]
        [InlineData(10, "Text: Camouflages\n  Text: Decals")]
        [InlineData(30, "Text: Камуфляж\n  Text: Наклейки")]
        public void TextsOnScreenAreTheTablesTextsInTheSavedLanguage(int language, string shopTabs)
        {
            string[] screens = HostRun.Run(ToHangar + "screen\nnext\ntap DailyBonus button\nwait 1\ntap Equipment Equipment#2\nwait 2\nscreen",
                ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1,\"CommonSettings_Language\":" + language)).Split("unknown command: next");

            Assert.Contains("RedText: No ammunition", screens[0]);
            Assert.Contains("Text: Daily Bonus", screens[0]);
            Assert.Contains("Title: Day 1\n", screens[0]);
            Assert.Contains("Title: Day 5\n", screens[0]);
            Assert.Contains(shopTabs, screens[1]);
        }

        // Another player's line comes from the chat server (on a free port of this machine): the player pop-up starts
        // hidden (its buttons cannot be tapped) and opens on a tap on that line.
        [Fact]
        public void ChatPlayerPopUpOpensOnATapOnAnotherPlayersLine()
        {
            string[] screens = HostRun.RunWithChatServer(ToHangarPastBonus + "tap Hangar chatButton\nwait 61\nscreen\nnext\ntap Chat popupButtonPrefab(Clone)\n"
                + "tap Chat chatItem(Clone)\nwait 1\nscreen", ReturningPlayer(",\"Profile_Experience\":1500"), new List<string>()).Split("unknown command: next");

            Assert.Contains("Name: Ivan", screens[0]);
            Assert.DoesNotContain("[popup]", screens[0]);
            Assert.Contains("no popupButtonPrefab(Clone) in Chat", screens[1]);
            Assert.Contains("[popup]", screens[1]);
            Assert.Contains("[popupButtonPrefab(Clone)#101]", screens[1]);
            Assert.DoesNotContain("at RENRELOR.WndChat", HostRun.Log);
        }

        // With no chat server (nothing listens at the settings' address) each poll of the open chat fails; the chat
        // polls again at its period instead of stopping after the first failed answer.
        [Fact]
        public void ChatPollsAgainAfterAFailedAnswer()
        {
            HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 30", ReturningPlayer());
            Assert.True(Regex.Matches(HostRun.Log, "GetChatMessages, False").Count > 1);
        }

        // Two notifications in the start-up summary: the first shows, and once it is answered the second shows.
        [Fact]
        public void ServerNotificationsShowInTurn()
        {
            string folder = ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1,\"Profile_DailyDate\":"
                + DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400);
            string notification = "{\"id\": 5, \"header\": \"Gift\", \"text\": \"A gift for you\", \"buttons\": [{\"button\": \"Acquire\"}, {\"button\": \"Close\"}]}";
            string summary = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameData", "summaryData.json"));
            File.WriteAllText(Path.Combine(folder, "summaryData.json"), "{\"notifications\": [" + notification + ", "
                + notification.Replace("5", "6").Replace("Gift", "News") + "]," + summary.Substring(summary.IndexOf('{') + 1));

            string[] screens = HostRun.Run(ToHangar + "screen\nnext\ntap Notification buttonCancel\nwait 2\nscreen\nnext\n"
                + "tap Notification buttonCancel\nwait 2\nscreen", folder).Split("unknown command: next");

            Assert.Contains("Title: Gift", Window(screens[0], "Notification"));
            Assert.Contains("Title: News", Window(screens[1], "Notification"));
            Assert.Null(Window(screens[2], "Notification"));
        }

        // The rating's area tabs and period tabs change the list: Country shows the country's board, Month (no board
        // offline) clears it.
        [Fact]
        public void RatingTabsChangeTheListByAreaAndPeriod()
        {
            string[] screens = HostRun.Run(ToHangar + HostRun.CloseSale + "tap Hangar btnRating\nwait 2\ntap Rating TabRating#1\nwait 1\nscreen\nnext\n"
                + "tap Rating TabRating#6\nwait 1\nscreen", ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1,\"Profile_Experience\":1500,\"Profile_DailyDate\":"
                + DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400)).Split("unknown command: next");

            Assert.Contains("Tab: US", Window(screens[0], "Rating"));
            Assert.DoesNotContain("Tab: ", Window(screens[1], "Rating"));
            Assert.Contains("Country + Month RATINGS IS NULL", HostRun.Log);
            Assert.DoesNotContain("at RENRELOR.WndRating", HostRun.Log);
        }

        // A rank-3 player: rank 3 is acquired, rank 4 (from 3000 experience) is not.
        [Fact]
        public void RanksShowAcquiredOnlyUpToThePlayersRank()
        {
            string[] screens = HostRun.Run(ToHangarPastBonus + "key BackQuote\ngui type layout Ranks\ngui key Return\nkey BackQuote\nwait 2\n"
                + "tap Ranks Rank#2\nwait 1\nscreen\nnext\ntap Ranks Rank#3\nwait 1\nscreen", ReturningPlayer(",\"Profile_Experience\":1500"))
                .Split("unknown command: next");

            Assert.Contains("Title: Rank 3\n  Exp: Rank acquired", Window(screens[0], "Ranks"));
            Assert.Contains("Title: Rank 4", Window(screens[1], "Ranks"));
            Assert.DoesNotContain("Rank acquired", Window(screens[1], "Ranks"));
        }

        // The phone's Back key in the hangar asks the quit question, as the top panel's Back button does.
        [Fact]
        public void BackKeyInTheHangarAsksToQuit()
        {
            string screen = HostRun.Run(ToHangar + "key Escape\nwait 1\nscreen", ReturningPlayer(",\"Profile_HangarTutorialCompleted\":1,\"Profile_DailyDate\":"
                + DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400));

            Assert.Contains("HOT KEY FOUND: btnBack PanelTop", HostRun.Log);
            Assert.Contains("Title: Quit", Window(screen, "MessageBox"));
        }

        // Our games lists the shipped game; its button leads back to the hangar.
        [Fact]
        public void OurGamesListsAGameAndItsButtonReturnsToTheHangar()
        {
            string[] screens = HostRun.Run(ToHangarPastBonus + "tap Hangar btnGames\nwait 1\nscreen\nnext\ntap OurGames OurGames#1\nwait 1\nscreen",
                ReturningPlayer()).Split("unknown command: next");

            Assert.Contains("Text: Other Game", Window(screens[0], "OurGames"));
            Assert.Null(Window(screens[1], "OurGames"));
            Assert.NotNull(Window(screens[1], "Hangar"));
        }

        // A rank-1 player's chat field is shut: the device types nothing into it and says so, and Send posts nothing.
        [Fact]
        public void TypingIntoTheShutChatFieldIsRefused()
        {
            string screen = HostRun.Run(ToHangarPastBonus + "tap Hangar chatButton\nwait 1\ntype hello\ntap Chat btnSend\nscreen", ReturningPlayer());

            Assert.StartsWith("the input field input is disabled\n", screen);
            Assert.DoesNotContain("SetChatMessage", HostRun.Log);
        }
    }
}
