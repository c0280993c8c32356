// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Debug, Application,
// PlayerPrefs (kept in a file), Resources (XML text beside the program), layers and yield types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float realSeconds)
        {
            frameCount++;
            unscaledTime += realSeconds;
            deltaTime = realSeconds * timeScale;
            time += deltaTime;
        }
    }

    /// <summary>The pointer, fed by the device: Press, then Release, one frame each at least.</summary>
    public static class Input
    {
        static bool held, down, up;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 can read as pressed in this stub, unlike Unity, which also reports the
        /// other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void Press(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            down = !held;
            held = true;
        }

        public static void Release()
        {
            up = held;
            held = false;
        }

        internal static void EndFrame() { down = false; up = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 in this stub, and safeArea covers all of it, unlike
        /// Unity, which reports the real screen.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
        /// <summary>
        /// Only logs the link in this stub, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
    }

    /// <summary>Kept in the file PlayerPrefs.txt under Engine.DataPath, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0 && int.TryParse(line.Substring(eq + 1).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                            values[line.Substring(0, eq).Trim()] = v;
                    }
                return values;
            }
        }

        static void Save() => System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        /// <summary>
        /// Rewrites the file on every set in this stub, unlike Unity, which writes on
        /// PlayerPrefs.Save or on quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.xml beside the program; null when it is missing.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            return System.IO.File.Exists(file) ? new TextAsset(System.IO.File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>The built-in layers, and the project's one user layer 16.</summary>
        public static int NameToLayer(string name) => name == "FieldBoundaries" ? 16 : Array.IndexOf(names, name);
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
