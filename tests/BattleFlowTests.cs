using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RENRELOR;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // The battle jobs (flow, bases, score, end and results) run through the program as a player runs it.
    public class BattleFlowTests
    {
        // A returning player (server, side and name picked and both tutorials done at an earlier start) opens the hangar,
        // then asks for a battle from the console (layout MatchMaker, the page the hangar's battle button opens; the
        // button stays off while the tank has no shells), waits for the matchmaker and the map, and picks the tank.
        private const string ToUnitSelection =
            "wait 3\ntap Loader\nwait 5\n" +
            "key BackQuote\ngui type layout MatchMaker\ngui key Return\nkey BackQuote\n" +
            "wait 16\n";

        internal const string ToBattle = ToUnitSelection + "tap UnitSelection Bottom\nwait 2\n";

        // Team 0 starts at the left spawn point, in the sight of the bot at the enemy's; an S-bend takes the tank to the
        // middle lane, and the drive ends inside the enemy base on the winter map, 100 m short of it on the desert map (the
        // map is random). A further 100 m forward or back moves it between those two places. Inside the base the wall in
        // front of it keeps the bot's shots off the tank (a hit would restart the capture).
        private const string IntoTheLane =
            "stick Vertical 1\nstick Horizontal 1\nwait 1\nstick Horizontal 0\nwait 2\nstick Horizontal -1\nwait 1\n" +
            "stick Horizontal 0\nwait 10\nstick Vertical 0\n";
        private const string On100m = "stick Vertical 1\nwait 6.5\nstick Vertical 0\n";
        private const string Back100m = "stick Vertical -1\nwait 14\nstick Vertical 0\n";

        // A line the device does not know: it prints a mark that splits the screens printed before and after it.
        private const string Next = "next\n";
        private const string NextPrinted = "unknown command: next";

        internal static string ReturningPlayer()
        {
            string folder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_BattleTutorialCompleted\":1,\"Profile_HangarTutorialCompleted\":1},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            return folder;
        }

        // The returning player's T-34 carries 20 bought armour-piercing shells (with none it doesn't fire).
        internal static string WithShells(string folder)
        {
            Directory.CreateDirectory(Path.Combine(folder, "JSONData"));
            File.WriteAllText(Path.Combine(folder, "JSONData", "1.txt"), "{\"0\":{\"id\":101,\"name\":\"\",\"slotType\":1,\"slotID\":8,"
                + "\"amount\":{\"min\":0,\"current\":20,\"max\":-1},\"amountBase\":{\"min\":0,\"current\":20,\"max\":-1}}}");
            return folder;
        }

        internal static string Window(string screen, string name)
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

        // The bot straight ahead of the own gun is spotted at once: it gets a marker over it (its name, tank and level)
        // and an icon on the mini map beside both bases and the own tank; the roster lists both tanks.
        [Fact]
        public void TheBotAheadIsSpottedWithAMarkerAMiniMapIconAndARosterRow()
        {
            string screen = HostRun.Run(ToBattle + "screen", ReturningPlayer());

            string miniMap = Window(screen, "BattleMiniMap");
            Assert.Equal(2, Regex.Matches(miniMap, @"\[BattleBaseIndicatorForMiniMap\]").Count);
            Assert.Contains("[BattleMapIndicatorMineUnit]", miniMap);
            Assert.Contains("[BattleMapIndicatorAnyUnit]", miniMap);
            Assert.Contains("TextNamePlayer: Bot 1\n  TextTypeTank: T-34\n  TextLevelTank: (I)", Window(screen, "BattleIndicators"));
            Assert.Equal(2, Regex.Matches(Window(screen, "BattleIndicatorCommands"), @"\[BattleIndicatorCommand\]").Count);
        }

        // Three shots (the camera turns to the spotted bot, the turret follows it) destroy the bot, whose health is
        // halved: the chat tells who destroyed whom, the own team scores the kill, the wiped enemy team loses, the end
        // screen counts the kill, and the hangar's results list the kill, the death and the damage of both.
        [Fact]
        public void ShootingTheBotDownWinsWithTheKillLineTheScoreAndTheResults()
        {
            string[] screens = HostRun.Run(ToBattle + "wait 3\ntap BattleShooting button\nwait 8\ntap BattleShooting button\nwait 8\n" +
                "tap BattleShooting button\nwait 8\nscreen\n" + Next + "tap EndBattle button\nwait 8\nscreen", WithShells(ReturningPlayer())).Split(NextPrinted);

            Assert.Contains("TextLeft: Player\n  TextRight: Bot 1", Window(screens[0], "BattleChatMessage"));
            Assert.Contains("ourTeamCountLabels: 1\n  enemyTeamCountLabels: 0", Window(screens[0], "BattleScoreOfCommand"));
            string end = Window(screens[0], "EndBattle");
            Assert.Contains("Title: Victory", end);
            Assert.Contains("Value2: 1", end);
            string result = Window(screens[1], "BattleResult");
            Assert.Matches(@"Name: Player\n  NumberValue: \d\n  Damage: 300\n  Frags: 1\n  Deaths: 0", result);
            Assert.Matches(@"Name: Bot 1\n  NumberValue: \d\n  Damage: \d+\n  Frags: 0\n  Deaths: 1", result);
        }

        // Standing at its spawn point in the bot's sight, the player's tank takes 16 every 15 s and is destroyed by the
        // 38th shot: the chat tells who destroyed it, the enemy team scores, and the wiped team loses.
        [Fact]
        public void TheBotDestroysTheLonePlayerAndItsTeamLoses()
        {
            string screen = HostRun.Run(ToBattle + "wait 500\nscreen\n" + Next + "wait 60\nscreen", ReturningPlayer());
            string[] screens = screen.Split(NextPrinted);

            Assert.Null(Window(screens[0], "EndBattle"));
            Assert.Contains("TextLeft: Bot 1\n  TextRight: Player", Window(screens[1], "BattleChatMessage"));
            Assert.Contains("ourTeamCountLabels: 0\n  enemyTeamCountLabels: 1", Window(screens[1], "BattleScoreOfCommand"));
            Assert.Contains("Title: Defeat", Window(screens[1], "EndBattle"));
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

        // Out of the bot's fire behind the wall past the enemy base (two further 100 m take the tank through the base and
        // out of it on both maps), the player outlasts the clock: a draw.
        [Fact]
        public void TheBattleClockRunsOutInADrawAndTheEndScreenLeadsToTheHangarResults()
        {
            string[] screens = HostRun.Run(ToBattle + IntoTheLane + On100m + On100m + "wait 563\nscreen\n" + Next + "wait 15\nscreen\n" + Next +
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

        // A tap on the mini map's grid (its top-left cell) sends the team an attention line naming the cell and the
        // player, found under the Photon player's ID (the profile's player id, as the tank is kept); a second tap
        // within the 2 s cooldown sends nothing, one after it sends the line again.
        [Fact]
        public void ATapOnTheMiniMapPingsTheTeamChatOncePerCooldown()
        {
            string[] screens = HostRun.Run(ToBattle + "tap BattleMiniMap PanelForClick\ntap BattleMiniMap PanelForClick\nwait 1\nscreen\n" +
                Next + "wait 1.5\ntap BattleMiniMap PanelForClick\nwait 0.5\nscreen", ReturningPlayer()).Split(NextPrinted);

            Assert.Single(Regex.Matches(Window(screens[0], "BattleChatMessage"), "TextRight: Attention to A0\n"));
            Assert.Equal(2, Regex.Matches(Window(screens[1], "BattleChatMessage"), "TextRight: Attention to A0\n").Count);
            Assert.Contains("TextLeft: Player\n  TextRight: Attention to A0\n", Window(screens[0], "BattleChatMessage"));
            Assert.DoesNotContain("PlayerId '", HostRun.Log);
            Assert.DoesNotContain("Unit of playerId", HostRun.Log);
        }

        // Reversing 10 m from the left spawn point takes the tank into the trigger volumes behind it: the camera turns to
        // the enemy base and the game slows to a fifth for 5 s, so the battle clock, on game time, counts about 4 s fewer
        // than the 12 s that pass.
        [Fact]
        public void ATriggerVolumeBehindTheSpawnPointSlowsTheBattleDown()
        {
            string[] screens = HostRun.Run(ToBattle + "screen\n" + Next + "stick Vertical -1\nwait 4\nstick Vertical 0\nwait 8\nscreen",
                ReturningPlayer()).Split(NextPrinted);

            int Seconds(string screen)
            {
                Match m = Regex.Match(Window(screen, "BattleScoreOfCommand"), @"timer: (\d\d):(\d\d)\n");
                return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
            }
            int counted = Seconds(screens[0]) - Seconds(screens[1]);
            Assert.InRange(counted, 6, 9);
        }

        // A player who has not done the battle tutorial (it enters the battle offline, with no unit selection).
        private static string NewToBattle()
        {
            string folder = ReturningPlayer();
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")).Replace("\"Profile_BattleTutorialCompleted\":1", "\"Profile_BattleTutorialCompleted\":0"));
            return folder;
        }

        // The tutorial spawns the tank and runs its tasks: the greeting is followed by the drive task, which a shot
        // does not end but the stick does; the shot then ends the last task and the task window closes.
        [Fact]
        public void TheBattleTutorialRunsItsTasksOnThePlayersInput()
        {
            string[] screens = HostRun.Run(ToUnitSelection + "wait 2\nscreen\n" + Next + "wait 4\ntap BattleShooting button\nwait 3\nscreen\n" +
                Next + "stick Vertical 1\nwait 2\nscreen\n" + Next + "tap BattleShooting button\nwait 2\nscreen", NewToBattle()).Split(NextPrinted);

            Assert.NotNull(Window(screens[0], "BattleJoystick"));
            Assert.Contains("Label: Welcome to the battle, commander!", Window(screens[0], "BattleTutorialTask"));
            Assert.Contains("TaskText: Drive forward", Window(screens[1], "BattleTutorialTask"));
            Assert.Contains("TaskText: Fire the gun", Window(screens[2], "BattleTutorialTask"));
            Assert.Null(Window(screens[3], "BattleTutorialTask"));
        }

        // The skip button ends the tutorial at once: the task window closes and the task's input no longer brings it back.
        [Fact]
        public void TheSkipButtonEndsTheBattleTutorial()
        {
            string[] screens = HostRun.Run(ToUnitSelection + "wait 6\nscreen\n" + Next + "tap BattleTutorialTask buttonSkip\nwait 2\n" +
                "stick Vertical 1\nwait 3\nscreen", NewToBattle()).Split(NextPrinted);

            Assert.Contains("TaskText: Drive forward", Window(screens[0], "BattleTutorialTask"));
            Assert.NotNull(Window(screens[1], "BattleJoystick"));
            Assert.Null(Window(screens[1], "BattleTutorialTask"));
        }

        private class Listener : ISubscriber
        {
            public readonly List<object[]> Heard = new List<object[]>();
            public string Description { get; set; }
            public void Reaction(Message message, params object[] parameters)
            {
                if (message == Message.PrepareToEndBattle)
                {
                    Heard.Add(parameters);
                }
            }
        }

        // A battle of this client's tank (team 0) and an enemy in a closed room, after the given events; the game
        // controller's end of battle as it announces it: (result, captured) of each PrepareToEndBattle.
        private static List<(BattleResult, bool)> EndsAfter(Action<GameController, VehicleController, VehicleController> events, bool roomOpen = false)
        {
            EngineLoop.Reset();
            PhotonNetwork.offlineMode = true;
            try
            {
                PhotonNetwork.CreateRoom("End", new RoomOptions(), null);
                EngineLoop.Frame(0.1f);
                PhotonNetwork.room.IsOpen = roomOpen;
                var battle = new GameObject("Battle").AddComponent<BattleController>();
                new GameObject("GameManager").AddComponent<GameManager>().Team = 0;
                var game = new GameObject("Game").AddComponent<GameController>();
                var heard = new Listener();
                game.AddSubscriber(heard);
                VehicleController mine = BattleControlTests.Tank(101, 0, Vector3.zero, 0f);
                VehicleController enemy = BattleControlTests.Tank(102, 1, new Vector3(0f, 0f, 100f), 180f);
                battle.AddData(101, mine, mine.Data, null);
                battle.AddData(102, enemy, enemy.Data, null);
                events(game, mine, enemy);
                return heard.Heard.Select(p => ((BattleResult)p[0], (bool)p[1])).ToList();
            }
            finally
            {
                if (PhotonNetwork.room != null)
                {
                    PhotonNetwork.LeaveRoom();
                    EngineLoop.Frame(0.1f);
                }
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        private static void Destroy(GameController game, params VehicleController[] tanks)
        {
            foreach (VehicleController tank in tanks)
            {
                tank.ChangeHitPoints(9, 1000, Vector3.zero, GunShellInfo.ShellType.Usual);
            }
            game.Reaction(Message.UnitBattleDestroyed);
        }

        // The end rules: a wiped team loses (only once the room is closed), both wiped is a draw, the clock running out
        // is a draw, a captured base wins for the capturing team and says so; the battle ends once.
        [Fact]
        public void TheEndRulesJudgeByTheTeamsLeftTheCaptureAndTheClock()
        {
            Assert.Equal(new[] { (BattleResult.Victory, false) }, EndsAfter((game, mine, enemy) => Destroy(game, enemy)));
            Assert.Equal(new[] { (BattleResult.Defeat, false) }, EndsAfter((game, mine, enemy) => Destroy(game, mine)));
            Assert.Equal(new[] { (BattleResult.Draw, false) }, EndsAfter((game, mine, enemy) => Destroy(game, mine, enemy)));
            Assert.Empty(EndsAfter((game, mine, enemy) => Destroy(game, enemy), roomOpen: true));
            Assert.Equal(new[] { (BattleResult.Draw, false) }, EndsAfter((game, mine, enemy) => game.Reaction(Message.Timeout)));
            Assert.Equal(new[] { (BattleResult.Victory, true) }, EndsAfter((game, mine, enemy) => game.Reaction(Message.CapturedBase, 0)));
            Assert.Equal(new[] { (BattleResult.Defeat, true) }, EndsAfter((game, mine, enemy) =>
            {
                game.Reaction(Message.CapturedBase, 1);
                game.Reaction(Message.Timeout);
                Destroy(game, enemy);
            }));
        }

        private const string ShootTheBotDown = "wait 3\ntap BattleShooting button\nwait 8\ntap BattleShooting button\nwait 8\n" +
            "tap BattleShooting button\nwait 8\n";

        // The award the result lists (normal, as the player has no VIP) is credited and saved: silver and
        // experience, which also reaches rank 2 and its award (1000 silver) on top of the start balance and the day's 500.
        [Fact]
        public void AWonBattleCreditsTheAwardTheResultListsToTheProfile()
        {
            string folder = WithShells(ReturningPlayer());
            string screen = HostRun.Run(ToBattle + ShootTheBotDown + "tap EndBattle button\nwait 8\nscreen", folder);

            Match award = Regex.Match(Window(screen, "BattleResult"), @"Text: Silver\n  Value: ([\d ]+)\n  Text: Experience\n  Value: ([\d ]+)\n");
            int silver = int.Parse(award.Groups[1].Value.Replace(" ", ""));
            int exp = int.Parse(award.Groups[2].Value.Replace(" ", ""));
            Assert.True(silver > 0 && exp > 0);
            string prefs = HostRun.Prefs(folder);
            Assert.Contains("\"Profile_Silver\": " + (5500 + silver + 1000) + ",", prefs);
            Assert.Contains("\"Profile_Experience\": " + exp + ",", prefs);
            Assert.Contains("\"Profile_Rank\": 2,", prefs);
            Assert.Contains("Value: " + exp + "\n  Value: " + (5500 + silver + 1000) + "\n", Window(screen, "PanelTop"));
        }

        // The end screen's experience is the battle's damage; the result counts the three hits
        // (not their damage) and their accuracy; its experience amounts group only their whole digits.
        [Fact]
        public void TheEndScreenAndTheResultShowTheBattlesOwnFigures()
        {
            string[] screens = HostRun.Run(ToBattle + ShootTheBotDown + "screen\n" + Next + "tap EndBattle button\nwait 8\nscreen",
                WithShells(ReturningPlayer())).Split(NextPrinted);

            Assert.Contains("Value1: 300\n", Window(screens[0], "EndBattle"));
            string result = Window(screens[1], "BattleResult");
            Assert.Contains("Text: Shots\n  Value: 3\n  Text: Hits\n  Value: 3\n  Text: Accuracy\n  Value: 100\n", result);
            MatchCollection exps = Regex.Matches(result, @"Text: Experience\n  Value: ([^\n]*)\n");
            Assert.Equal(2, exps.Count);
            Assert.All(exps, m => Assert.Matches(@"^\d{1,3}( \d{3})*(\.\d+)?$", m.Groups[1].Value));
        }

        // After a won battle the statistics page (PanelTop's statistics button) shows what the profile has
        // recorded, and the battle's end asks for the ratings without an empty answer.
        [Fact]
        public void TheStatisticsPageShowsTheBattlesTheProfileRecorded()
        {
            string folder = WithShells(ReturningPlayer());
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")).Replace("\"ints\":{", "\"ints\":{\"Profile_Rated\":1,"));
            string screen = HostRun.Run(ToBattle + ShootTheBotDown + "tap EndBattle button\nwait 8\ntap BattleResult buttonClose\nwait 2\n" +
                "tap RankUp\nwait 2\ntap PanelTop btnBack\nwait 2\ntap PanelTop btnStat\nwait 3\nscreen", folder);

            string stat = Window(screen, "Stat");
            Assert.Contains("Rating: 2\n", stat);
            Assert.Matches(@"Text: Victories\n  Value: 1\n  Text: Battles\n  Value: 1\n  Text: Average damage\n  Value: 300\n" +
                @"  Text: Experience\n  Value: [1-9]\d*\n  Text: Hits\n  Value: 3\n  Text: Damage\n  Value: 300\n  Text: Accuracy\n" +
                @"  Value: 100\n  Text: Shots\n  Value: 3\n  Text: Kills\n  Value: 1\n  Text: Deaths\n  Value: 0\n", stat);
            Assert.DoesNotContain("data == null", HostRun.Log);
        }

        // In the tutorial battle the bot destroys the player's tank (its last hit near 555 s); the unit
        // selection's spectator button then watches the live bot, not the dead tank.
        [Fact]
        public void SpectatingAfterDeathWatchesALiveTank()
        {
            string screen = HostRun.Run(ToUnitSelection + "wait 6\ntap BattleTutorialTask buttonSkip\nwait 565\n" +
                "tap UnitSelection buttonBack\nwait 1\nscreen", NewToBattle());

            Assert.Contains("Nick: Bot 1\n", Window(screen, "BattleSpectator"));
        }
    }
}
