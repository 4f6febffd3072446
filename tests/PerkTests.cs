// Perks and the bonus tab, played on the mission scene's shop tabs.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class PerkTests : SceneTest
{
    [Fact]
    public void PerksRiseToFiveForTheirPointsAndPowerTheNextMissionsTank()
    {
        // Three frames let the scene build its tank, so the speed read here is the baseline before
        // any perk applies.
        Run("load Level1", "frames 3");
        float speed = Find<TankController>().tankMoveSpeed;
        SkillBase perk = SkillSystem.Instance.GetSkill("Skill_Speed");
        // Without points a raise is refused.
        Run("press ShopInterface OnCallSkillsTab", "press SkillUI IncreseSkill Skill_Speed", "frames 1");
        Assert.Equal("0", TextOf("SkillPoints"));
        Assert.Contains("Speed 0/5\nTank speed <color=yellow>2</color>%", TextOf("SkillUI"));
        // At 0/5 the test expects GetNextLevel(-3) to come out as 1, and at 5/5 it expects
        // GetNextLevel(2) to be 5, so the result stays between 1 and 5 at both ends.
        Assert.Equal(1, perk.GetNextLevel(-3));

        // Points come only from the bonus tab's ad reward, so seven rewarded presses give the 7
        // checked next.
        EarnSkillPoints(7);
        Assert.Equal("7", TextOf("SkillPoints"));
        Run("press SkillUI IncreseSkill Skill_Speed");
        // The label rises 2% a level: at 1/5 it shows 2% and previews 4%, while at 0/5 it already
        // shows the first level's 2%.
        Assert.Contains("Speed 1/5\nTank speed <color=yellow>2</color>%\n\n<color=grey>Next level</color>:\n\nTank speed <color=yellow>4</color>%", TextOf("SkillUI"));
        // Four raises to 5/5; the fifth is refused and spends nothing.
        for (int i = 0; i < 5; i++)
        {
            Run("press SkillUI IncreseSkill Skill_Speed");
        }
        Run("frames 1");
        // Worked count: 7 points, minus one for the raise above and four more in the loop, leaves
        // 2; the refused fifth press costs nothing.
        Assert.Equal("2", TextOf("SkillPoints"));
        Assert.Contains("Speed 5/5", TextOf("SkillUI"));
        Assert.DoesNotContain("Next level", TextOf("SkillUI"));
        Assert.Equal(5, perk.GetNextLevel(2));
        Assert.False(perk.CanIncreseNextLevel());
        // A perk's level is saved under "SKILL_LEVEL_" plus its id.
        Assert.Equal(5, ObscuredPrefs.GetInt("SKILL_LEVEL_Skill_Speed"));
        Run("press SkillUI IncreseSkill Skill_ActiveProtection");

        Run("load Level2", "frames 3");
        // The perk system outlives the scene load: the same perk object is returned and only one
        // SkillSystem exists.
        Assert.Same(perk, SkillSystem.Instance.GetSkill("Skill_Speed"));
        Assert.Single(Object.FindObjectsOfType<SkillSystem>());
        TankController tank = Find<TankController>();
        // 5 levels at 2% each give 10%, so the new tank moves at 1.1 times the baseline, compared
        // to two decimal places.
        Assert.Equal(speed * 1.1, tank.tankMoveSpeed, 2);
        // One level of ActiveProtection gives the new tank 2 charges.
        Assert.Equal(2, tank.GetComponent<ActivePRO>()._ammoCount);
        Assert.Equal(1, ObscuredPrefs.GetInt("SkillPoints"));
    }

    [Fact]
    public void RaisedPerksGoToTheNextMissionsTankAndCannon()
    {
        Run("load Level1", "frames 3");
        // Without the Critical damage perk the cannon rolls no criticals.
        Assert.Equal(0f, Find<TankController>().cannon.CriticalFactor);
        // Five points pay for one raise of each of the five perks below.
        EarnSkillPoints(5);
        foreach (string perk in new[] { "Firepower", "ReloadSpeed", "BlastFirepower", "Armor", "CriticalDamage" })
        {
            Run("press SkillUI IncreseSkill Skill_" + perk);
        }
        // Reloading the mission builds a new tank and cannon, and that is where the raised perks
        // take effect.
        Run("load Level1", "frames 3");
        TankController tank = Find<TankController>();
        Cannon cannon = tank.cannon;
        // Level 1 of each, 5% a level; the armour factor is Armor's alone.
        float[] factors = { cannon.FirepowerAddive, cannon.ReloadAddive, cannon.BlastRangeFactor, tank.damageOnArmorFactor, tank.criticalDamageFactor, cannon.CriticalFactor };
        // Values are rounded to 3 places for the float compare: firepower and blast range rise to
        // 1.05, reload and armour damage fall to 0.95, and both critical values become 0.3.
        Assert.Equal(new[] { 1.05, 0.95, 1.05, 0.95, 0.3, 0.3 }, factors.Select(f => System.Math.Round(f, 3)));
    }

    [Fact]
    public void BonusTabGivesAPointOrMoneyAfterAnAdAndNothingWithoutOne()
    {
        // With an ad ready, FreeSkills grants one point and reports it in a message box that must
        // be accepted before the next press.
        Run("load Level1", "frames 1", "press ShopInterface OnCallBonusShop", "press Bonus FreeSkills");
        Assert.Equal("Warning", TextOf("MessageTitle"));
        Assert.Equal("You got a skill point: <b><color=yellow>1</color></b>", TextOf("MessageText"));
        Run("press MessageBox OnAccept", "press Bonus FreeMoney");
        Assert.Equal("You got money: <b><color=green>100</color></b>", TextOf("MessageText"));
        Assert.Equal("100$", TextOf("MoneyLabel"));

        Run("press MessageBox OnAccept");
        // Marking the ad campaign not ready makes both bonuses refuse with a message.
        Find<AdsBehaviour>().CampaignReady = false;
        Run("press Bonus FreeSkills");
        Assert.Equal("No ad is ready yet, try again later", TextOf("MessageText"));
        Run("press MessageBox OnAccept", "press Bonus FreeMoney", "press ShopInterface OnCallSkillsTab", "frames 1");
        // Still 1 point and 100$: the refused FreeSkills and FreeMoney presses added nothing.
        Assert.Equal("1", TextOf("SkillPoints"));
        Assert.Equal("100$", TextOf("MoneyLabel"));
    }

    [Fact]
    public void PerksSaveUnderTheirOwnIdsAndReloadFromPrefs()
    {
        Run("load Level1", "frames 1");
        EarnSkillPoints(4);
        Run("press SkillUI IncreseSkill Skill_Speed", "press SkillUI IncreseSkill Skill_Speed", "press SkillUI IncreseSkill Skill_Armor");
        Assert.Equal(2, ObscuredPrefs.GetInt("SKILL_LEVEL_Skill_Speed"));
        Assert.Equal(1, ObscuredPrefs.GetInt("SKILL_LEVEL_Skill_Armor"));
        // Firepower was never raised, so nothing is saved for it under the "SKILL_" prefix.
        Assert.False(ObscuredPrefs.HasKey("SKILL_Skill_Firepower"));

        // A new run: the engine starts empty and the perks load again from the saved prefs.
        EngineHost.Reset();
        Run("load Level1", "frames 1", "press ShopInterface OnCallSkillsTab", "frames 1");
        Assert.Equal(2, (int)SkillSystem.Instance.GetSkill("Skill_Speed").Level);
        Assert.True(SkillSystem.Instance.GetSkill("Skill_Armor").Unlocked);
        // The static lookup gives null for the never-raised Firepower, yet the perk screen still
        // lists it at 0/5.
        Assert.Null(SkillSystem.Skill("Skill_Firepower"));
        string text = TextOf("SkillUI");
        Assert.Contains("Speed 2/5", text);
        Assert.Contains("Armor 1/5", text);
        Assert.Contains("Firepower 0/5", text);
        Assert.Equal("1", TextOf("SkillPoints"));
    }
}
