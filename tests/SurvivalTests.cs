// Survival and the survival level menu.
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SurvivalTests : SceneTest
{
    [Fact]
    public void SurvivalCountsDownSpawnsGrowingWavesAndSavesTheRecord()
    {
        // The click starts the mission, which begins the countdown.
        Run("load Survival1", "frames 3", "click");
        TankController tank = Find<TankController>();
        List<string> counted = new List<string>();
        // Each distinct countdown text is recorded until the timer hides; the cap of 6 stops the
        // loop if the timer never hides.
        while (counted.Count < 6 && Timer() != null)
        {
            if (!counted.Contains(Timer()))
            {
                counted.Add(Timer());
            }
            Run("frames 1");
        }
        Assert.Equal(new[] { "4", "3", "2", "1" }, counted);
        Run("frames 5");
        // The first wave has a single enemy.
        EnemyAI enemy = Assert.Single(Object.FindObjectsOfType<EnemyAI>());
        // The enemy's shells hurt the tank more than a kill heals it (vampireFactor).
        Until(() => tank.lifes <= tank.livesMax - 1, 300);

        // Up to 10 taps at the enemy, 30 frames apart to let shells land; a destroyed enemy
        // compares equal to null and ends the loop.
        for (int i = 0; i < 10 && enemy != null; i++)
        {
            TapAt(enemy.transform.position);
            Run("frames 30");
        }
        Assert.Equal("Wave 1 <color=orange>completed</color>", TextOf("WaveText"));
        Assert.Equal("1", TextOf("EnemyCounter"));
        Assert.True(tank.lifes < tank.livesMax);
        Until(() => Timer() == "4", 150);
        // By the time the next countdown shows "4", the tank has been healed back to full.
        Assert.Equal(tank.livesMax, tank.lifes);
        Until(() => Timer() == null, 260);
        Run("frames 20");
        // The second wave spawns two enemies, one more than the first.
        Assert.Equal(2, Object.FindObjectsOfType<EnemyAI>().Length);

        // Up to 2000 frames are allowed for the tank to be beaten; the start group showing again
        // marks the end of the run.
        Until(() => Find<Gameplay>().SurvivalStartGroup.activeSelf, 2000);
        Assert.Equal("Enemies destroyed:<color=white> 1</color>", TextOf("SurvivalStats"));
        Assert.Equal("Your record:<color=white> 1</color>", TextOf("SurvivalRecord"));
        // The record is saved under the level's own key, here Desert.
        Assert.Equal(1, ObscuredPrefs.GetInt("SurvivalRecord_Desert"));
    }

    [Fact]
    public void SurvivalMenuShowsLockRecordAndColourAndStartsAnOpenLevel()
    {
        ObscuredPrefs.SetInt("SurvivalRecord_Desert", 7);
        Run("load menu", "frames 1");
        SurvivalLevel desert = Find<LevelManager>().SurvivalLevels[0];
        Assert.Equal("Desert", TextOf("LevelText#1"));
        Assert.True(Commands.Find("LevelText#1").GetComponent<Text>().color == desert.SurvivalColor);
        Assert.Equal("7", TextOf("RecordText#1"));
        // Winter is still locked: no record, a grey icon, and pressing its button stays on the
        // menu.
        Assert.Equal("-", TextOf("RecordText#2"));
        Assert.True(Commands.Find("LevelIcon#2").GetComponent<Image>().color == Color.grey);
        Run("press LevelButton(Clone)#2 OnClick", "frames 1");
        Assert.Equal("menu", Application.loadedLevelName);

        // Winning Level2 opens Winter, which has its own scene and record.
        ObscuredPrefs.SetInt("SurvivalRecord_Winter", 4);
        Run("load Level2", "frames 1", "click");
        KillAllEnemies();
        // 120 frames let the won mission finish before the menu is loaded again.
        Run("frames 120", "load menu", "frames 1");
        Assert.True(Commands.Find("LevelButton(Clone)#2").GetComponent<LevelSurvivalButton>().IsUnlocked);
        Assert.False(Commands.Find("LevelIcon#2").GetComponent<Image>().color == Color.grey);
        Assert.Equal("7", TextOf("RecordText#1"));
        Assert.Equal("4", TextOf("RecordText#2"));
        Run("press LevelButton(Clone)#2 OnClick", "frames 1");
        Assert.Equal("Survival2", Application.loadedLevelName);
        Assert.Equal("SurvivalRecord_Winter", (string)Find<SurvivalSettings>().SurvivalRecorsString);
        Run("load menu", "frames 1", "press LevelButton(Clone)#1 OnClick", "frames 1");
        Assert.Equal("Survival1", Application.loadedLevelName);
    }

    [Fact]
    public void SurvivalWaveSpawnsAtMostTwentyEnemies()
    {
        // DontDestroyOnLoad keeps this object alive through the load, so its OnLevelWasLoaded runs
        // in Survival1.
        GameObject hard = new GameObject("Hard");
        hard.AddComponent<HardSurvival>();
        Object.DontDestroyOnLoad(hard);
        Run("load Survival1", "frames 3", "click");
        // The tank waits out of the enemies' range, so the wave is not cut short by a lost game.
        Find<TankController>().transform.position = new Vector3(500, 0, 500);
        // After 450 frames the wave stands at exactly 20 enemies, the cap, despite the higher
        // minimum level.
        Run("frames 450");
        Assert.Equal(20, Object.FindObjectsOfType<EnemyAI>().Length);
    }

    [Fact]
    public void SurvivalRecordIsOnlySavedWhenBeaten()
    {
        ObscuredPrefs.SetInt("SurvivalRecord_Desert", 5);
        Run("load Survival1", "frames 3", "click");
        // 100 damage ends the run at once, with 0 enemies destroyed.
        Find<TankController>().AddDamage(100, false);
        Until(() => Find<Gameplay>().SurvivalStartGroup.activeSelf, 200);
        Assert.Equal("Enemies destroyed:<color=white> 0</color>", TextOf("SurvivalStats"));
        Assert.Equal("Your record:<color=white> 5</color>", TextOf("SurvivalRecord"));
        // 0 does not beat 5, so the stored record stays 5.
        Assert.Equal(5, ObscuredPrefs.GetInt("SurvivalRecord_Desert"));
    }

    // The Timer's text while it is shown, else null.
    private static string Timer()
    {
        Text timer = Find<Gameplay>().TimerText;
        return timer.gameObject.activeSelf ? timer.text : null;
    }

    private static void Until(System.Func<bool> done, int maxFrames)
    {
        // Single frames are stepped until the condition holds or maxFrames run out; the final
        // assert turns a timeout into a failure.
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Run("frames 1");
        }
        Assert.True(done());
    }

    // Stands in for a level set in the inspector: the survival minimum level, set as the scene loads.
    private class HardSurvival : MonoBehaviour
    {
        private void OnLevelWasLoaded(int level)
        {
            // The minimum level is set on the newly loaded scene's SurvivalSettings before the
            // waves begin.
            Object.FindObjectOfType<SurvivalSettings>().SurvivalEnemyMinimumLevel = 25;
        }
    }
}
