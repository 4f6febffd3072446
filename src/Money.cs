/*
 * Keeps the player's money in ObscuredPrefs under the "Money" key. The getter reads that key on
 * every access and returns 0 when it is absent. The setter saves the value and refreshes every
 * MoneyLabel in the scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class Money
{

    private static ObscuredInt moneyValue = 0;

    public static ObscuredInt MoneyValue
    {
        get
        {
            if (ObscuredPrefs.HasKey("Money"))
            {
                return ObscuredPrefs.GetInt("Money");
            }
            return 0;
        }
        set
        {
            moneyValue = value;
            ObscuredPrefs.SetInt("Money",moneyValue);
            var moneyLabels = Object.FindObjectsOfType<MoneyLabel>();
            foreach (var label in moneyLabels)
            {
                label.UpdateMoneyLabel();
            }
        }
    }

    public static bool CanBuyItem(int price)
    {
        if (MoneyValue >= price)
        {
            return true;
        }
        return false;
    }

    public static void SpendItem(int price)
    {
        ObscuredInt currentMoney = MoneyValue - price;
        MoneyValue = currentMoney;
        // Clamps the stored value at zero. With 30 money and a price of 50, the line above stores
        // -20 and this line stores 0.
        MoneyValue = Mathf.Clamp(currentMoney, 0, int.MaxValue);

    }

   
}
