/*
 * Holds the shop's tank and upgrade lists as set in the Inspector, plus ids that count as owned
 * without buying. Items are looked up by Id.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

public class Shop : MonoBehaviour
{
    public List<string> AlwaysHaveItem;
    public List<ShopItemUpgrade> UpgradesList;
    public List<ShopItemTank> Tanks;

    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Linear search that returns the first upgrade with a matching Id, or null when none matches.
    /// </summary>
    public ShopItemUpgrade GetUpgradeItem(string itemId)
    {
        foreach (ShopItemUpgrade item in UpgradesList)
        {
            if (item.Id != itemId)
            {
                continue;
            }

            return item;
        }
        return null;
    }

    /// <summary>
    /// Same search over Tanks; ShopInterface and PlayerEquipment rely on the null it returns for an
    /// unknown id.
    /// </summary>
    public ShopItemTank GetItemTank(string itemId)
    {
        foreach (ShopItemTank item in Tanks)
        {
            if (item.Id != itemId)
            {
                continue;
            }

            return item;
        }
        return null;
    }

    /// <summary>
    /// True when the id is in AlwaysHaveItem; ShopItem then shows the tank as bought.
    /// </summary>
    public bool itemIsDefault(string itemId)
    {
        foreach (string item in AlwaysHaveItem)
        {
            if (item==itemId)
            {
                return true;
            }
        }

        return false;
    }
}
