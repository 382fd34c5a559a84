using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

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

        // Runs the program with a chat server on a free port of this machine as the settings' address: each request
        // (method, path and form) is added to asked, and each is answered with one line of the country room from Ivan.
        public static string RunWithChatServer(string input, string dataFolder, List<string> asked)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefsFile = Path.Combine(dataFolder, "PlayerPrefs.json");
            File.WriteAllText(prefsFile, File.ReadAllText(prefsFile).Replace("127.0.0.1:8080", "127.0.0.1:" + port));
            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                var serving = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = server.GetContext();
                            string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                            lock (asked) { asked.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + form); }
                            byte[] bytes = Encoding.UTF8.GetBytes("{\"messages\": {\"country\": {\"messages\": [{\"messageId\": 1, "
                                + "\"message\": \"hi from the server\", \"createTime\": 0, \"id\": 7, \"nickName\": \"Ivan\", \"experience\": 0}]}}}");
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
                string output = Run(input, dataFolder);
                server.Stop();
                return output;
            }
        }

        [ThreadStatic]
        public static string Log;

        // Input that closes the full-screen sale, which the hangar shows at its first appearance.
        public const string CloseSale = "tap FullScreenSale buttonClose\nwait 1\n";
    }
}
