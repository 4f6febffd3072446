// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs: PlayerPrefs whose values are stored
// obscured (XOR-ed with a fixed key and base64-ed) under the plain key names.
// Not the toolkit's code; written from the game's callers.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.Storage
{
    // Empty: only Gameplay's using needs it.
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private const string Secret = "TankPrefs";

        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value ?? string.Empty))));
        }

        /// <summary>A value not written by ObscuredPrefs is read as PlayerPrefs has it.</summary>
        public static string GetString(string key, string defaultValue = "")
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            string stored = PlayerPrefs.GetString(key, string.Empty);
            try
            {
                return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored)));
            }
            catch (FormatException)
            {
                return stored;
            }
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            if (int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetBool(string key, bool value) => SetInt(key, value ? 1 : 0);

        private static byte[] Xor(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= (byte)Secret[i % Secret.Length];
            }
            return bytes;
        }
    }
}
