/*
 * Holds the shared state of one skill: its id, cost, unlock flag and level, which is 0 while
 * locked and 1 to 5 once unlocked. Both flag and level are stored in ObscuredPrefs under keys
 * built from the id. Initialize must run first, because it attaches the SkillSystem and loads the
 * saved state. IncreseSkill then unlocks a locked skill at level 1, or raises an unlocked one by a
 * single level. Each change of Level is saved at once and reported back to the SkillSystem as a
 * success or a failure.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

[System.Serializable]
public class SkillBase : MonoBehaviour
{
    /// <summary>
    /// Prefix for localization keys, so an id "x" is looked up as "Skills/x".
    /// </summary>
    private const string LocalizationGroup = "Skills/";
    

    /// <summary>
    /// Each skill has two keys: the first marks it as unlocked and the second holds its level.
    /// </summary>
    private const string SAVE_STRING = "SKILL_";
    private const string SAVE_LEVEL_STRING = "SKILL_LEVEL_";

    public string _description;
    public string _id;
    public ObscuredInt _cost = 1;

    public Sprite _icon;

    private ObscuredBool _unlocked = false;
    private ObscuredInt _level = 0;
    private bool _isInitialized = false;

    private SkillSystem _skillSystem;
    /// <summary>
    /// Throws until Initialize has set a system, so a raise report from a skill that was never
    /// initialized fails at once.
    /// </summary>
    private SkillSystem SkillSystem
    {
        get
        {
            if (_skillSystem == null)
            {
                throw new NullReferenceException("No skill system founded!");
            }
            return _skillSystem;
        }
        set { _skillSystem = value; }
    }

    

    private string _chachedName;
    public string Name
    {
        get
        {
            // The cache counts as empty while it is null or empty, so an empty lookup result is
            // fetched again on every read.
            if (string.IsNullOrEmpty(_chachedName))
            {
                if (string.IsNullOrEmpty(_id))
                {
                    throw new NullReferenceException("No description for skill: " + _id);
                }
                _chachedName = ScriptLocalization.Get(LocalizationGroup + _id);
            }
            return _chachedName;
        }
    }

    private string _chachedDescription;
    protected string Description
    {
        get
        {
            if (string.IsNullOrEmpty(_chachedDescription))
            {
                // The check and the lookup use _description, while the error message names the
                // skill by _id.
                if (string.IsNullOrEmpty(_description))
                {
                    throw new NullReferenceException("No description for skill: " + _id);
                }
                _chachedDescription = ScriptLocalization.Get(LocalizationGroup + _description);
            }
            return _chachedDescription;
        }
    }

    public ObscuredBool Unlocked
    {
        get { return _unlocked; }
        // Each assignment runs the lock hooks, even when the value does not change.
        set
        {
            _unlocked = value;
            OnLockedChanged(_unlocked);
        }
    }

    private void LoadUnlockStatus()
    {
        // Only the presence of the key counts, not the bool stored under it.
        _unlocked = ObscuredPrefs.HasKey(SAVE_STRING + _id);
    }

    public void DeleteLastSavedData()
    {
        if (ObscuredPrefs.HasKey(SAVE_STRING + _id))
        {
            ObscuredPrefs.DeleteKey(SAVE_STRING + _id);
        }
        if (ObscuredPrefs.HasKey(SAVE_LEVEL_STRING + _id))
        {
            ObscuredPrefs.DeleteKey(SAVE_LEVEL_STRING + _id);
        }
    }

    private void SaveSkill()
    {
        // Both old keys are removed and then written again, so every save stores the unlock flag
        // as true along with the current level.
        DeleteLastSavedData();
        ObscuredPrefs.SetBool(SAVE_STRING + _id, true);
        ObscuredPrefs.SetInt(SAVE_LEVEL_STRING + _id, Level);
    }

    protected virtual void OnLockedChanged(bool newValue)
    {
        if (newValue)
        {
            OnUnlocked();
        }
        else
        {
            OnLocked();
        }
    }

    protected virtual void OnUnlocked()
    {
    }

    protected virtual void OnLocked()
    {

    }
    
    public ObscuredInt Level
    {
        get { return _level; }
        private set
        {
            _level = value;
            // Setting a level above 0 on a locked skill unlocks it first, which fires OnUnlocked
            // before the save.
            if (_level > 0 && !Unlocked)
            {
                Unlocked = true;
            }

            SaveSkill();
        }
    }

    private void LoadSkillLevel()
    {
        string levelKey = SAVE_LEVEL_STRING + _id;
        // Here the level key, not the unlock key, decides the unlock flag.
        _unlocked = ObscuredPrefs.HasKey(levelKey);
        _level = ObscuredPrefs.GetInt(levelKey);
    }

    public void Initialize(SkillSystem skillSystem)
    {
        // Repeated calls are ignored, so the first system passed in stays attached.
        if (_isInitialized)
        {
            return;
        }
        
        SkillSystem = skillSystem;

        LoadUnlockStatus();
        // The level is read only for skills that have an unlock key; locked skills keep level 0.
        if (Unlocked)
        {
            LoadSkillLevel();
        }

        DontDestroyOnLoad(gameObject);
        _isInitialized = true;
    }

    public string GetID()
    {
        return _id;
    }

    public virtual string GetLocalizedDescription()
    {
        return Description;
    }

    public string GetLocalizedName()
    {
        return Name;
    }

    public bool CanIncreseNextLevel()
    {
        if (!_isInitialized)
        {
            Debug.LogError("Skill isn initialized yet, may problems: " + _id);
            return false;
        }

        // At Level 5 the next level would be 6, so no further raise is allowed.
        if (GetNextNoClampedLevel() > 5)
        {
            return false;
        }
        return true;
    }

    private int GetNextNoClampedLevel()
    {
        return Level + 1;
    }

    public int GetNextLevel(int increment = 0)
    {
        // Example: Level 0 gives 1, Level 4 gives 5, and Level 5 stays at 5 because of the clamp.
        return Mathf.Clamp(Level + 1 + increment, 1, 5);
    }

    public void IncreseSkill()
    {
        bool result = false;
        // A locked skill goes straight to level 1 without the cap check, while an unlocked one
        // rises only while it is below 5.
        if (Unlocked)
        {
            if (CanIncreseNextLevel())
            {
                IncrementSkillLevel();
                result = true;
            }
        }
        else
        {
            UnlockSkill();
            result = true;
        }
        
        // Each call ends in one report to the SkillSystem, and that report throws if Initialize
        // never ran.
        if (result)
        {
            OnIncreseSkillSuccess();
        }
        else
        {
            OnIncreseSkilLFailed();
        }
        
    }

    private bool HasPointForIncrement(int points)
    {
        return points >= _cost;
    }

    private void OnIncreseSkillSuccess()
    {
        Debug.Log("On Increse Level Succes");
        SkillSystem.OnSkillIncresed(this);
    }

    private void OnIncreseSkilLFailed()
    {
        Debug.Log("On Increse Level FAILED");
        SkillSystem.OnSkillIncreseFailed(this);
    }

    [Obsolete]
    public void UnlockSkill()
    {
        // Goes through the Level setter, which unlocks and saves the skill.
        Level = 1;
    }

    [Obsolete]
    public void IncrementSkillLevel()
    {
        Level = GetNextLevel();
    }

    /// <summary>
    /// Example: count 2 gives two newline characters, and a count of 0 or less gives an empty
    /// string.
    /// </summary>
    protected virtual string GetNewLine(int count = 1)
    {
        string value = string.Empty;
        for (int i = 0; i < count; i++)
        {
            value += "\n";
        }
        return value;
    }

    protected string GetLocalizedNewLevel()
    {
        // A grey rich-text label that the subclasses place before their next-level preview.
        return "<color=grey>" + ScriptLocalization.Get("NextLevel") + "</color>";
    }
}
