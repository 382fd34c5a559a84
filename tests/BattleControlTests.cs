using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RENRELOR;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class BattleControlTests
    {
        private class Listener : ISubscriber
        {
            public readonly List<object[]> Heard = new List<object[]>();
            public string Description { get; set; }
            public void Reaction(Message message, params object[] parameters)
            {
                var entry = new object[parameters.Length + 1];
                entry[0] = message;
                parameters.CopyTo(entry, 1);
                Heard.Add(entry);
            }
        }

        // From the start: hangar → (console) matchmaker → map loader → unit selection → battle.
        // The matchmaker's own wait is 5-25 s; the tap picks the tank, unless the selection's 30 s auto
        // choice (after the shortest waits) already has.
        private const string ToBattle =
            "wait 2\ntap PickServer Text\nwait 2\nkey Space\nwait 3\n" +
            "key BackQuote\ngui type window MatchMaker\ngui key Return\nkey BackQuote\n" +
            "wait 40\ntap UnitSelection Bottom\nwait 3\n";

        // Cruise control (the battle's button) drives the tank with no stick held: turned a few degrees
        // right on the stick, it cruises until the button is tapped again and stops inside the enemy
        // base 200 m ahead on scn_winter; scn_desert's is 100 m further, the second cruise. Standing
        // there captures the base and the battle ends in victory.
        [Fact]
        public void CruiseControlTakesTheTankIntoTheEnemyBase()
        {
            string screen = HostRun.Run(ToBattle +
                "stick Horizontal 1\nwait 0.067\nstick Horizontal 0\n" +
                "tap CruiseControl button\nwait 13.3\ntap CruiseControl button\nwait 110\n" +
                "tap CruiseControl button\nwait 6.6\ntap CruiseControl button\nwait 110\nscreen");
            Assert.Contains("== EndBattle (WndEndBattle)", screen);
            Assert.Contains("Title: Victory", screen);
        }

        // Nobody picks a tank: after the unit selection's 30 s the first alive one is taken and the
        // battle windows replace the selection.
        [Fact]
        public void UnitIsChosenAutomaticallyWhenTheTimeRunsOut()
        {
            string screen = HostRun.Run(ToBattle.Replace("tap UnitSelection Bottom\n", "") + "wait 35\nscreen");
            Assert.DoesNotContain("== UnitSelection", screen);
            Assert.Contains("== BattleEquipment (WndBattleEquipment)", screen);
            Assert.Matches("Value: [0-9]+/600", screen); // the bot on the other team may have hit it already
        }

        // The battle's hotkeys: the chat key opens the quick chat, Tab shows the players' table (the unit
        // selection), Esc closes it and a second Esc opens the battle's settings.
        [Fact]
        public void ChatTabAndEscHotkeysOpenTheirWindows()
        {
            string[] screens = HostRun.Run(ToBattle +
                "stick BattleChat 1\nwait 0.1\nstick BattleChat 0\nwait 1\nscreen\nnext\n" +
                "stick Tab 1\nwait 0.1\nstick Tab 0\nwait 1\nscreen\nnext\n" +
                "key Escape\nwait 1\nkey Escape\nwait 1\nscreen").Split("unknown command: next");
            Assert.Contains("[BattleChatButtons]", screens[0]);
            Assert.Contains("== UnitSelection (WndUnitSelection)", screens[1]);
            Assert.DoesNotContain("== UnitSelection", screens[2]);
            Assert.Contains("== Settings (WndSettings)", screens[2]);
        }

        // A returning player whose T-34 carries bought shells (20 armour-piercing in the first ammunition slot, 5
        // sub-calibre in the second) and consumables (a repair kit and two adrenalines in the first two slots).
        private static string ArmedPlayer()
        {
            string folder = HostRun.NewDataFolder();
            long today = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_HangarTutorialCompleted\":1,"
                + "\"Profile_BattleTutorialCompleted\":1,\"Profile_DailyDate\":" + today + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            File.WriteAllText(Path.Combine(folder, "ProfileInfo.json"),
                "{\"playerId\":100001,\"playerName\":\"Tanker\",\"vehicleUpgrades\":[{\"vehicleId\":1,\"status\":\"Bought\"}]}");
            Directory.CreateDirectory(Path.Combine(folder, "JSONData"));
            File.WriteAllText(Path.Combine(folder, "JSONData", "1.txt"), "{"
                + Installed(0, 101, 1, 8, 20) + "," + Installed(1, 102, 1, 9, 5) + ","
                + Installed(2, 201, 2, 2, 1) + "," + Installed(3, 202, 2, 3, 2) + "}");
            return folder;
        }

        private static string Installed(int n, int id, int slotType, int slotId, int amount)
        {
            string value = "{\"min\":0,\"current\":" + amount + ",\"max\":-1}";
            return "\"" + n + "\":{\"id\":" + id + ",\"name\":\"\",\"slotType\":" + slotType + ",\"slotID\":" + slotId + ",\"amount\":" + value + ",\"amountBase\":" + value + "}";
        }

        // The hangar's battle button (the tank has shells), the matchmaker, the map and the tank picked.
        private const string ArmedToBattle = "wait 3\ntap Loader\nwait 2\ntap Equipment btnBattle\nwait 40\ntap UnitSelection Bottom\nwait 3\n";

        private static string Window(string screen, string name)
        {
            Match m = Regex.Match(screen, "== " + name + " \\([^)]*\\)\n((?:  [^\n]*\n)*)");
            return m.Success ? m.Groups[1].Value : "";
        }

        // The battle panels show the bought shells and consumables, and the equipment slots. The second consumable
        // (adrenaline, 30 s) is used: its buff is shown with its countdown and gone when it expires; the second shell
        // is chosen and the shot takes one of its 5.
        [Fact]
        public void ConsumableBuffIsShownUntilItExpiresAndTheChosenShellIsFired()
        {
            string[] screens = HostRun.Run(ArmedToBattle + "screen\nnext\n" +
                "tap BattleConsumables slot1\nwait 1.5\ntap BattleAmmunition EquipmentBattle#1\nwait 0.5\ntap BattleShooting button\nwait 0.5\nscreen\nnext\n" +
                "wait 30\nscreen", ArmedPlayer()).Split("unknown command: next");
            Assert.Contains("Text: 20\n  Text: 5\n", Window(screens[0], "BattleAmmunition"));
            Assert.Contains("TextButton: 1\n  TextButton: 2\n", Window(screens[0], "BattleConsumables"));
            Assert.Contains("[EquipGroup]\n  [EquipmentBattle]\n  [EquipmentBattle#1]\n  [EquipmentBattle#2]\n", Window(screens[0], "BattleEquipment"));
            Assert.Contains("Text: EQUIPMENT\n", Window(screens[0], "BattleEquipment"));

            Assert.Contains("Text: 20\n  Text: 4\n", Window(screens[1], "BattleAmmunition"));
            Assert.Contains("textTime: 28s", Window(screens[1], "BattleConsumables"));
            Assert.Contains("[BattleDebuf]\n  Text: Adrenaline\n  Text: 28s", Window(screens[1], "BattleDebuff"));

            Assert.DoesNotContain("[BattleDebuf]", Window(screens[2], "BattleDebuff"));
            Assert.Contains("textTime: 1m", Window(screens[2], "BattleConsumables"));
        }

        // Aiming on the phone: the enemy (the bot, ahead across the map) is taken into the sight by itself. The turret
        // stick turns the camera away for a second and the enemy leaves the sight (its marker drops the name); turned
        // back, it is in the sight again and the camera keeps to it; the gun, following the camera, hits it with each
        // shot until it is destroyed: the kill line names both, and the battle is won.
        [Fact]
        public void AutoAimKeepsTheGunOnTheEnemyUntilItIsDestroyed()
        {
            const string Fire = "tap BattleShooting button\nwait 0.1\nscreen\nwait 7.5\n";
            string[] turned = HostRun.Run(ArmedToBattle + "stick Turret Rotation X 1\nwait 1\nstick Turret Rotation X 0\nwait 2\nscreen\nnext\n" +
                "stick Turret Rotation X -1\nwait 1\nstick Turret Rotation X 0\nwait 2\n" +
                Fire + Fire + Fire + Fire + Fire + Fire + Fire + Fire + "screen", ArmedPlayer()).Split("unknown command: next");
            Assert.DoesNotContain("TextNamePlayer: Bot 1", Window(turned[0], "BattleIndicators"));
            string screens = turned[1];
            Assert.Contains("TextNamePlayer: Bot 1", Window(screens, "BattleIndicators"));
            Assert.Contains("[BattleChatMessage]\n  TextLeft: Tanker\n  TextRight: Bot 1\n", screens); // the kill line
            Assert.Contains("Title: Victory", Window(screens.Substring(screens.LastIndexOf("== EndBattle")), "EndBattle"));
            Assert.Contains("ourTeamCountLabels: 1\n", Window(screens.Substring(screens.LastIndexOf("== BattleScoreOfCommand")), "BattleScoreOfCommand"));
        }

        // The binocular button zooms the camera in and the binocular frame is shown; a second tap zooms out and the
        // frame goes.
        [Fact]
        public void BinocularButtonShowsAndHidesTheFrame()
        {
            const string Binoculars = "tap BattleBinoculars buttonBinocularView\nwait 1\nscreen\nnext\n";
            string[] screens = HostRun.Run(ArmedToBattle + "screen\nnext\n" + Binoculars + Binoculars, ArmedPlayer()).Split("unknown command: next");
            Assert.Equal("  [buttonBinocularView]\n", Window(screens[0], "BattleBinoculars"));
            Assert.Equal("  [panelFrame]\n  [buttonBinocularView]\n", Window(screens[1], "BattleBinoculars"));
            Assert.Equal("  [buttonBinocularView]\n", Window(screens[2], "BattleBinoculars"));
        }

        // Letting go of the cursor key hides the pointer (holding it shows it); the quick chat shows it while open,
        // hides it when closed and shows it again when reopened.
        [Fact]
        public void CursorKeyAndQuickChatShowAndHideThePointer()
        {
            const string ChatKey = "stick BattleChat 1\nwait 0.1\nstick BattleChat 0\nwait 1\n";
            HostRun.Run(ArmedToBattle + "stick Cursor 1\nwait 0.5\nstick Cursor 0\nwait 0.5\n" + ChatKey + ChatKey + ChatKey, ArmedPlayer());
            string log = HostRun.Log;
            int key = log.IndexOf("INPUT Cursor");
            Assert.True(key > 0, log);
            Assert.Equal(new[] { "Cursor hidden", "Cursor shown", "Cursor hidden", "Cursor shown" },
                Regex.Matches(log.Substring(key), "Cursor (shown|hidden)").Select(m => m.Value).ToArray());
        }

        // The buff dispatcher's rules on a tank: a timed buff adds its share while it lasts and is taken back when
        // its time runs out (each step told to the dispatcher's subscribers); a second buff of the same type renews
        // the first rather than adding again; an HP buff heals by its share of the full hit points.
        [Fact]
        public void TimedBuffAppliesOnceRenewsExpiresAndHeals()
        {
            EngineLoop.Reset();
            PhotonNetwork.offlineMode = true;
            try
            {
                var battle = new GameObject("Battle").AddComponent<BattleController>();
                var dispatcher = new GameObject("Buffs").AddComponent<BuffDispatcher>();
                VehicleController tank = Tank(7, 0, Vector3.zero, 0f);
                battle.AddData(7, tank, tank.Data, null);
                EngineLoop.Frame(0.1f);
                var heard = new Listener();
                dispatcher.AddSubscriber(heard);

                dispatcher.AddBuff(tank, TimedBuff(Setting.RPM, 0.5f, 3f));
                Assert.Equal(9f, tank.Settings[Setting.RPM].Max);
                dispatcher.AddBuff(tank, TimedBuff(Setting.RPM, 0.5f, 3f));
                Assert.Equal(9f, tank.Settings[Setting.RPM].Max);
                Assert.Single(tank.ActiveBuffs);
                Assert.Equal(new[] { false, true }, heard.Heard.FindAll(h => (Message)h[0] == Message.DeBuff).ConvertAll(h => (bool)h[3]));

                for (int i = 0; i < 45; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.Equal(6f, tank.Settings[Setting.RPM].Max);
                Assert.Empty(tank.ActiveBuffs);
                Assert.False((bool)heard.Heard[heard.Heard.Count - 1][2]);

                tank.ChangeHitPoints(102, 60, Vector3.zero, GunShellInfo.ShellType.Usual);
                dispatcher.AddBuff(tank, TimedBuff(Setting.HP, 0.5f, 1f));
                Assert.Equal(90, tank.HPSystem.Armor);
            }
            finally
            {
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        // The player's own tank aims (on a phone, by itself) at the enemy nearest inside the 20 degrees in front of its
        // gun, not at a teammate nor at an enemy off to the side; the camera is told the target (it turns to it) and
        // the sight that an enemy is in it. When that enemy dies the sight is told it is empty.
        [Fact]
        public void OwnTankAimsAtTheEnemyInFrontAndTellsTheSight()
        {
            EngineLoop.Reset();
            int profileId = ProfileInfo.playerId;
            ProfileInfo.playerId = 7;
            PhotonNetwork.offlineMode = true;
            try
            {
                var battle = new GameObject("Battle").AddComponent<BattleController>();
                new GameObject("Options").AddComponent<Options>();
                new GameObject("Input").AddComponent<InputController>();
                VehicleController tank = Tank(7, 0, Vector3.zero, 0f);
                VehicleController enemy = Tank(102, 1, new Vector3(30f, 0f, 200f), 180f);
                VehicleController aside = Tank(103, 1, new Vector3(60f, 0f, 20f), 180f);
                VehicleController mate = Tank(104, 0, new Vector3(0f, 0f, 50f), 0f);
                foreach (VehicleController unit in new[] { tank, enemy, aside, mate })
                {
                    battle.AddData(unit.OwnerID, unit, unit.Data, null);
                }
                var heard = new Listener();
                tank.AddSubscriber(heard);
                EngineLoop.Frame(0.1f);
                EngineLoop.Frame(0.1f);

                Assert.Same(enemy, tank.AimPoint.Target);
                Assert.Contains(heard.Heard, h => (Message)h[0] == Message.SetAimed && h.Length > 1 && h[1] == enemy);
                Assert.Contains(heard.Heard, h => (Message)h[0] == Message.UnitAimed && (bool)h[1]);

                enemy.ChangeHitPoints(101, 100, Vector3.zero, GunShellInfo.ShellType.Usual);
                EngineLoop.Frame(0.1f);
                EngineLoop.Frame(0.1f);
                Assert.Null(tank.AimPoint.Target);
                Assert.False((bool)heard.Heard.FindLast(h => (Message)h[0] == Message.UnitAimed)[1]);
            }
            finally
            {
                ProfileInfo.playerId = profileId;
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        // The turret stick turns the camera at the sensitivity of the camera's state: in the normal view 75 degrees a
        // second (the scene's data; the binoculars' is 25), with the controls' saved settings read at start (joystick
        // sensitivity 0.5: factor 1.25), so half a second of full stick turns it about 47 degrees.
        [Fact]
        public void TurretStickTurnsTheCameraAtItsStatesSensitivity()
        {
            EngineLoop.Reset();
            try
            {
                EngineLoop.BuildScene = Host.SceneTable.Build;
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("LoadingScene");
                for (int i = 0; i < 20; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("UnitWalk");
                EngineLoop.Frame(0.1f);
                Transform camera = GameObject.Find("BattleCamera").transform;
                float before = camera.eulerAngles.y;
                EngineLoop.SetAxis("Turret Rotation X", 1f);
                Rewired.ReInput.SetAxis("Turret Rotation X", 1f);
                for (int i = 0; i < 5; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                EngineLoop.SetAxis("Turret Rotation X", 0f);
                Rewired.ReInput.SetAxis("Turret Rotation X", 0f);
                for (int i = 0; i < 20; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.InRange(camera.eulerAngles.y - before, 40f, 55f); // a third of that at the zoom's sensitivity
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        // A burning debuff takes its damage each second until a debuff cleaner removes it; while the cleaner lasts a
        // new burning is refused, and once it has run out one takes hold again.
        [Fact]
        public void DebuffTicksUntilACleanerRemovesItAndBlocksItsType()
        {
            EngineLoop.Reset();
            PhotonNetwork.offlineMode = true;
            try
            {
                var battle = new GameObject("Battle").AddComponent<BattleController>();
                var dispatcher = new GameObject("Buffs").AddComponent<BuffDispatcher>();
                new GameObject("Routines").AddComponent<RoutineManager>();
                VehicleController tank = Tank(7, 0, Vector3.zero, 0f);
                battle.AddData(7, tank, tank.Data, null);
                EngineLoop.Frame(0.1f);

                Assert.True(dispatcher.AddBuff(tank, Burning()));
                for (int i = 0; i < 15; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.Equal(80, tank.HPSystem.Armor);
                Assert.Single(tank.ActiveDebuffs);

                var cleaner = new Settings();
                cleaner.Add(Setting.BurningDamage, new Clamper(1));
                cleaner.Add(Setting.Duration, new Clamper(3));
                new BuffDestroyer(tank, cleaner).Use();
                EngineLoop.Frame(0.1f);
                Assert.Empty(tank.ActiveDebuffs);
                Assert.False(dispatcher.AddBuff(tank, Burning()));
                for (int i = 0; i < 15; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.Equal(80, tank.HPSystem.Armor);

                for (int i = 0; i < 30; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.True(dispatcher.AddBuff(tank, Burning()));
                Assert.Equal(70, tank.HPSystem.Armor);
            }
            finally
            {
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        private static Buff Burning()
        {
            var buff = new Buff(new Dictionary<string, object>
            {
                { "buffType", (int)Setting.BurningDamage }, { "impactType", (int)ImpactType.Periodic }, { "isNegative", true }
            });
            buff.Settings.Add(Setting.BurningDamage, new Clamper(10));
            buff.Settings.Add(Setting.Duration, new Clamper(5));
            return buff;
        }

        private static Buff TimedBuff(Setting type, float share, float seconds)
        {
            var buff = new Buff(new Dictionary<string, object>
            {
                { "buffType", (int)type }, { "impactType", (int)ImpactType.Timer }, { "percentChange", true }, { "notification", true }
            });
            buff.Settings.Add(type, new Clamper(share));
            buff.Settings.Add(Setting.Duration, new Clamper(seconds));
            return buff;
        }

        internal static VehicleController Tank(int playerId, int team, Vector3 position, float yaw)
        {
            var settings = new Settings();
            settings.Add(Setting.MovingSpeed, new Clamper(36));
            settings.Add(Setting.TurnSpeed, new Clamper(40));
            settings.Add(Setting.TurretSpeed, new Clamper(90));
            settings.Add(Setting.HP, new Clamper(100));
            settings.Add(Setting.Damage, new Clamper(60));
            settings.Add(Setting.RPM, new Clamper(6));
            var go = new GameObject("Tank" + playerId);
            go.transform.position = position;
            go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            VehicleController tank = go.AddComponent<VehicleController>();
            tank.Init(new TankData("P" + playerId, 1, "", false, default(SocialPlatform), "", settings, -1, -1, team, false, playerId, false, "", null));
            return tank;
        }

        // Offline (this client owns every tank), a shot hits the tank in front of the gun, whose
        // subscribers (the HP bars, the hit feedback) hear Message.Hit with target, damage, attacker, HP; the gun then reloads (10 s at 6 rounds a minute)
        // and a second shot before that does nothing; the next shot brings HP to 0 and the tank dies,
        // with EventId.TankKilled naming victim and killer.
        [Fact]
        public void ShotDamagesReloadBlocksAndKillIsReported()
        {
            EngineLoop.Reset();
            var killed = new List<EventInfo_II>();
            Dispatcher.EventSubscribeHandler onKilled = (id, info) => killed.Add((EventInfo_II)info);
            Dispatcher.Subscribe(EventId.TankKilled, onKilled);
            PhotonNetwork.offlineMode = true;
            try
            {
                VehicleController shooter = Tank(101, 0, Vector3.zero, 0f);
                VehicleController target = Tank(102, 1, new Vector3(0f, 0f, 30f), 180f);
                var hits = new Listener();
                target.AddSubscriber(hits);
                EngineLoop.Frame(0.1f);

                shooter.Fire();
                Assert.Equal(40, target.HPSystem.Armor);
                object[] hit = hits.Heard.Find(h => (Message)h[0] == Message.Hit);
                Assert.NotNull(hit);
                Assert.Same(target, hit[1]);
                Assert.Equal(60, hit[2]);
                Assert.Equal(101, hit[3]);
                Assert.Equal(40f, ((Clamper)hit[4]).Current);
                Assert.True(shooter.WeaponReloadingProgress < 1f);

                shooter.Fire();
                Assert.Equal(40, target.HPSystem.Armor);
                Assert.Empty(killed);

                for (int i = 0; i < 110; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.Equal(1f, shooter.WeaponReloadingProgress);
                shooter.Fire();
                Assert.Equal(0, target.HPSystem.Armor);
                Assert.False(target.IsAvailable);
                Assert.Single(killed);
                Assert.Equal(102, killed[0].int1);
                Assert.Equal(101, killed[0].int2);

                // A dead tank neither takes more damage nor dies twice.
                target.ChangeHitPoints(101, 10, Vector3.zero, GunShellInfo.ShellType.Usual);
                Assert.Single(killed);
            }
            finally
            {
                Dispatcher.Unsubscribe(EventId.TankKilled, onKilled);
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        // The player's own tank (offline, as in the tutorial): cruise control drives it forward with no stick; pulling the stick
        // back switches cruise off and reverses at half the top speed (36 km/h → 18 km/h); letting
        // go stops it.
        [Fact]
        public void CruiseControlDrivesAndReverseCancelsIt()
        {
            EngineLoop.Reset();
            int profileId = ProfileInfo.playerId;
            ProfileInfo.playerId = 7;
            PhotonNetwork.offlineMode = true;
            try
            {
                VehicleController tank = Tank(7, 0, Vector3.zero, 0f);
                tank.Reaction(Message.Button, ButtonKey.CruiseControl, ButtonMode.Down);
                for (int i = 0; i < 50; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                float cruised = tank.transform.position.z;
                Assert.InRange(cruised, 35f, 45f);
                Assert.Equal(36f, tank.Settings[Setting.MovingSpeed].Current, 1);

                tank.Reaction(Message.Axis, Axis.Vertical, -1f);
                for (int i = 0; i < 50; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.True(tank.transform.position.z < cruised);
                Assert.Equal(18f, tank.Settings[Setting.MovingSpeed].Current, 1);

                tank.Reaction(Message.Axis, Axis.Vertical, 0f);
                for (int i = 0; i < 30; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.Equal(0f, tank.Settings[Setting.MovingSpeed].Current, 1);
            }
            finally
            {
                ProfileInfo.playerId = profileId;
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        // The gun fires where the turret points: a tank off to the side is missed until the camera's
        // point (Message.CameraChangedPoint) has turned the turret to it.
        [Fact]
        public void TurretTurnsToTheCameraPointAndTheShotFollows()
        {
            EngineLoop.Reset();
            PhotonNetwork.offlineMode = true;
            try
            {
                VehicleController shooter = Tank(101, 0, Vector3.zero, 0f);
                VehicleController target = Tank(102, 1, new Vector3(30f, 0f, 0f), 0f);
                EngineLoop.Frame(0.1f);
                shooter.Fire();
                Assert.Equal(100, target.HPSystem.Armor);

                shooter.Reaction(Message.CameraChangedPoint, new Vector3(30f, 1.6f, 0f), new RaycastHit());
                for (int i = 0; i < 110; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                shooter.Fire();
                Assert.Equal(40, target.HPSystem.Armor);
            }
            finally
            {
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        // The repair kit (the first consumable), used once the bot's hits have taken the tank below 420 HP, heals +180
        // (30 % of the 600 HP, as the shop shows) and the HP bar shows the healed value at once.
        [Fact]
        public void RepairKitHealsItsShareOfFullHPAndTheBarShowsIt()
        {
            string[] screens = HostRun.Run(ArmedToBattle + "wait 170\nscreen\nnext\ntap BattleConsumables slot0\nwait 0.1\nscreen",
                ArmedPlayer()).Split("unknown command: next");
            int before = int.Parse(Regex.Match(Window(screens[0], "BattleEquipment"), "Value: ([0-9]+)/600").Groups[1].Value);
            Assert.InRange(before, 1, 419);
            Assert.Contains("Value: " + (before + 180) + "/600", Window(screens[1], "BattleEquipment"));
        }

        // The player's one repair kit, used and waited out past its 60 s cooldown, is not used again: no new cooldown
        // and no new buff show.
        [Fact]
        public void RepairKitWithNoneLeftIsNotUsedAgain()
        {
            string screen = HostRun.Run(ArmedToBattle + "tap BattleConsumables slot0\nwait 62\ntap BattleConsumables slot0\nwait 1\nscreen",
                ArmedPlayer());
            Assert.DoesNotContain("textTime", Window(screen, "BattleConsumables"));
            Assert.DoesNotContain("[BattleDebuf]", Window(screen, "BattleDebuff"));
        }

        // A tank with no shells (the returning player's, picked in the unit selection with "no ammo") does not fire: the
        // three shots that destroy the half-health bot when it has shells leave the bot alive and the score at 0.
        [Fact]
        public void TankWithNoShellsDoesNotFire()
        {
            string screen = HostRun.Run(BattleFlowTests.ToBattle + "wait 3\ntap BattleShooting button\nwait 8\ntap BattleShooting button\nwait 8\n" +
                "tap BattleShooting button\nwait 8\nscreen", BattleFlowTests.ReturningPlayer());
            Assert.Contains("ourTeamCountLabels: 0\n", Window(screen, "BattleScoreOfCommand"));
            Assert.DoesNotContain("== EndBattle", screen);
        }


        // The console's distances cheat in battle shows the distance on the enemy's marker; typed again, it hides it.
        [Fact]
        public void DistancesCheatShowsAndHidesTheMarkersDistance()
        {
            const string Distances = "key BackQuote\ngui type distances\ngui key Return\nkey BackQuote\nwait 1\nscreen\nnext\n";
            string[] screens = HostRun.Run(ArmedToBattle + Distances + Distances, ArmedPlayer()).Split("unknown command: next");
            Assert.Matches("TestDistance: [1-9][0-9]*\n", Window(screens[0], "BattleIndicators"));
            Assert.DoesNotContain("TestDistance", Window(screens[1], "BattleIndicators"));
        }
    }
}
