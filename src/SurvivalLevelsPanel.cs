/*
 * Builds one button per survival level from LevelManager. Each button is locked unless its
 * required-level key exists in PlayerPrefs, and it shows the saved record read from ObscuredPrefs.
 * Start builds the list without a fade, while OnLevelSelected rebuilds it and fades out by
 * default. Unlock keys and records are read from two separate stores, PlayerPrefs and
 * ObscuredPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
public class SurvivalLevelsPanel : MonoBehaviour {

    public Text WorldTextName;
    public LevelButton ButtonReference;
    public RectTransform ScrollView;
    public Scrollbar ScrollBar;
    private List<LevelButton> LevelsButtons = new List<LevelButton>();

    private LevelManager _leveManager;

    void Awake()
    {
        _leveManager = FindObjectOfType<LevelManager>();
    }
	// Use this for initialization
	void Start ()
    {
        OnLevelSelected(false);
	}

    void GenerateLevels()
    {
        // Outside the "menu" scene nothing is built, and old buttons are kept.
        if (Application.loadedLevelName != "menu")
        {
            return;
        }

        World selectedWorld = _leveManager.GetSelectedWorld();
        foreach (LevelButton button in LevelsButtons)
        {
            // Entries are checked for null because Unity reports destroyed objects as null.
            if (button!=null)
            {
                Destroy(button.gameObject);
            }
        }
        LevelsButtons.Clear();
        List<SurvivalLevel> levelsList = _leveManager.SurvivalLevels;
        foreach (SurvivalLevel lvl in levelsList)
        {


            GameObject obj = Instantiate(ButtonReference.gameObject, ScrollView.transform.position, ScrollView.transform.rotation) as GameObject;
            // Setting transform.parent keeps the clone's world position, after which the scale is
            // reset to one.
            obj.transform.parent = ScrollView.transform;
            obj.transform.localScale = Vector3.one;
            obj.gameObject.SetActive(true);
            LevelSurvivalButton button = obj.gameObject.GetComponent<LevelSurvivalButton>();
            button.Level = lvl;
            bool unlocked = true;
            // A level with an empty requirement is always unlocked.
            if (lvl.RequaredLevelForUnlock != string.Empty)
            {
                unlocked = PlayerPrefs.HasKey(lvl.RequaredLevelForUnlock);
            }
            button.IsUnlocked = unlocked;
            button.LevelText.text = ScriptLocalization.Get(lvl.MenuTextName);
            button.LevelText.color = lvl.SurvivalColor;
            button.Icon.sprite = lvl.Icon;
            if (!unlocked)
            {
                button.Icon.color = Color.gray;
            }
            // Record text is set only when a record key exists; otherwise the template's text
            // stays.
            if (ObscuredPrefs.HasKey(lvl.RecordHashId))
            {
                var record = ObscuredPrefs.GetInt(lvl.RecordHashId);
                button.RecordText.text = record.ToString();

            }

            LevelsButtons.Add(button);
        }

        ScrollBar.value = 0;
    }

    void OnPanelOpened()
    {
        ScrollBar.value = 0;
    }

    void OnLevelSelected(bool fade = true)
    {
        GenerateLevels();
        if (fade)
        {
            ScreenFade.FadeOut();
        }
    }
}
