using System.Collections.Generic;
using System.Reflection;
using RENRELOR;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class EffectsTests
    {
        // The tank prefab's physics-effect data (the shipped prefab carries none): one kick of the given kind.
        private static void GiveKick(VehicleController tank, string kind)
        {
            PhysicEffect effect = JsonUtility.FromJson<PhysicEffect>("{\"type\":\"" + kind + "\",\"duration\":0.5,\"torque\":10}");
            typeof(PhysicEffects).GetField("effects", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(tank.GetComponent<PhysicEffects>(), new[] { effect });
        }

        private static Vector3 Spin(VehicleController tank)
        {
            return (Vector3)typeof(Rigidbody).GetField("angularVelocity", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(tank.GetComponent<Rigidbody>());
        }

        // A shot (Message.WeaponUsed from the gun) kicks the shooter's rigidbody back about its side axis,
        // and the hit (Message.Hit at the hit point) kicks the struck tank; a tank without such effects stays still.
        [Fact]
        public void ShotAndHitKickTheTanksRigidbodies()
        {
            EngineLoop.Reset();
            PhotonNetwork.offlineMode = true;
            try
            {
                VehicleController shooter = BattleControlTests.Tank(101, 0, Vector3.zero, 0f);
                VehicleController target = BattleControlTests.Tank(102, 1, new Vector3(0f, 0f, 30f), 180f);
                VehicleController bystander = BattleControlTests.Tank(103, 1, new Vector3(30f, 0f, 0f), 0f);
                GiveKick(shooter, "Shot");
                GiveKick(target, "Hit");
                GiveKick(bystander, "Hit");
                EngineLoop.Frame(0.1f);

                shooter.Fire();
                for (int i = 0; i < 3; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.Equal(40, target.HPSystem.Armor);
                Assert.NotEqual(0f, Spin(shooter).x);
                Assert.NotEqual(Vector3.zero, Spin(target));
                Assert.Equal(Vector3.zero, Spin(bystander));
            }
            finally
            {
                PhotonNetwork.offlineMode = false;
                EngineLoop.Reset();
            }
        }

        // A bot (negative player id, its shell owned by the master) is no one's own tank; it aims at the enemy in
        // front of it and fires by itself.
        [Fact]
        public void BotOwnedByTheMasterFiresAtTheEnemyItAims()
        {
            EngineLoop.Reset();
            PhotonNetwork.offlineMode = true;
            try
            {
                var battle = new GameObject("Battle").AddComponent<BattleController>();
                new GameObject("Options").AddComponent<Options>();
                new GameObject("Input").AddComponent<InputController>();
                VehicleController bot = BattleControlTests.Tank(-5, 0, Vector3.zero, 0f);
                VehicleController enemy = BattleControlTests.Tank(102, 1, new Vector3(0f, 0f, 30f), 180f);
                battle.AddData(-5, bot, bot.Data, null);
                battle.AddData(102, enemy, enemy.Data, null);
                Assert.True(bot.IsBot);
                Assert.False(bot.IsMine);
                Assert.Equal("hl-5", bot.KeyForBotHealth);
                for (int i = 0; i < 20; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                Assert.Equal(40, enemy.HPSystem.Armor);

                // A buff on the bot publishes its new figures in the room under the bot's keys.
                new GameObject("Buffs").AddComponent<BuffDispatcher>();
                PhotonNetwork.CreateRoom("Bots", new RoomOptions(), null);
                EngineLoop.Frame(0.1f);
                var buff = new Buff(new Dictionary<string, object> { { "impactType", (int)ImpactType.Immedate } });
                buff.Settings.Add(Setting.RPM, new Clamper(3));
                buff.Begin(bot);
                Assert.Equal(9f, PhotonNetwork.room.CustomProperties[bot.KeyForBotRoF]);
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
    }
}
