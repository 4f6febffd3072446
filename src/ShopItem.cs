/*
 * One row in the tank list. Assigning Reference fills in the icon and price, colours the price by
 * affordability, and marks the row bought or not. It also highlights the row when it is the
 * equipped tank. Clicking a bought row equips it through ShopInterface. Clicking an unbought row
 * the player can afford opens a confirm box, and accepting it buys, unlocks and equips the tank.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ShopItem : MonoBehaviour
{
    private ShopItemReference referece;
    public Image Icon;
    public Text PriceText;
    public GameObject Price;
    public GameObject Bought;
    public GameObject Equiped;

    private ShopItem.ItemStatus status;

    public enum ItemStatus
    {
        NotBought, Bought
    }
	public ShopItemReference Reference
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
                PriceText.text = referece.Price.ToString();
                Icon.sprite = referece.Icon;
                PriceText.color = Money.CanBuyItem(Reference.Price) ? Color.white : Color.red;
                // Counts as bought when owned in ObscuredPrefs or listed in the Shop's
                // AlwaysHaveItem.
                Status = referece.HaveThisItem() || FindObjectOfType<Shop>().itemIsDefault(referece.Id) ? ShopItem.ItemStatus.Bought : ItemStatus.NotBought;

                var equipment = FindObjectOfType<PlayerEquipment>();
                if (equipment != null)
                {
                    var isEquipped = equipment.DefaultTank == referece.Id;
                    Equiped.gameObject.SetActive(isEquipped);
                    // Dividing a Color halves alpha as well: green becomes (0, 0.5, 0, 0.5) and
                    // white becomes (0.5, 0.5, 0.5, 0.5).
                    GetComponent<Image>().color = isEquipped ? Color.green / 2  : Color.white / 2;
                }
            }
        }
    }

    /// <summary>
    /// The setter keeps exactly one of the Price and Bought objects visible.
    /// </summary>
    private ShopItem.ItemStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
            Price.gameObject.SetActive(status == ItemStatus.NotBought);
            Bought.gameObject.SetActive(status == ItemStatus.Bought);
        }
    }

    public void OnClick()
    {
        if (Status == ItemStatus.Bought)
        {
            FindObjectOfType<ShopInterface>().EquipTankPlayer(Reference.Id);
            return;
        }
        if (Reference == null)
        {
            throw new System.NullReferenceException("Ref is null!");
        }
        // When the player can't afford the tank, the click does nothing.
        if (Money.CanBuyItem(Reference.Price))
        {
            FindObjectOfType<MainMenuUiMessageBox>().ShowMessageBox(ScriptLocalization.Get("Warning"),
                ScriptLocalization.Get("AcceptBuyThisTank"), MainMenuUiMessageBoxType.MessageChoose, OnAcceptBuyThisItem);
        }
    }

    /// <summary>
    /// Funds are checked again on accept, since the confirm box returns later and the balance may
    /// have changed by then.
    /// </summary>
    private void OnAcceptBuyThisItem()
    {
        if (Money.CanBuyItem(Reference.Price))
        {
            Money.SpendItem(Reference.Price);
            Reference.UlockItem();
            Debug.Log("Ok");
            FindObjectOfType<ShopInterface>().OnItemBoyed(Reference.Id);
        }
        else
        {
            FindObjectOfType<ShopInterface>().OnItemBoyedFailed();
        }
    }
} 
