using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    // Jobs of issue 14 (battle flow, bases, score, end and results) run through the program as a player runs it.
    public class BattleFlowTests
    {
        // A returning player (server, side and name picked and both tutorials done at an earlier start) opens the hangar,
        // then asks for a battle from the console (layout MatchMaker, the page the hangar's battle button opens; the
        // button stays off while the tank has no shells), waits for the matchmaker and the map, and picks the tank.
        private const string ToUnitSelection =
            "wait 3\ntap Loader\nwait 5\n" +
            "key BackQuote\ngui type layout MatchMaker\ngui key Return\nkey BackQuote\n" +
            "wait 16\n";

        private const string ToBattle = ToUnitSelection + "tap UnitSelection Bottom\nwait 2\n";

        // Team 0 starts at the left spawn point; an S-bend takes the tank to the middle lane, and the drive ends inside the
        // enemy base on the winter map, 100 m short of it on the desert map (the map is random). A further 100 m forward
        // or back moves it between those two places.
        private const string IntoTheLane =
            "stick Vertical 1\nstick Horizontal 1\nwait 1\nstick Horizontal 0\nwait 2\nstick Horizontal -1\nwait 1\n" +
            "stick Horizontal 0\nwait 10\nstick Vertical 0\n";
        private const string On100m = "stick Vertical 1\nwait 6.5\nstick Vertical 0\n";
        private const string Back100m = "stick Vertical -1\nwait 14\nstick Vertical 0\n";

        // A line the device does not know: it prints a mark that splits the screens printed before and after it.
        private const string Next = "next\n";
        private const string NextPrinted = "unknown command: next";

        private static string ReturningPlayer()
        {
            string folder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_BattleTutorialCompleted\":1,\"Profile_HangarTutorialCompleted\":1},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            return folder;
        }

        private static string Window(string screen, string name)
        {
            Match m = Regex.Match(screen, "== " + name + " \\([^)]*\\)\n((?:  [^\n]*\n)*)");
            return m.Success ? m.Groups[1].Value : null;
        }

        [Fact]
        public void BattleStartsWithTheRoomClosedAndTheControlsOn()
        {
            string screen = HostRun.Run(ToBattle + "screen", ReturningPlayer());

            Assert.NotNull(Window(screen, "BattleJoystick"));
            Assert.NotNull(Window(screen, "BattleShooting"));
            Assert.Null(Window(screen, "UnitSelection"));
            Assert.Null(Window(screen, "WaitingForPlayers"));
            Assert.Contains("Close Room! Players: 1.", HostRun.Log);
            Assert.Contains("Set battle stage: Battle", HostRun.Log);
            string lastToggle = Regex.Matches(HostRun.Log, "EnableControls: (True|False)!").Last().Value;
            Assert.Equal("EnableControls: True!", lastToggle);
        }

        [Fact]
        public void TheBattleTimerCountsDownBesideTheTeamScores()
        {
            string[] screens = HostRun.Run(ToBattle + "screen\n" + Next + "wait 60\nscreen", ReturningPlayer()).Split(NextPrinted);

            string first = Window(screens[0], "BattleScoreOfCommand");
            Assert.Matches(@"timer: 09:\d\d\n", first);
            Assert.Contains("ourTeamCountLabels: 0", first);
            Assert.Contains("enemyTeamCountLabels: 0", first);
            Assert.Matches(@"timer: 08:\d\d\n", Window(screens[1], "BattleScoreOfCommand"));
        }

        [Fact]
        public void AQuickChatButtonSendsItsMessageToTheTeamChat()
        {
            string screen = HostRun.Run(ToBattle + "tap BattleChat panelButton\nwait 1\ntap BattleChat Thanks\nwait 1\nscreen",
                ReturningPlayer());

            Assert.Contains("[Thanks]", Window(screen, "BattleChat"));
            Assert.Contains("Thanks!", Window(screen, "BattleChatMessage"));
        }

        [Fact]
        public void TheMiniMapShowsBothBasesAndTheOwnTankAndTheRosterListsIt()
        {
            string screen = HostRun.Run(ToBattle + "screen", ReturningPlayer());

            string miniMap = Window(screen, "BattleMiniMap");
            Assert.Equal(2, Regex.Matches(miniMap, @"\[BattleBaseIndicatorForMiniMap\]").Count);
            Assert.Contains("[BattleMapIndicatorMineUnit]", miniMap);
            Assert.Single(Regex.Matches(Window(screen, "BattleIndicatorCommands"), @"\[BattleIndicatorCommand\]"));
        }

        [Fact]
        public void StayingInTheEnemyBaseShowsItsCaptureAndWinsTheBattleOnce()
        {
            // Winter: inside from the first drive on; desert: inside after the further 100 m.
            string[] screens = HostRun.Run(ToBattle + IntoTheLane + "wait 30\nscreen\n" + Next + "wait 75\n" + On100m +
                "wait 110\nscreen\n" + Next + "wait 500\nscreen", ReturningPlayer()).Split(NextPrinted);

            Assert.Null(Window(screens[0], "EndBattle"));
            Assert.Contains("[BattleBaseIndicator]", Window(screens[1], "BattleCaptureBases"));
            Assert.Contains("Title: Victory", Window(screens[1], "EndBattle"));
            // The battle ends once: the clock, past its 600 s, gives no draw after the victory.
            Assert.Contains("Title: Victory", Window(screens[2], "EndBattle"));
        }

        [Fact]
        public void TheBattleClockRunsOutInADrawAndTheEndScreenLeadsToTheHangarResults()
        {
            string[] screens = HostRun.Run(ToBattle + "wait 590\nscreen\n" + Next + "wait 15\nscreen\n" + Next +
                "tap EndBattle button\nwait 8\nscreen", ReturningPlayer()).Split(NextPrinted);

            Assert.Null(Window(screens[0], "EndBattle"));
            Assert.Contains("Title: Draw", Window(screens[1], "EndBattle"));
            Assert.NotNull(Window(screens[2], "Hangar"));
            Assert.Null(Window(screens[2], "EndBattle"));
            Assert.Null(Window(screens[2], "BattleJoystick"));
            string result = Window(screens[2], "BattleResult");
            Assert.Contains("Title: Battle result", result);
            Assert.Contains("[PlayerResult(Clone)]", result);
            Assert.Contains("Name: Player", result);
        }

        [Fact]
        public void TheBattleSettingsLeaveTheBattleForTheHangarResults()
        {
            string[] screens = HostRun.Run(ToBattle + "tap BattleCenter buttonSettings\nwait 1\nscreen\n" + Next +
                "tap Settings buttonQuit\nwait 1\nscreen\n" + Next + "tap MessageBox buttonAccept\nwait 8\nscreen",
                ReturningPlayer()).Split(NextPrinted);

            Assert.NotNull(Window(screens[0], "Settings"));
            Assert.Contains("Message: Return to the hangar?", Window(screens[1], "MessageBox"));
            Assert.NotNull(Window(screens[2], "Hangar"));
            Assert.Null(Window(screens[2], "BattleJoystick"));
            Assert.Contains("[PlayerResult(Clone)]", Window(screens[2], "BattleResult"));
        }

        [Fact]
        public void LeavingFromTheUnitSelectionReturnsToTheHangarWithTheBattleResult()
        {
            string[] screens = HostRun.Run(ToUnitSelection + "tap UnitSelection buttonQuit\nwait 1\nscreen\n" + Next +
                "tap MessageBox buttonAccept\nwait 6\nscreen", ReturningPlayer()).Split(NextPrinted);

            Assert.Contains("Message: Return to the hangar?", Window(screens[0], "MessageBox"));
            Assert.NotNull(Window(screens[0], "UnitSelection"));
            Assert.NotNull(Window(screens[1], "Hangar"));
            Assert.Null(Window(screens[1], "BattleJoystick"));
            Assert.Contains("Title: Battle result", Window(screens[1], "BattleResult"));
        }

        [Fact]
        public void TheOwnBaseCannotBeCaptured()
        {
            // The own base lies 20 m behind and 20 m to the right of the left spawn point on both maps: reversing on a
            // left-turned hull takes the tank into it (the same drive captures it when its team is made the enemy's).
            string screen = HostRun.Run(ToBattle + "stick Vertical -1\nstick Horizontal -1\nwait 1\nstick Horizontal 0\nwait 3\n" +
                "stick Vertical 0\nwait 110\nscreen", ReturningPlayer());

            Assert.NotNull(Window(screen, "BattleJoystick"));
            Assert.Null(Window(screen, "EndBattle"));
        }

        [Fact]
        public void LeavingTheEnemyBaseStartsItsCaptureAgainOnReturn()
        {
            // Winter: 60 s in, out, 60 s in (screen 1), out; desert: out, 60 s in, out, 60 s in (screen 2). Neither has
            // won with 120 s inside in all; 105 s after its last entry each has (the winter tank goes back in for them).
            string[] screens = HostRun.Run(ToBattle + IntoTheLane + "wait 60\n" + On100m + "wait 60\n" + Back100m +
                "wait 60\nscreen\n" + Next + On100m + "wait 60\nscreen\n" + Next + "wait 45\n" + Back100m + "wait 105\nscreen",
                ReturningPlayer()).Split(NextPrinted);

            Assert.Null(Window(screens[0], "EndBattle"));
            Assert.Null(Window(screens[1], "EndBattle"));
            Assert.Contains("Title: Victory", Window(screens[2], "EndBattle"));
        }
    }
}
