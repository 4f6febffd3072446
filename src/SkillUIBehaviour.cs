using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The perk screen: one text listing every perk's name, level and description, refreshed on
/// Start and after each raise. Buttons call IncreseSkill with a perk id; a raise is paid with the
/// perk's skill points.
/// </summary>
public class SkillUIBehaviour : MonoBehaviour
{
    public Text SkillsText;

    void Start()
    {
        Refresh();
    }

    public void IncreseSkill(string id)
    {
        SkillBase skill = SkillSystem.Instance.GetSkill(id);
        if (skill == null)
        {
            Debug.LogError("No skill: " + id);
            return;
        }
        // A raise costs the perk's points; without them nothing is raised or spent.
        SkillSystemPointsCollector points = FindObjectOfType<SkillSystemPointsCollector>();
        if (points.SkillPoints < skill._cost)
        {
            OnIncreseFailed();
            return;
        }
        int level = skill.Level;
        skill.IncreseSkill();
        if (skill.Level > level)
        {
            points.SkillPoints -= skill._cost;
        }
    }

    public void OnIncreseCompleted()
    {
        Refresh();
    }

    public void OnIncreseFailed()
    {
        Refresh();
    }

    /// <summary>
    /// Without a registry or perks the text is left empty.
    /// </summary>
    void Refresh()
    {
        string text = string.Empty;
        if (SkillSystem.Instance != null && SkillSystem.Instance.Skills != null)
        {
            foreach (SkillBase skill in SkillSystem.Instance.Skills.Values)
            {
                text += skill.GetLocalizedName() + " " + (int)skill.Level + "/5\n" + skill.GetLocalizedDescription() + "\n\n";
            }
        }
        SkillsText.text = text.TrimEnd('\n');
    }
}
