/*
 * Row in the upgrade tab for one owned tank. Clicking hands the row to ShopInterface, which stores
 * it and opens that tank's upgrades.
 */
using UnityEngine;

public class UpgradeItem : MonoBehaviour {

    private ShopItemTank referece;
    public UnityEngine.UI.Image Icon;
    public ShopItemTank Reference
    {
        get
        {
            return referece;
        }
        set
        {
            referece = value;
            if (referece != null)
            {
                Icon.sprite = referece.Icon;
            }
        }
    }

    public void OnClick()
    {
        if (Reference == null)
        {
            throw new System.NullReferenceException("Ref is null!");
        }
        FindObjectOfType<ShopInterface>().OnUpgradeTankSelected(this);
    }
}
