using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Text.Json.Nodes;
using Xunit;

namespace Program.Tests
{
    // The services jobs (console, settings, localisation, ...) run through the program as a player runs it.
    public class ServicesTests
    {
        [Fact]
        public void ConsoleRunsTypedCommandsWithHintsHistoryAndUnknownOnes()
        {
            string screen = HostRun.Run(
                "wait 0.5\nkey BackQuote\n" +
                "gui type debu\ngui key Tab\ngui key Tab\ngui key Return\n" +
                "gui type blah 3\ngui key Return\n" +
                "gui type cameramode 2\ngui key Return\n" +
                "gui key DownArrow\nwait 0.04\ngui\ngui key UpArrow\nwait 0.04\ngui\n" +
                "key BackQuote\ngui");
            string[] parts = screen.Split("== Realtime Console");
            Assert.Equal(3, parts.Length);
            Assert.Contains("debugteams - done", parts[2]);
            Assert.Contains("blah 3 - not found!", parts[2]);
            Assert.Contains("cameramode 2 - done", parts[2]);
            // The history wraps both ways: down past the end gives the first command, up before it the last.
            Assert.Contains("[Cheat: debugteams]", parts[1]);
            Assert.Contains("[Cheat: cameramode 2]", parts[2]);
            // Log lines are mirrored into the console.
            Assert.Contains("Use cheat [CameraMode]! Parameters [float:2; string:] from RealtimeConsole", parts[2]);
            Assert.Contains("Cheat 'blah' is not found!", HostRun.Log);
        }

        [Fact]
        public void CheatsReachTheirHandlers()
        {
            string folder = HostRun.NewDataFolder();
            string screen = HostRun.Run("wait 0.5\nkey BackQuote\n" +
                "gui type setserver http://10.0.0.5:8080\ngui key Return\n" +
                "gui type checktasks\ngui key Return\n" +
                "gui type cameramode 2\ngui key Return\nkey BackQuote\nscreen\n" +
                "key BackQuote\ngui type cameramode 1\ngui key Return\nkey BackQuote\nscreen", folder);
            string[] screens = screen.Split("(no windows)");
            Assert.Equal(2, screens.Length);
            Assert.Contains("== PickServer", screens[1]);
            Assert.Equal("http://10.0.0.5:8080", (string)Prefs(folder)["strings"]["URL"]);
            Assert.Contains("CheckActiveTasksOnComplete() Active tasks: 0", HostRun.Log);
        }

        [Fact]
        public void WithoutItsAssetBundlesTheGameGoesOn()
        {
            string screen = HostRun.Run("wait 0.5\ntap PickServer Text\nwait 1\nscreen\noverlay");
            Assert.Contains("Bundle is null on load 'Sounds'", HostRun.Log);
            // The developer overlay: version and platform, and the bundles that failed.
            Assert.Contains("00: 3.07.11523(UNDEFIENED)\nEffects: NULL\nSounds: NULL", screen);
            Assert.Contains("Value: 100%", screen);
            Assert.Contains("Text: Touch the screen", screen);
        }

        [Fact]
        public void AssetBundlesComeFromTheServerOnThisMachineAndGiveTheMusic()
        {
            var asked = new List<string>();
            using (var server = new HttpListener())
            {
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
                            lock (asked) { asked.Add(path); }
                            string body = path == "/assets/1/undefiened/sounds.manifest" ? "ManifestFileVersion: 0\nCRC: 4242\n"
                                : path == "/assets/1/undefiened/sounds" ? "{\"assets\": [\"assets/_assetbundles/sounds/music/loading.prefab\", \"assets/_assetbundles/sounds/music/battle.prefab\"]}"
                                : path == "/assets/1/undefiened/effects" ? "{\"assets\": []}"
                                : null;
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

                string screen = HostRun.Run("wait 0.5\ntap PickServer Text\nwait 1\noverlay\nscreen");
                server.Stop();

                Assert.Contains("/assets/1/undefiened/sounds", asked);
                Assert.DoesNotContain("Bundle is null", HostRun.Log);
                Assert.DoesNotContain("Sounds: NULL", screen);
                Assert.DoesNotContain("is not loaded yet", HostRun.Log);
                // The loading music asked for once every bundle is in finds its clip.
                string log = HostRun.Log;
                Assert.DoesNotContain("was not found", log.Substring(log.LastIndexOf("Preloading!")));
                Assert.Contains("Value: 100%", screen);
            }
        }

        private const string OpenSettings = "key BackQuote\ngui type window Settings\ngui key Return\nkey BackQuote\nwait 0.1\n";
        private const string CloseSettings = "key BackQuote\ngui type layout Hangar\ngui key Return\nkey BackQuote\n";

        [Fact]
        public void SettingsAreSavedOnClosingAndReadBackAtTheNextStart()
        {
            string folder = HostRun.NewDataFolder();
            HostRun.Run("wait 0.5\n" + OpenSettings + CloseSettings, folder);
            JsonNode prefs = Prefs(folder);
            Assert.Equal(1, (int)prefs["ints"]["FirstBoot"]);
            Assert.Equal(10, (int)prefs["ints"]["CommonSettings_Language"]);
            Assert.Equal(1f, (float)prefs["floats"]["SoundSettings_MusicVolume"]);

            // Choices made earlier: Russian, no notifications, quieter music.
            prefs["ints"]["CommonSettings_Language"] = 30;
            prefs["ints"]["CommonSettings_Notifications"] = 0;
            prefs["floats"]["SoundSettings_MusicVolume"] = 0.25f;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), prefs.ToJsonString());

            string screen = HostRun.Run("wait 0.5\n" + OpenSettings + "screen\n" + CloseSettings, folder);
            Assert.Contains("Text: Графика", screen);
            prefs = Prefs(folder);
            Assert.Equal(30, (int)prefs["ints"]["CommonSettings_Language"]);
            Assert.Equal(0, (int)prefs["ints"]["CommonSettings_Notifications"]);
            Assert.Equal(0.25f, (float)prefs["floats"]["SoundSettings_MusicVolume"]);
        }

        [Theory]
        [InlineData("Russian", "Text: Основные")]
        [InlineData("15", "Text: Main")]
        public void LanguageIsPickedFromTheSystemOrElseEnglish(string systemLanguage, string tab)
        {
            Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", systemLanguage);
            try
            {
                string screen = HostRun.Run("wait 0.5\ntap PickServer Text\nwait 0.5\n" + OpenSettings + "screen");
                Assert.Contains(tab, screen);
                // A key with no translation in the picked language shows its English text.
                Assert.Contains("Text: Touch the screen", screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null);
            }
        }

        private static JsonNode Prefs(string folder)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
        }
    }
}
