// Stand-in for the Unity engine's time, input, cursor, screen, application and saved preferences,
// not the engine itself. Host side: Input.keysDown, mouseButtonsDown, buttonsHeld, axes and
// joystickNames, and Application.hasQuit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeSinceLevelLoad;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { Space, F, Alpha1, Alpha2, Escape }

    public static class Input
    {
        // keysDown and mouseButtonsDown last one frame; Engine.Step clears them.
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static string[] joystickNames = new string[0];

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
        /// <summary>
        /// An unknown button or axis name gives false or 0 in this stub, unlike Unity, which throws
        /// an ArgumentException for names not set up in its input manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttonsHeld.Contains(buttonName); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }
        public static string[] GetJoystickNames() { return joystickNames; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, where these report the current window
        /// size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        public static bool hasQuit;
        public static bool isPlaying = true;

        /// <summary>
        /// In this stub this only sets hasQuit, unlike Unity, which closes the player and does
        /// nothing in the editor.
        /// </summary>
        public static void Quit()
        {
            hasQuit = true;
        }
    }

    // Kept in memory; Save writes them to PlayerPrefs.txt in the working directory, read back at the
    // first use in the next run.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, object> saved;

        static Dictionary<string, object> Values
        {
            get
            {
                if (saved == null)
                {
                    saved = new Dictionary<string, object>();
                    if (File.Exists(file))
                        foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t')))
                            saved[line[0]] = line[1] == "int" ? int.Parse(line[2]) : (object)float.Parse(line[2], CultureInfo.InvariantCulture);
                }
                return saved;
            }
        }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : "float") + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(file);
        }
    }
}
