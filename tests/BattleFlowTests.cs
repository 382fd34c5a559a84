using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    // Jobs of issue 14 (battle flow, bases, score, end and results) run through the program as a player runs it.
    public class BattleFlowTests
    {
        // A returning player (server, side and name picked and both tutorials done at an earlier start) opens the hangar, then asks for a
        // battle from the console (layout MatchMaker, the page the hangar's battle button opens), waits for the
        // matchmaker and the map, and picks the tank in the unit selection.
        private const string ToUnitSelection =
            "wait 3\ntap Loader\nwait 5\n" +
            "key BackQuote\ngui type layout MatchMaker\ngui key Return\nkey BackQuote\n" +
            "wait 16\n";

        private const string ToBattle = ToUnitSelection + "tap UnitSelection Bottom\nwait 2\n";

        // From the team 0 spawn point at the left, into the middle lane and up to the enemy base of the winter map, a
        // stay there, then on by the 100 m more that the desert map's base lies further away (the map is random).
        private const string DriveToEnemyBase =
            "stick Vertical 1\nstick Horizontal 1\nwait 1\nstick Horizontal 0\nwait 2\nstick Horizontal -1\nwait 1\n" +
            "stick Horizontal 0\nwait 10\nstick Vertical 0\nwait 30\nscreen\n" + Next +
            "wait 75\nstick Vertical 1\nwait 6.5\nstick Vertical 0\n";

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
        public void StayingInTheEnemyBaseShowsItsCaptureAndWinsTheBattle()
        {
            string[] screens = HostRun.Run(ToBattle + DriveToEnemyBase + "wait 110\nscreen", ReturningPlayer()).Split(NextPrinted);

            Assert.Null(Window(screens[0], "EndBattle"));
            Assert.Contains("[BattleBaseIndicator]", Window(screens[1], "BattleCaptureBases"));
            Assert.Contains("Title: Victory", Window(screens[1], "EndBattle"));
        }

        [Fact]
        public void TheBattleClockRunsOutInADraw()
        {
            string[] screens = HostRun.Run(ToBattle + "wait 590\nscreen\n" + Next + "wait 15\nscreen", ReturningPlayer())
                .Split(NextPrinted);

            Assert.Null(Window(screens[0], "EndBattle"));
            Assert.Contains("Title: Draw", Window(screens[1], "EndBattle"));
        }

        [Fact]
        public void LeavingTheBattleReturnsToTheHangarWithTheBattleResult()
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
        public void LeavingTheEnemyBaseStartsItsCaptureAgainOnReturn()
        {
            // Forward legs of 100 m and a reverse one of the same length take the tank into and out of the enemy base
            // in turn on either map: 60 s inside, out, 60 s inside again (winter first, the desert after).
            string leg = "stick Vertical 1\nwait 6.5\nstick Vertical 0\n";
            string back = "stick Vertical -1\nwait 14\nstick Vertical 0\n";
            string[] screens = HostRun.Run(ToBattle +
                "stick Vertical 1\nstick Horizontal 1\nwait 1\nstick Horizontal 0\nwait 2\nstick Horizontal -1\nwait 1\n" +
                "stick Horizontal 0\nwait 10\nstick Vertical 0\nwait 60\n" + leg + "wait 60\n" + back + "wait 60\nscreen\n" + Next +
                leg + "wait 60\nscreen\n" + Next + "wait 45\n" + back + "wait 105\nscreen", ReturningPlayer()).Split(NextPrinted);

            Assert.Null(Window(screens[0], "EndBattle"));
            Assert.Null(Window(screens[1], "EndBattle"));
            Assert.Contains("Title: Victory", Window(screens[2], "EndBattle"));
        }
    }
}
