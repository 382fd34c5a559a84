// The host's game session: the scenes (Scenes.cs), the clock, and the device's commands.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
    public class Game
    {
        public const float FrameTime = 1f / 30f;

        public bool Quit { get { return EngineLoop.QuitRequested; } }

        // Set when the quit came from the typed input rather than from the game.
        public bool QuitTyped { get; private set; }

        // Starts with the first scene, or plays a named scene (Resources/Scenes) as Unity plays the scene that is open,
        // its parts logged (SceneLog). A scene whose file names "services" (a scene, e.g. the first one) is played after
        // that scene, with the services that stay from it.
        public void Start(string scene = null)
        {
            EngineLoop.DataPath = AppContext.BaseDirectory;
            EngineLoop.BuildScene = SceneTable.Build;
            string services = scene == null ? null : SceneTable.Services(scene);
            if (scene == null || services != null)
            {
                SceneTable.BuildFirst(services);
                Run(FrameTime);
            }
            if (scene != null)
            {
                var before = SceneLog.Roots();
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
                Run(FrameTime);
                new GameObject("SceneLog").AddComponent<SceneLog>().Watch(before);
            }
        }

        // Runs frames until the given game time has passed.
        public void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames && !Quit; i++)
            {
                EngineLoop.Frame(FrameTime);
            }
        }

        // One line of the device's input; returns what it prints.
        public string Command(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return "";
            }
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    return "";
                case "screen":
                    return Device.Screen();
                case "tap":
                {
                    string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    string result = Device.Tap(parts.Length > 0 ? parts[0] : "", parts.Length > 1 ? parts[1] : "");
                    Run(FrameTime);
                    return result;
                }
                case "key":
                    EngineLoop.SetKey(ParseKey(rest), true);
                    Run(FrameTime);
                    EngineLoop.SetKey(ParseKey(rest), false);
                    Run(FrameTime);
                    return "";
                case "hold":
                {
                    string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    EngineLoop.SetKey(ParseKey(parts[0]), true);
                    Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    EngineLoop.SetKey(ParseKey(parts[0]), false);
                    Run(FrameTime);
                    return "";
                }
                case "stick":
                {
                    // stick <action> <value>: an axis of the on-screen sticks and the keyboard (Unity and Rewired);
                    // the action is all words but the last ("Turret Rotation X").
                    int last = rest.LastIndexOf(' ');
                    string axis = rest.Substring(0, last).Trim();
                    float value = float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture);
                    EngineLoop.SetAxis(axis, value);
                    Rewired.ReInput.SetAxis(axis, value);
                    Run(FrameTime);
                    return "";
                }
                case "type":
                {
                    string result = Device.Type(rest);
                    Run(FrameTime);
                    return result;
                }
                case "gui":
                {
                    // gui | gui type <text> | gui key <KeyCode>: the IMGUI windows shown last frame; text or a key into them.
                    string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0)
                    {
                        return EngineLoop.GuiScreen();
                    }
                    if (parts[0] == "type")
                    {
                        EngineLoop.TypeGui(parts.Length > 1 ? parts[1] : "");
                    }
                    else
                    {
                        EngineLoop.SendGuiKey(ParseKey(parts.Length > 1 ? parts[1] : ""));
                    }
                    Run(FrameTime);
                    return "";
                }
                case "overlay":
                {
                    // The developer overlay: the UI manager's debug label (PSYGUI.Debug values).
                    Transform label = Device.Manager != null ? Device.Manager.transform.Find("DebugLabel") : null;
                    return label != null ? label.GetComponent<UnityEngine.UI.Text>().text + "\n" : "(no overlay)\n";
                }
                case "quit":
                    QuitTyped = true;
                    EngineLoop.QuitRequested = true;
                    return "";
                default:
                    return "unknown command: " + words[0] + "\n";
            }
        }

        private static KeyCode ParseKey(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name.Trim(), true);
        }
    }
}
