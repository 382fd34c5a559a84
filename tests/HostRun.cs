using System;
using System.Diagnostics;
using System.IO;

namespace Program.Tests
{
    // Runs the program as the README starts it (the host), in its own process and data folder, with typed input.
    public static class HostRun
    {
        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tank-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Returns what the program printed on standard output; its log goes to Log. A scene name starts with that scene.
        public static string Run(string input, string dataFolder = null, string scene = null)
        {
            dataFolder = dataFolder ?? NewDataFolder();
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"" + (scene != null ? " " + scene : ""))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = dataFolder,
            };
            start.Environment["UNITY_PERSISTENT_DATA"] = dataFolder;
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(input.Replace("\r", "") + "\nquit\n");
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(300000))
                {
                    process.Kill(true);
                }
                Log = error.Result;
                return output.Result;
            }
        }

        // The program's saved PlayerPrefs in that data folder.
        public static string Prefs(string dataFolder)
        {
            return File.ReadAllText(Path.Combine(dataFolder, "PlayerPrefs.json"));
        }

        [ThreadStatic]
        public static string Log;
    }
}
