using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the point count from the collector, refreshed every frame.
/// </summary>
public class SkillPointsUI : MonoBehaviour
{
    public Text SkillPointCountText;

    private SkillSystemPointsCollector _pointsCollector;

    void Start()
    {
        // Needs a collector in the scene at Start, because Update reads it without a null check.
        _pointsCollector = FindObjectOfType<SkillSystemPointsCollector>();
    }

    void Update()
    {
        SkillPointCountText.text = _pointsCollector.SkillPoints.ToString();
    }
}
