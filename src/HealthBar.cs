using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The name and health shown over another player's tank; the tank is found among its parents.
/// </summary>
public class HealthBar : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Text playerName;
    public Text healthText;

    private TankController tank;

    public void SetPlayerName(string name)
    {
        if (playerName != null)
        {
            playerName.text = name;
        }
    }

    void Update()
    {
        for (Transform t = transform; t != null && tank == null; t = t.parent)
        {
            tank = t.GetComponent<TankController>();
        }
        if (tank != null && healthText != null)
        {
            healthText.text = tank.multiplayerDisplayHealth.ToString();
        }
    }
}
