// Jobs 12 (perks) and 13 (bonus tab), played on the mission scene's shop tabs.
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class PerkTests : SceneTest
{
    [Fact]
    public void PerksRiseToFiveAndPowerTheNextMissionsTank()
    {
        ObscuredPrefs.SetInt("SkillPoints", 3);
        Run("load Level1", "frames 3");
        float speed = Find<TankController>().tankMoveSpeed;
        SkillBase perk = SkillSystem.Instance.GetSkill("Skill_Speed");
        Run("press ShopInterface OnCallSkillsTab", "frames 1");
        Assert.Equal("3", TextOf("SkillPoints"));
        Assert.Contains("Speed 0/5\nTank speed <color=yellow>2</color>%", TextOf("SkillUI"));

        Run("press SkillUI IncreseSkill Skill_Speed");
        Assert.Contains("Speed 1/5\nTank speed <color=yellow>2</color>%\n\n<color=grey>Next level:</color>:\n\nTank speed <color=yellow>4</color>%", TextOf("SkillUI"));
        for (int i = 0; i < 4; i++)
        {
            Run("press SkillUI IncreseSkill Skill_Speed");
        }
        Run("press SkillUI IncreseSkill Skill_ActiveProtection");
        Assert.Contains("Speed 5/5", TextOf("SkillUI"));
        Assert.Equal(5, ObscuredPrefs.GetInt("SKILL_LEVEL_Skill_Speed"));

        Run("load Level2", "frames 3");
        Assert.Same(perk, SkillSystem.Instance.GetSkill("Skill_Speed"));
        Assert.Single(Object.FindObjectsOfType<SkillSystem>());
        TankController tank = Find<TankController>();
        Assert.Equal(speed * 1.1, tank.tankMoveSpeed, 2);
        Assert.Equal(2, tank.GetComponent<ActivePRO>()._ammoCount);
    }

    [Fact]
    public void BonusTabGivesAPointOrMoneyAfterAnAdAndNothingWithoutOne()
    {
        Run("load Level1", "frames 1", "press ShopInterface OnCallBonusShop", "press Bonus FreeSkills");
        Assert.Equal("Warning", TextOf("MessageTitle"));
        Assert.Equal("You got a skill point: <b><color=yellow>1</color></b>", TextOf("MessageText"));
        Run("press MessageBox OnAccept", "press Bonus FreeMoney");
        Assert.Equal("You got money: <b><color=green>100</color></b>", TextOf("MessageText"));
        Assert.Equal("100$", TextOf("MoneyLabel"));

        Run("press MessageBox OnAccept");
        Find<AdsBehaviour>().CampaignReady = false;
        Run("press Bonus FreeSkills");
        Assert.Equal("No ad is ready yet, try again later", TextOf("MessageText"));
        Run("press MessageBox OnAccept", "press Bonus FreeMoney", "press ShopInterface OnCallSkillsTab", "frames 1");
        Assert.Equal("1", TextOf("SkillPoints"));
        Assert.Equal("100$", TextOf("MoneyLabel"));
    }

    [Fact]
    public void PerkLevelsStayWithinOneToFive()
    {
        Run("load Level1", "frames 1", "press ShopInterface OnCallSkillsTab", "frames 1");
        SkillBase speed = SkillSystem.Instance.GetSkill("Skill_Speed");
        Assert.Equal(1, speed.GetNextLevel());
        Assert.Equal(1, speed.GetNextLevel(-3));
        // Locked at level 0, a perk describes what level 1 gives.
        Assert.Contains("Active repair 0/5\nRepair strength <color=yellow>10</color>%\n\n", TextOf("SkillUI") + "\n\n");

        for (int i = 0; i < 6; i++)
        {
            Run("press SkillUI IncreseSkill Skill_Speed");
        }
        Assert.Equal(5, (int)speed.Level);
        Assert.Equal(5, speed.GetNextLevel());
        Assert.Equal(5, speed.GetNextLevel(2));
        Assert.False(speed.CanIncreseNextLevel());
        Assert.Equal(5, ObscuredPrefs.GetInt("SKILL_LEVEL_Skill_Speed"));
        Assert.DoesNotContain("Next level", TextOf("SkillUI"));
    }

    [Fact]
    public void PerksSaveUnderTheirOwnIdsAndReloadFromPrefs()
    {
        Run("load Level1", "frames 1", "press ShopInterface OnCallSkillsTab", "frames 1");
        Run("press SkillUI IncreseSkill Skill_Speed", "press SkillUI IncreseSkill Skill_Speed", "press SkillUI IncreseSkill Skill_Armor");
        Assert.Equal(2, ObscuredPrefs.GetInt("SKILL_LEVEL_Skill_Speed"));
        Assert.Equal(1, ObscuredPrefs.GetInt("SKILL_LEVEL_Skill_Armor"));
        Assert.False(ObscuredPrefs.HasKey("SKILL_Skill_Firepower"));

        // A new run: the engine starts empty and the perks load again from the saved prefs.
        EngineHost.Reset();
        Run("load Level1", "frames 1", "press ShopInterface OnCallSkillsTab", "frames 1");
        Assert.Equal(2, (int)SkillSystem.Instance.GetSkill("Skill_Speed").Level);
        Assert.True(SkillSystem.Instance.GetSkill("Skill_Armor").Unlocked);
        Assert.Null(SkillSystem.Skill("Skill_Firepower"));
        string text = TextOf("SkillUI");
        Assert.Contains("Speed 2/5", text);
        Assert.Contains("Armor 1/5", text);
        Assert.Contains("Firepower 0/5", text);
    }
}
