// Stand-in for UnityEngine.Screen, SystemInfo, Input and KeyCode (Unity engine): a fixed 1920x1080 screen, a device
// id derived from the machine name (or set by GAME_DEVICE_ID, so that two players on one machine differ), and keys
// the host presses for one frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        // GAME_DEVICE_ID if set, else 32 hex digits, the same on every run on this machine.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                using (MD5 md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)).Select(b => b.ToString("x2")));
            }
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static int pressedFrame = -1;

        // The host presses a key between frames; GetKeyDown answers true for it during the next frame only
        // (Time.frameCount already holds that frame's number).
        public static void PressKey(KeyCode key)
        {
            if (pressedFrame != Time.frameCount) pressed.Clear();
            pressed.Add(key);
            pressedFrame = Time.frameCount;
        }

        public static bool GetKeyDown(KeyCode key) { return pressedFrame == Time.frameCount && pressed.Contains(key); }
    }
}
