using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using RENRELOR;
using UnityEngine;
using UnityEngine.PostProcessing;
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

        // A returning player who has both tutorials behind him; the console asks for a battle as BattleFlowTests do.
        private static string BattlePlayer()
        {
            string folder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_HangarTutorialCompleted\":1,"
                + "\"Profile_BattleTutorialCompleted\":1,\"Profile_DailyDate\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400
                + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            return folder;
        }

        private const string LowQuality = "wait 3\ntap Loader\nwait 2\ntap PanelTop btnOptions\nwait 0.5\ntap Settings Tab#1\nwait 0.2\n"
            + "tap Settings SettingsOption(Clone)#3\ntap Settings buttonBack\nwait 0.5\n";
        private const string ToBattle = "key BackQuote\ngui type layout MatchMaker\ngui key Return\nkey BackQuote\nwait 16\n"
            + "tap UnitSelection Bottom\nwait 3\n";

        // Low quality picked on the settings screen: the battle's shot asks the effects bundle for its Low variant of the
        // map's place (the map is random; no bundle server runs, so the ask is logged as missing).
        [Fact]
        public void EffectsTakeTheQualityPickedInTheSettingsAndTheMapsPlace()
        {
            HostRun.Run(LowQuality + ToBattle + "tap BattleShooting button\nwait 1", BattlePlayer());
            string place = Regex.Match(HostRun.Log, "LEVEL LOADED scn_(desert|winter)").Groups[1].Value;
            Assert.NotEqual("", place);
            Assert.Contains("Path: 'Shot/Low/" + char.ToUpper(place[0]) + place.Substring(1) + "/Shot'", HostRun.Log);
            Assert.DoesNotContain("/Common/", HostRun.Log);
        }

        // The program run in this process, so the battle camera can be looked at: Low quality picked in the hangar keeps
        // post-processing off in the battle; High picked on the battle's settings screen (Esc) switches it on.
        [Fact]
        public void PostProcessingFollowsTheQualityPickedOnTheSettingsScreen()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", BattlePlayer());
            EngineLoop.Reset();
            try
            {
                var game = new Host.Game();
                game.Start();
                foreach (string line in (LowQuality + ToBattle).Split('\n'))
                {
                    game.Command(line);
                }
                PostProcessingBehaviour postProcessing = GameObject.Find("BattleCamera").GetComponent<PostProcessingBehaviour>();
                Assert.False(postProcessing.enabled);

                foreach (string line in "key Escape\nwait 1\ntap Settings Tab#1\nwait 0.2\ntap Settings SettingsOption(Clone)#1".Split('\n'))
                {
                    game.Command(line);
                }
                Assert.True(postProcessing.enabled);
                Assert.False(postProcessing.profile.depthOfField.enabled);
            }
            finally
            {
                if (PhotonNetwork.room != null)
                {
                    PhotonNetwork.LeaveRoom();
                    EngineLoop.Frame(0.1f);
                }
                PhotonNetwork.offlineMode = false;
                QualitySettings.SetQualityLevel(2, true);
                EngineLoop.Reset();
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
            }
        }

        // The folder an effect is asked from: a quality its data lists gets its own folder, any other the Common one; a place
        // its data lists adds the map's folder under either, a map of another place (the hangar's Common) adds none.
        [Fact]
        public void EffectFoldersFollowTheListedQualitiesAndPlaces()
        {
            EngineLoop.Reset();
            try
            {
                EngineLoop.BuildScene = Host.SceneTable.Build;
                SceneManager.LoadSceneAsync("LoadingScene");
                EngineLoop.Frame(0.1f);
                Effects effects = GameObject.Find("Effects").GetComponent<Effects>();
                Func<int, string, int, string> path = (quality, map, id) =>
                {
                    QualitySettings.SetQualityLevel(quality, true);
                    effects.Reaction(Message.LoadMapComplete, Resources.Load<MapEntity>("Entities/Maps/" + map));
                    return effects.AllEffects[id].Path;
                };
                Assert.Equal("Shot/Low/Desert/Shot", path(0, "scn_desert", 0));
                Assert.Equal("Shot/Common/Desert/Shot", path(3, "scn_desert", 0));
                Assert.Equal("Shot/Common/Winter/Shot", path(1, "scn_winter", 0));
                Assert.Equal("Shot/Low/Shot", path(0, "scn_main", 0));
                Assert.Equal("Hit/Low/Hit", path(0, "scn_desert", 1));
            }
            finally
            {
                QualitySettings.SetQualityLevel(2, true);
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

        // Run in this process so the sources can be looked at: the saved volumes (master 0.5, music 0.5,
        // effects 0.8) reach the music's source and the mixers' sources the played sounds copy; a change from the sound
        // tab's sliders (music line 2, effects line 1) reaches them at once.
        [Fact]
        public void SavedVolumesReachTheMusicAndTheSoundsSources()
        {
            string folder = BattlePlayer();
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"))
                .Replace("\"floats\":{}", "\"floats\":{\"SoundSettings_MasterVolume\":0.5,\"SoundSettings_MusicVolume\":0.5,\"SoundSettings_EffectsVolume\":0.8}"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", folder);
            EngineLoop.Reset();
            try
            {
                var game = new Host.Game();
                game.Start();
                game.Command("wait 10");
                AudioSource music = GameObject.Find("MusicDispatcher").GetComponent<AudioSource>();
                var sources = (AudioMixerSource[])typeof(Sounds).GetField("sources", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(GameObject.Find("Sounds").GetComponent<Sounds>());
                Assert.Equal(0.25f, music.volume, 3);
                Assert.Equal(0.4f, sources[0].Source.volume, 3);

                StaticContainer.Options.Reaction(Message.UISettingChange, SettingsTab.Sound, 2, 0.49f);
                StaticContainer.Options.Reaction(Message.UISettingChange, SettingsTab.Sound, 1, 0.79f);
                game.Command("wait 0.1");
                Assert.Equal(0.245f, music.volume, 3);
                Assert.Equal(0.395f, sources[0].Source.volume, 3);
            }
            finally
            {
                EngineLoop.Reset();
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
            }
        }
    }
}
