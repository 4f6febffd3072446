// A mission, driving and shooting, shells, the explosive barrel, active protection and
// active repair, played in Level1 (enemies at (10,0,0), (0,0,10) and (2,0,-10) beside the barrel).
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : SceneTest
{
    [Fact]
    public void MissionStartsOnClickPausesAndIsWonWhenEveryEnemyIsDestroyed()
    {
        Run("load Level1", "frames 5");
        Assert.Equal("3", TextOf("EnemyCounter"));
        Assert.Contains("StartText: Click to start", Shown());
        Assert.Equal(0f, Time.timeScale);
        Run("click");
        Assert.DoesNotContain("StartText", Shown());
        Assert.Equal(1f, Time.timeScale);
        TankController tank = Find<TankController>();
        Run("drag JoystickLeft 100 160", "frames 10", "tap 600 240", "frames 2", "key Escape");
        Assert.Contains("PauseText: Paused", Shown());
        Assert.True(tank.BlockedControl);
        // The pause holds the moving tank and its shell in flight.
        BaseBullet shell = Find<BaseBullet>();
        Vector3 tankAt = tank.transform.position, shellAt = shell.transform.position;
        Run("frames 100");
        Assert.Equal(tankAt, tank.transform.position);
        Assert.Equal(shellAt, shell.transform.position);
        Run("key Escape", "frames 1", "release JoystickLeft");
        Assert.DoesNotContain("PauseText", Shown());
        Assert.NotEqual(tankAt, tank.transform.position);
        Assert.NotEqual(shellAt, shell.transform.position);
        Assert.Contains("onGamePause", Log(() => Run("press Gameplay OnPauseClick")));
        Assert.Contains("PauseText: Paused", Shown());
        Assert.True(tank.BlockedControl);
        Run("press Gameplay OnPauseClick");
        Assert.False(tank.BlockedControl);
        string log = Log(() =>
        {
            KillAllEnemies();
            Run("frames 120");
        });
        Assert.Contains("onGameOver", log);
        Assert.Contains("Ad shown", log);
        Assert.Contains("WinText: Mission complete", Shown());
        Assert.Equal("0", TextOf("EnemyCounter"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnlyTheFirstResultCounts(bool winFirst)
    {
        Run("load Level1", "frames 5");
        HoldEnemyFire();
        Run("click");
        TankController tank = Find<TankController>();
        // Win then loss, or loss then win, in the same frame.
        if (winFirst)
        {
            KillAllEnemies();
        }
        tank.AddDamage(5.5f, false);
        KillAllEnemies();
        Run("frames 120");
        string screen = Shown();
        Assert.Contains("PlayerHealth: 0/5", screen);
        Assert.Equal(winFirst, screen.Contains("WinText: Mission complete"));
        Assert.Equal(!winFirst, screen.Contains("LoseText: Mission failed"));
        Assert.Equal(winFirst, Find<Gameplay>().WinStatus);
        // Only a win marks the level as reached.
        Assert.Equal(winFirst, PlayerPrefs.HasKey("Level1"));
    }

    [Fact]
    public void TankDrivesAimsAtTheTapFiresAndExplodesAtZeroLives()
    {
        Run("load Level1", "frames 5", "click");
        TankController tank = Find<TankController>();
        EnemyAI enemy = EnemyAt(10, 0);
        Run("tap 600 240");
        Assert.True(tank.cannon.transform.forward.x > 0.99f);
        Assert.Contains(Object.FindObjectsOfType<BaseBullet>(), b => b.owner == tank);
        // A diagonal drag drives at a straight one's top speed, 250 x 0.02.
        Run("drag JoystickLeft 200 0", "frames 10");
        Assert.Equal(5f, tank.rigidbody.velocity.magnitude, 3);
        Run("release JoystickLeft");
        Assert.True(tank.transform.position.z < -0.5f);
        Run("frames 20");
        Assert.Contains(Find<bl_HUDText>().Texts, t => t.Target == enemy.transform && t.Text.StartsWith("-"));
        Assert.True(enemy.health < 3);
        // The enemies' shells take the tank's 5 lives.
        Run("frames 800");
        Assert.False(tank.IsAlive());
        Assert.False(tank.body.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void MortarBombLandsNearTheTappedGroundPoint()
    {
        Run("load Level1", "frames 5");
        HoldEnemyFire();
        Find<PlayerEquipment>().DefaultTank = "Tank2";
        Run("frames 2", "click", "tap 300 340", "frames 100");
        Vector3 p = GameObject.Find("MortarShell(Clone)").transform.position;
        Assert.True(Vector2.Distance(new Vector2(p.x, p.z), new Vector2(-5, 5)) < 1, p.ToString());
        // A ground point far below the launcher is reached too.
        BaseBullet low = Bomb(new Vector3(-10, 10, -5));
        low.StartMove(BaseBullet.Target.Enemy, new Vector3(-7, 0, -5), false);
        Run("frames 100");
        Assert.True(Vector2.Distance(new Vector2(low.transform.position.x, low.transform.position.z), new Vector2(-7, -5)) < 1, low.transform.position.ToString());
    }

    [Theory]
    [InlineData(0f, 2f)]
    [InlineData(1f, 1f)]
    public void BlastDamageIsCriticalOnlyWithACriticalFactor(float criticalFactor, float healthLeft)
    {
        Run("load Level1", "frames 5");
        EnemyAI enemy = EnemyAt(10, 0);
        BaseBullet bomb = Bomb(enemy.transform.position);
        bomb.criticalChance = 1;
        bomb.criticalFactor = criticalFactor;
        bomb.OnProjectileSeekAndKIlled();
        Assert.Equal(healthLeft, enemy.health);
    }

    [Fact]
    public void BlastReachesRadiusTimesBlastFactor()
    {
        Run("load Level1", "frames 5");
        // Radius 3 times 2: the enemy 4.5 away is hit, the one 11.4 away is not.
        BaseBullet bomb = Bomb(new Vector3(10, 0, 4.5f));
        bomb.criticalFactor = 0;
        bomb.blastAddtive = 2;
        bomb.OnProjectileSeekAndKIlled();
        Assert.Equal(2f, EnemyAt(10, 0).health);
        Assert.Equal(3f, EnemyAt(0, 10).health);
    }

    [Fact]
    public void VampireHealsOnlyOnAKill()
    {
        Run("load Level1", "frames 5");
        HoldEnemyFire();
        Run("click");
        TankController tank = Find<TankController>();
        EnemyAI enemy = EnemyAt(10, 0);
        tank.lifes = 2;
        // A straight shell's critical doubles its damage, though the cannon's critical factor is 0
        // without the perk.
        tank.cannon.bulletPrefab.GetComponent<BaseBullet>().criticalChance = 1;
        Run("tap 600 240", "frames 60");
        Assert.Equal(1f, enemy.health);
        Assert.Equal(2f, tank.lifes);
        enemy.health = 0.5f;
        Run("tap 600 240", "frames 30");
        Assert.True(enemy == null);
        // Heals livesMax 5 times vampireFactor 0.1.
        Assert.Equal(2.5, tank.lifes, 3);
    }

    [Fact]
    public void MineGoesOffWhenItsFuseEnds()
    {
        Run("load Level1", "frames 5");
        Find<Shop>().GetUpgradeItem("Mines").UlockItem("_Tank1");
        Run("load Level1", "frames 5");
        HoldEnemyFire();
        Find<TankController>().transform.position = new Vector3(7, 0, 0);
        // Tapped to the right, the tank lays its mine 1.5 units ahead, clear of the enemy at
        // (10, 0, 0) but within its blast radius of 3.
        Run("click", "tap 440 240");
        Assert.NotNull(Find<Mine>());
        // Lying there does not set it off; its 5 s fuse does.
        Run("frames 240");
        Assert.Equal(3f, EnemyAt(10, 0).health);
        Run("frames 20");
        Assert.True(EnemyAt(10, 0).health < 3);
    }

    [Fact]
    public void ShotBarrelDamagesTheEnemyInItsRadiusAndIsGone()
    {
        Run("load Level1", "frames 5");
        HoldEnemyFire();
        Run("click", "tap 400 80", "frames 60");
        Assert.Null(GameObject.Find("Barrel"));
        Assert.Equal(2f, EnemyAt(2, -10).health);
        Assert.Equal(3f, EnemyAt(10, 0).health);
        // A shell also breaks what is tagged Breakable: the crate.
        Run("tap 200 240", "frames 30");
        Assert.Null(GameObject.Find("Crate"));
    }

    [Fact]
    public void BombOnTheBarrelExplodesItOnce()
    {
        Run("load Level1", "frames 5");
        HoldEnemyFire();
        Bomb(new Vector3(0, 1.5f, -8)).criticalFactor = 0;
        Run("click", "frames 30");
        // The bomb's blast and the barrel's, 1 each.
        Assert.Null(GameObject.Find("Barrel"));
        Assert.Equal(1f, EnemyAt(2, -10).health);
    }

    [Fact]
    public void ActiveProtectionShootsDownShellsWhileItHasAmmo()
    {
        Run("load Level1", "frames 5");
        EarnSkillPoints(1);
        Run("press SkillUI IncreseSkill Skill_ActiveProtection");
        Run("load Level1", "frames 5");
        ActivePRO pro = Find<ActivePRO>();
        Assert.Equal(2, pro._ammoCount);
        // The three enemies fire at once; two shells are shot down, the third hits.
        Run("click", "frames 40");
        Assert.Equal(2, Find<bl_HUDText>().Texts.Count(t => t.Text == "Intercepted!"));
        Assert.Equal(0, pro._ammoCount);
        Assert.True(Find<TankController>().lifes < 5);
        // Loaded again before the next salvo, it shoots down one of its shells.
        Run("frames 150");
        pro.LoadAmmo(1);
        Run("frames 100");
        Assert.Equal(0, pro._ammoCount);
    }

    [Fact]
    public void ActiveRepairHealsInTicksBelowItsFraction()
    {
        Run("load Level1", "frames 5");
        HoldEnemyFire();
        TankController tank = Find<TankController>();
        tank.GetComponent<ActiveRepair>().SetRepairForce(0.5f);
        Run("click");
        tank.AddDamage(2, false);
        Run("frames 60");
        Assert.Equal(3f, tank.lifes);
        Assert.Equal(3, LivesShown());
        // 2 of 5 is below half: 0.5 a second for three ticks.
        tank.AddDamage(1, false);
        Run("frames 55");
        Assert.Equal(2.5f, tank.lifes);
        Assert.Contains(Find<bl_HUDText>().Texts, t => t.Text == "Repair started");
        Run("frames 200");
        Assert.Equal(3.5f, tank.lifes);
        Assert.Equal("4/5", TextOf("PlayerHealth"));
        Assert.Equal(4, LivesShown());
    }

    static int LivesShown()
    {
        return Find<LifeBar>().lifeImages.Count(i => i.enabled);
    }

    static EnemyAI EnemyAt(float x, float z)
    {
        return Object.FindObjectsOfType<EnemyAI>().Single(e => Vector3.Distance(e.transform.position, new Vector3(x, 0, z)) < 1);
    }

    static BaseBullet Bomb(Vector3 at)
    {
        GameObject prefab = Find<Shop>().GetUpgradeItem("Mortar").RefabToReplace;
        return ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<BaseBullet>();
    }

    static void HoldEnemyFire()
    {
        foreach (EnemyAI enemy in Object.FindObjectsOfType<EnemyAI>())
        {
            enemy.enabled = false;
        }
    }
}
