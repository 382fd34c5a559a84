using System.Collections.Generic;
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
            Assert.Contains("Value: 600/600", screen);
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
    }
}
