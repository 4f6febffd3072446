using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player tank's lives as "lives/max".
/// </summary>
public class PlayerHealthbar : MonoBehaviour
{
    public Text lifesText;

    private TankController tank;

    public void SetMainTank(TankController tank)
    {
        this.tank = tank;
        Show();
    }

    void Update()
    {
        Show();
    }

    /// <summary>
    /// Lives are rounded up, so a tank with any life left shows at least 1.
    /// </summary>
    private void Show()
    {
        if (tank == null || lifesText == null)
        {
            return;
        }
        lifesText.text = Mathf.Max(0, Mathf.CeilToInt(tank.Lifes)) + "/" + tank.livesMax;
    }
}
