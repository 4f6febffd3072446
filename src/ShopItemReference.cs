/*
 * Shop entry data edited in the Inspector. Ownership is stored as an ObscuredPrefs int under
 * "item_" + Id + postfix. Tanks use an empty postfix, while upgrades use "_" plus the tank Id, so
 * the same upgrade is owned per tank.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

[System.Serializable]
public class ShopItemReference
{
    public string Id;
    public ObscuredInt Price;
    public Sprite Icon;
    public bool isEnabled = true;

    public void DestroySaveThisItem(string postfix = "")
    {
        if (ObscuredPrefs.HasKey("item_" + Id + postfix))
        {
            ObscuredPrefs.DeleteKey("item_" + Id + postfix);
        }
    }

    public bool HaveThisItem(string postfix = "")
    {
        // Also true for the Id "Tank1" and whenever GameSettings.AllTanksOpened is set, with or
        // without a saved key.
        if (ObscuredPrefs.HasKey("item_" + Id + postfix)||(Id=="Tank1") || GameSettings.AllTanksOpened)
        {
            return true;
        }

     

        return false;
    }

    /// <summary>
    /// Stores 1; only whether the key exists is ever read back.
    /// </summary>
    public void UlockItem(string postfix = "")
    {
        ObscuredPrefs.SetInt("item_" + Id + postfix, 1);
    }
}

/// <summary>
/// A tank in the shop: the prefab that replaces the player's tank, and the factor its upgrades'
/// prices are multiplied by.
/// </summary>
[System.Serializable]
public class ShopItemTank : ShopItemReference
{
    public GameObject Prefab;
    public float UpgradePriceModificator = 1;
}

[System.Serializable]
public class ShopItemUpgrade : ShopItemReference
{
    public enum UpgradeBehaviour
    {
        HEALTH,SPEED,CHANGEWEAPON,CHANGEAUTOWEAPON,REPLACEFIRECOUNT, CHANGEMINEWEAPONFIRECOUNT, UNHIDEOBJECTBYNAME
    }

    public enum UpgradeBehaviourTarget
    {
        ALL,BOUNCETURRETS,HOMINGMISSILE
    }

    public UpgradeBehaviour Behaviour;
    public UpgradeBehaviourTarget BehaviourTarget;
    public ObscuredInt IntToReplace;
    public ObscuredString StringToReplace;
    public GameObject RefabToReplace;
    /// <summary>
    /// Ids of the tanks this upgrade is listed for in the per-tank upgrade tab.
    /// </summary>
    public List<string> RequairedTankId;
    public string Description
    {
        get
        {
            // Looked up on each read, through ScriptLocalization, from DescriptionId.
            return ScriptLocalization.Get(DescriptionId);
        }
    }

    public string DescriptionId;
}
