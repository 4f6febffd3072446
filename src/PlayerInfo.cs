/*
 * Keeps named integer statistics such as kills and deaths, each StatisticLabel stored in
 * PlayerPrefs under "STAT_" plus its name. PlayerInfo loads its inspector list once in Awake and
 * exposes itself through a static instance. It finds labels by name, either to increment them or
 * to return them.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class StatisticLabel
{
    public string _name;
    public ObscuredInt _value;

    public void Increment(int add, bool save)
    {
        // The value changes in memory right away; it reaches PlayerPrefs only when save is true or
        // Save is called later.
        _value = _value + add;
        if (save)
        {
            Save();
        }
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("STAT_" + _name))
        {
            _value = PlayerPrefs.GetInt("STAT_" + _name);
        }
    }

    public void Save()
    {
        if (PlayerPrefs.HasKey("STAT_" + _name))
        {
            PlayerPrefs.DeleteKey("STAT_" + _name);
        }
        PlayerPrefs.SetInt("STAT_" + _name, _value);
    }

}

/// <summary> Global singletone </summary>
public class PlayerInfo : MonoBehaviour
{

    public const string KILL_STAT = "Kills";
    public const string DEATH_STAT = "Deaths";
    public static PlayerInfo instance;


    public List<StatisticLabel> StatsLabel;

    void Awake()
    {
        // A later PlayerInfo leaves the first one as instance and skips loading its own list.
        if (instance != null)
        {
            return;
        }
        foreach (var row in StatsLabel)
        {
            row.Load();
        }

        instance = this;


    }

    void Update()
    {

    }

    public void IncrementAndSave(string fieldName, int add, bool save = true)
    {
        foreach (var row in StatsLabel)
        {
            // Only the first label with a matching name changes; an unknown name changes nothing.
            if (row._name == fieldName)
            {
                row.Increment(add, save);
                break;
            }
        }
    }
    public StatisticLabel GetLabel(string fieldName = KILL_STAT)
    {
        foreach (var row in StatsLabel)
        {
            if (row._name == fieldName)
            {
                return row;
            }
        }

        // An unknown name yields null, so callers must check before using the label.
        return null;
    }
}
