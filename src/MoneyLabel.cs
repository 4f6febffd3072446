/*
 * Shows Money.MoneyValue followed by "$", refreshed on Start, on each enable, and whenever the
 * Money setter runs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
public class MoneyLabel : MonoBehaviour
{

    public Text moneyLText;
    // Use this for initialization
    void Start()
    {
        UpdateMoneyLabel();
    }

    void OnEnable()
    {
        UpdateMoneyLabel();
    }

    public void UpdateMoneyLabel()
    {
        moneyLText.text = Money.MoneyValue + "$";
    }


    [ContextMenu("Clear Money")]
    public void CLearMoney()
    {
        // Zeroing through the setter also updates the saved prefs and every label.
        Money.MoneyValue = 0;
    }
}
