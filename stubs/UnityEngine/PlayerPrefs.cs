// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a text file so that saves
// outlive the process. Not Unity's code; written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine;

// One key a line: its type (i, f or s), the key and the value, tab-separated, with backslash,
// tab and line breaks escaped. Every change writes the whole file.
public static class PlayerPrefs
{
    static string path = "playerprefs.txt";
    static Dictionary<string, object> data;

    // The file (default: playerprefs.txt in the working folder); setting it reloads.
    public static string FilePath
    {
        get => path;
        set
        {
            path = value;
            data = null;
        }
    }

    static Dictionary<string, object> Data
    {
        get
        {
            if (data == null)
            {
                data = new Dictionary<string, object>();
                foreach (string[] p in File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3) : new string[0][])
                {
                    string v = Unescape(p[2]);
                    CultureInfo c = CultureInfo.InvariantCulture;
                    data[Unescape(p[1])] = p[0] == "i" ? int.Parse(v, c) : p[0] == "f" ? float.Parse(v, c) : (object)v;
                }
            }
            return data;
        }
    }

    static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
    static string Unescape(string s) => Regex.Replace(s, @"\\(.)", m => m.Value == "\\t" ? "\t" : m.Value == "\\n" ? "\n" : m.Value == "\\r" ? "\r" : m.Groups[1].Value);

    public static void Save()
    {
        string dir = Path.GetDirectoryName(Path.GetFullPath(path));
        Directory.CreateDirectory(dir);
        File.WriteAllLines(path, Data.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s")
            + "\t" + Escape(kv.Key) + "\t" + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
    }

    static void Set(string key, object value)
    {
        Data[key] = value;
        Save();
    }

    static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

    public static void SetInt(string key, int value) => Set(key, value);
    public static void SetString(string key, string value) => Set(key, value ?? "");

    // The default when the key is missing or holds another type, as in Unity.
    public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    public static bool HasKey(string key) => Data.ContainsKey(key);

    public static void DeleteKey(string key)
    {
        if (Data.Remove(key))
        {
            Save();
        }
    }

    public static void DeleteAll()
    {
        Data.Clear();
        Save();
    }
}
