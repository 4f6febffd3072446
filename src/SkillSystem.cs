/*
 * Keeps one persistent skill manager. On Awake it destroys itself if another SkillSystem exists;
 * otherwise it becomes the static Instance, survives scene loads and builds the skill table. Each
 * prefab under the Resources folder SkillList/ is instantiated as a child, initialized with this
 * system and stored under its id. Skills report each raise back through OnSkillIncresed or
 * OnSkillIncreseFailed. These forward the report to whatever SkillUIBehaviour is found in the
 * current scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillSystem : MonoBehaviour
{
    public const string SKILL_PATH = "SkillList/";
    public const bool DEBUG_SKILLS = false;
    public static SkillSystem Instance;

    private SkillUIBehaviour _chachedSkillUiBehaviour;
    
    SkillUIBehaviour UiBehaviour
    {
        get
        {
            if (_chachedSkillUiBehaviour == null)
            {
                _chachedSkillUiBehaviour = FindObjectOfType<SkillUIBehaviour>();
            }
            return _chachedSkillUiBehaviour;
        }
    }


    void Awake()
    {
        // The result includes this object itself, so any other entry means a manager already
        // exists and this copy removes itself.
        var systems = FindObjectsOfType<SkillSystem>();
        if (systems.Length > 0)
        {
            bool isOnlyInstance = true;
            foreach (var system in systems)
            {
                if (system != this)
                {
                    isOnlyInstance = false;
                }
            }
            if (!isOnlyInstance)
            {
                Destroy(gameObject);
                return;
            }
        }

        // Instance is set only by the copy that survives, so Skill() sees that manager.
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // The skill table is built in Awake, before this object's Start runs.
        LoadSkillList();
    }

    void Start()
    {
        Setup();
    }

    /// <summary>
    /// Unity sends this after a scene loads, so the UI reference points to the new scene's
    /// SkillUIBehaviour, or to null if the scene has none.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        Setup();
    }

    void Setup()
    {
        _chachedSkillUiBehaviour = FindObjectOfType<SkillUIBehaviour>();
    }


    /// <summary>
    /// Stays null when the resource folder holds no prefabs.
    /// </summary>
    private Dictionary<string, SkillBase> _skills;

    public Dictionary<string, SkillBase> Skills
    {
        get { return _skills; }
    }

    private void LoadSkillList()
    {
        if (_skills == null)
        {
            UnityEngine.Object[] skills = Resources.LoadAll(SKILL_PATH, typeof(GameObject));
            if (skills.Count() == 0)
            {
                Debug.Log("No skills in parh");
                return;
            }
            _skills = new Dictionary<string, SkillBase>();

            foreach (var skillObject in skills)
            {
                // Each prefab is copied and parented under this object, and it must carry a
                // SkillBase component.
                var skillGameObject = Instantiate(skillObject as GameObject) as GameObject;
                skillGameObject.transform.SetParent(transform);
                var skillBehaviour = skillGameObject.GetComponent<SkillBase>();
                // Initialize runs before the skill is stored, so its saved unlock state and level
                // are already loaded when it is looked up.
                skillBehaviour.Initialize(this);
                // Keys come from each skill's _id, and Dictionary.Add throws if two prefabs share
                // an id.
                _skills.Add(skillBehaviour.GetID(), skillBehaviour);
            }
        }
        else
        {
            Debug.Log("Skills already used");
        }
    }

    /// <summary>
    /// Returns a skill only when the manager exists, the id is known and the skill is unlocked;
    /// every other case gives null.
    /// </summary>
    public static SkillBase Skill(string id)
    {
        if (Instance != null)
        {
            SkillBase skill = Instance.GetSkill(id);
            if (skill == null || !skill.Unlocked)
            {
                return null;
            }
            return skill;
        }
        return null;
    }

    public SkillBase GetSkill(string id)
    {
        // Unlike Skill(), this also returns locked skills.
        if (Skills.ContainsKey(id))
        {
            return Skills[id];
        }
        return null;
    }


    public void OnSkillIncresed(SkillBase skill)
    {
        // The UI lookup finds nothing in scenes without a SkillUIBehaviour, and the report is then
        // dropped.
        if (UiBehaviour != null)
        {
            UiBehaviour.OnIncreseCompleted();
        }
    }

    public void OnSkillIncreseFailed(SkillBase skill)
    {
        if (UiBehaviour != null)
        {
            UiBehaviour.OnIncreseFailed();
        }
    }
}
