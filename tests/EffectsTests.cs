using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using RENRELOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    public class EffectsTests
    {
        // The art the asset bundles hold for the effects and sounds the shipped data names: blank placeholders,
        // served as the bundle server on this machine serves them (the address in the first scene's data).
        private static HttpListener BundleServer()
        {
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:8080/assets/");
            server.Start();
            var serving = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = server.GetContext();
                        string path = context.Request.Url.AbsolutePath;
                        string body = path == "/assets/1/undefiened/effects" ? "{\"assets\": [\"assets/_assetbundles/fx/shot/common/shot.prefab\", "
                                + "\"assets/_assetbundles/fx/hit/common/hit.prefab\", \"assets/_assetbundles/fx/explosion/common/explosion.prefab\"]}"
                            : path == "/assets/1/undefiened/sounds" ? "{\"assets\": [\"assets/_assetbundles/sfx/shot.prefab\", "
                                + "\"assets/_assetbundles/sfx/hit.prefab\", \"assets/_assetbundles/sfx/explosion.prefab\"]}"
                            : path.EndsWith(".manifest") ? "ManifestFileVersion: 0\nCRC: 1\n" : null;
                        context.Response.StatusCode = body == null ? 404 : 200;
                        byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            serving.IsBackground = true;
            serving.Start();
            return server;
        }

        // A tank made from the shipped vehicle prefab (which GameManager hands to Photon), then given its data.
        private static VehicleController PrefabTank(int playerId, int team, Vector3 position, float yaw)
        {
            VehicleController tank = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Vehicles/Vehicle"), position,
                Quaternion.Euler(0f, yaw, 0f)).GetComponent<VehicleController>();
            var settings = new Settings();
            settings.Add(Setting.HP, new Clamper(100));
            settings.Add(Setting.Damage, new Clamper(60));
            settings.Add(Setting.RPM, new Clamper(6));
            tank.Init(new TankData("P" + playerId, 1, "", false, default(SocialPlatform), "", settings, -1, -1, team, false, playerId, false, "", null));
            return tank;
        }

        private static Vector3 Spin(VehicleController tank)
        {
            return (Vector3)typeof(Rigidbody).GetField("angularVelocity", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(tank.GetComponent<Rigidbody>());
        }

        // With the first scene's effects and sounds and their bundles in: a shot starts the shot effect and sound at the
        // shooter and kicks it back about its side axis; the hit starts the hit effect and sound at the struck tank and
        // kicks it; a tank that neither shot nor was hit stays still.
        [Fact]
        public void ShotAndHitStartTheirEffectsSoundsAndKicks()
        {
            EngineLoop.Reset();
            using (HttpListener server = BundleServer())
            {
                try
                {
                    EngineLoop.BuildScene = Host.SceneTable.Build;
                    SceneManager.LoadSceneAsync("LoadingScene");
                    EngineLoop.Frame(0.1f);
                    StaticType.AssetBundlesLoader.Instance().Reaction(Message.ServerApproved);
                    for (int i = 0; i < 10; i++)
                    {
                        EngineLoop.Frame(0.1f);
                    }
                    Assert.True(StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().Loaded);

                    PhotonNetwork.offlineMode = true;
                    VehicleController shooter = PrefabTank(101, 0, Vector3.zero, 0f);
                    VehicleController target = PrefabTank(102, 1, new Vector3(0f, 0f, 30f), 180f);
                    VehicleController bystander = PrefabTank(103, 1, new Vector3(30f, 0f, 0f), 0f);
                    EngineLoop.Frame(0.1f);

                    shooter.Fire();
                    EngineLoop.Frame(0.1f);
                    Assert.Equal(40, target.HPSystem.Armor);
                    Assert.Equal(shooter.transform.position, GameObject.Find("shot(Clone)").transform.position);
                    Assert.Equal(target.transform.position, GameObject.Find("hit(Clone)").transform.position);
                    Assert.Null(GameObject.Find("explosion(Clone)"));
                    var played = (List<AudioSource>)typeof(Sounds).GetField("dynamicSources", BindingFlags.NonPublic | BindingFlags.Instance)
                        .GetValue(GameObject.Find("Sounds").GetComponent<Sounds>());
                    // One pooled source: made for the shot's clip, taken again for the hit's at the target.
                    AudioSource source = Assert.Single(played);
                    Assert.Equal("shot", source.name);
                    Assert.Equal("hit", source.clip.name);
                    Assert.Equal(target.transform.position, source.transform.position);
                    Assert.NotEqual(0f, Spin(shooter).x);
                    Assert.NotEqual(Vector3.zero, Spin(target));
                    Assert.Equal(Vector3.zero, Spin(bystander));
                }
                finally
                {
                    server.Stop();
                    PhotonNetwork.offlineMode = false;
                    EngineLoop.Reset();
                }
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
