// The version label, Rotate, LifeBar, Leaderboards.OpenUI and the shop's "next level".
using System.Linq;
using UnityEngine;
using Xunit;

public class SmallPartsTests : SceneTest
{
    [Fact]
    public void MenuShowsVersionSpinsLogoAndOpensLeaderboard()
    {
        Run("load menu", "frames 1");
        Assert.Equal("v1.0<color=green>b</color>", TextOf("Version"));
        Transform logo = Commands.Find("Logo").transform;
        float before = logo.eulerAngles.y;
        // 90 degrees a second about y.
        Run("frames 50");
        // 50 frames come to about 90 degrees, so each frame steps a fiftieth of a second here.
        Assert.InRange(logo.eulerAngles.y - before, 89f, 91f);
        // Opening the leaderboard is checked only through what is printed to the console.
        Assert.Contains("ShowLeaderboardUI", Log(() => Run("press Leaderboards OpenUI")));
    }

    [Fact]
    public void LifeBarHidesLivesFromTheRestLeftAndResets()
    {
        Run("load Level1", "frames 2", "press LifeBar HideLife 2");
        LifeBar bar = Find<LifeBar>();
        // HideLife 2 hides every life from index 2 on, and -1 changes nothing.
        Assert.Equal(new[] { true, true, false, false, false }, bar.lifeImages.Select(i => i.enabled));
        Run("press LifeBar HideLife -1");
        Assert.Equal(new[] { true, true, false, false, false }, bar.lifeImages.Select(i => i.enabled));
        Run("press LifeBar ResetLives");
        Assert.All(bar.lifeImages, i => Assert.True(i.enabled));
    }

    [Fact]
    public void NextLevelButtonLoadsTheNextLevel()
    {
        Run("load Level1", "frames 2", "press ShopInterface OnTryNextLevel", "frames 2");
        Assert.Equal("Level2", Application.loadedLevelName);
        // The loaded Level2 reports 2 enemies.
        Assert.Equal("2", TextOf("EnemyCounter"));
        // Survival has no next level.
        Run("load Survival1", "frames 2", "press ShopInterface OnTryNextLevel", "frames 2");
        Assert.Equal("Survival1", Application.loadedLevelName);
    }
}
