/*
 * Drives the shop panel's three lists: all enabled tanks, owned tanks that can be upgraded, and
 * the upgrades for one chosen tank. Opening a tab runs OnTabOpened, which rebuilds the matching
 * list. Each rebuild destroys the old rows, sorts Shop data by price and clones a hidden template
 * row for each kept item. Choosing a tank in the upgrade tab stores it in CurrentUpgradeItem
 * before the UpgradeTank tab opens, because that tab's rebuild, pricing and buying all read it.
 * Tanks are saved as owned under their bare id, while upgrades are saved per tank with the postfix
 * "_" plus the tank id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using I2.Loc;
public class ShopInterface : PanelBase
{
    public GameObject ItemReference;
    public GameObject ScrollContentRect;
    public List<ShopItem> Items = new List<ShopItem>();
    public Scrollbar ScrollBar;
    public AudioClip BuyUpgradeSound;
    public AudioClip EquipSound;
    public AudioClip BuySound;
    public GameObject PremiumMenuButton;

    public GameObject UpgradeItemReference;
    public GameObject UpgradeScrollContentRect;
    public Scrollbar UpgradeScrollBarl;
    public List<UpgradeItem> UpgradeItems = new List<UpgradeItem>();
    public UpgradeItem CurrentUpgradeItem;
    public Image TankIco;
    public Text DescriptionText;
    public GameObject BoyRoor;
    public Text Price;

    public GameObject UpgradeTankItemReference;
    public GameObject UpgradeTankScrollContentRect;
    public List<UpgradeTankItem> UpgradeTankItems = new List<UpgradeTankItem>();
    private UpgradeTankItem selectedTankUpgradeItem;

    public void Awake()
    {
       
        // The premium menu button is shown only when GameSettings.PremiumVersion is false.
        PremiumMenuButton.gameObject.SetActive(!GameSettings.PremiumVersion);
    }

    // Use this for initialization
    public override void Start()
    {
    }

    /// <summary>
    /// Editor only: deletes the bare ownership key of every tank, so the per-tank upgrade keys with
    /// a postfix stay in place.
    /// </summary>
    static void DestroyAllItems()
    {
        if (!Application.isEditor)
        {
            return;
        }

        Shop shop = FindObjectOfType<Shop>();
        foreach (var item in shop.Tanks)
        {
            item.DestroySaveThisItem();
        }
    }

    /// <summary>
    /// Each time the panel is enabled it returns to the tank tab, which rebuilds the tank list.
    /// </summary>
    void OnEnable()
    {
        OpenTab("Shop");
        ScrollBar.value = 1;
    }

    /// <summary>
    /// Clearing Items after destroying the rows stops the next rebuild from keeping stale
    /// references.
    /// </summary>
    void TrashItems()
    {
        foreach (ShopItem item in Items)
        {
            Destroy(item.gameObject);
        }
        Items.Clear();
    }

    public void GenerateItems()
    {
        TrashItems();
        Debug.Log("Generate");
        Shop shop = FindObjectOfType<Shop>();
        List<ShopItemTank> items = shop.Tanks;
        // ToList sorts a copy, so Shop.Tanks keeps its order. For example, prices 500, 0 and 200
        // give rows 0, 200, 500, and equal prices keep their Shop order.
        items = items.OrderBy((ShopItemTank item) => (int)item.Price).ToList();
        foreach (ShopItemTank item in items)
        {
            if (!item.isEnabled)
            {
                continue;
            }
            GameObject obj = Instantiate(ItemReference.gameObject, ScrollContentRect.transform.position, ScrollContentRect.transform.rotation) as GameObject;
            // Passing false keeps the template's local layout under the content rect instead of
            // its world position.
            obj.transform.SetParent(ScrollContentRect.transform, false);
            obj.transform.localScale = Vector3.one;
            obj.gameObject.SetActive(true);
            ShopItem shopItem = obj.gameObject.GetComponent<ShopItem>();
            // Assigning Reference makes the row fill in its own icon, price, status and equipped
            // highlight.
            shopItem.Reference = item;
            Items.Add(shopItem);
        }
        ScrollBar.value = 1;
    }


    /// <summary>
    /// Bought tanks are equipped with sound off, so only the buy sound plays; upgrade purchases
    /// pass isTank false and are not equipped.
    /// </summary>
    public void OnItemBoyed(string itemId, bool isTank = true)
    {
        if (isTank)
        {
            EquipTankPlayer(itemId, false);
        }
        audio.Play();
        if (audio != null && BuySound != null)
        {
            audio.PlayOneShot(BuySound, 0.4f);
        }
    }

    public void OnItemBoyedFailed()
    {
        audio.Play();
    }

    /// <summary>
    /// Setting DefaultTank saves the id and replaces the player's tank; the list is then rebuilt so
    /// the equipped highlight moves to the new row.
    /// </summary>
    public void EquipTankPlayer(string id, bool sound = true)
    {
        PlayerEquipment plEquip = FindObjectOfType<PlayerEquipment>();
        plEquip.DefaultTank = id;
        GenerateItems();
        if (audio != null && EquipSound != null && sound)
        {
            audio.PlayOneShot(EquipSound, 0.4f);
        }
    }

    public void OnTryNextLevel()
    {
        GameButtonEvents buttonEvents = FindObjectOfType<GameButtonEvents>();
        if (buttonEvents != null)
        {
            buttonEvents.TryNext();
        }
    }

    public void OnCallTankTab()
    {
        OpenTab("Shop");
    }

    public void OnCallUpgradesTab()
    {
        OpenTab("Upgrade");
    }
    public void OnCallSkillsTab()
    {
        OpenTab("Skills");
    }

    public void OnCallBonusShop()
    {
        OpenTab("Bonus");
    }

    /// <summary>
    /// Only the Shop, Upgrade and UpgradeTank tabs rebuild content here; any other tab name gets
    /// only the base handling.
    /// </summary>
    public override void OnTabOpened(PanelTab newTab)
    {
        base.OnTabOpened(newTab);
        switch (newTab.Name)
        {
            case "Shop":
                GenerateItems();
                break;
            case "Upgrade":
                GenerateUpgradeItems();
                break;
            case "UpgradeTank":
                OnOpenedUpgradeTank();
                break;
            default: break;
        }
    }


    void TrashUpgradeItems()
    {
        foreach (UpgradeItem item in UpgradeItems)
        {
            Destroy(item.gameObject);
        }
        UpgradeItems.Clear();
    }

    public void GenerateUpgradeItems()
    {
        TrashUpgradeItems();
        Debug.Log("Generate Upgrade");
        Shop shop = FindObjectOfType<Shop>();
        List<ShopItemTank> items = shop.Tanks;
        items = items.OrderBy((ShopItemTank item) => (int)item.Price).ToList();
        foreach (ShopItemTank item in items)
        {
            // Only owned tanks are listed; HaveThisItem is also true for "Tank1" and when all
            // tanks are opened.
            if (!item.HaveThisItem())
            {
                continue;
            }
            if (!item.isEnabled)
            {
                continue;
            }
            GameObject obj = Instantiate(UpgradeItemReference.gameObject, UpgradeScrollContentRect.transform.position, UpgradeScrollContentRect.transform.rotation) as GameObject;
            obj.transform.SetParent(UpgradeScrollContentRect.transform, false);
            obj.transform.localScale = Vector3.one;
            obj.gameObject.SetActive(true);
            UpgradeItem upItem = obj.gameObject.GetComponent<UpgradeItem>();
            upItem.Reference = item;
            UpgradeItems.Add(upItem);
        }
        UpgradeScrollBarl.value = 1;
    }

    /// <summary>
    /// The selection must be stored before OpenTab, because opening the tab calls
    /// OnOpenedUpgradeTank, which reads it.
    /// </summary>
    public void OnUpgradeTankSelected(UpgradeItem item)
    {
        CurrentUpgradeItem = item;
        OpenTab("UpgradeTank");
    }


    /// <summary>
    /// Throws if the UpgradeTank tab opens without a selected tank; otherwise it rebuilds that
    /// tank's upgrades and shows its icon.
    /// </summary>
    public void OnOpenedUpgradeTank()
    {
        if (CurrentUpgradeItem == null)
        {
            throw new System.NullReferenceException("no selected");
        }
        GenerateUpgradeTankItems();
        TankIco.sprite = CurrentUpgradeItem.Icon.sprite;
    }

    void TrashUpgradeTankItems()
    {
        foreach (UpgradeTankItem item in UpgradeTankItems)
        {
            Destroy(item.gameObject);
        }
        UpgradeTankItems.Clear();
    }

    public void GenerateUpgradeTankItems()
    {
        if (CurrentUpgradeItem == null)
        {
            throw new System.NullReferenceException("No selected tank");
        }
        TrashUpgradeTankItems();
        Debug.Log("Generate Upgrade");
        Shop shop = FindObjectOfType<Shop>();
        List<ShopItemUpgrade> items = shop.UpgradesList;
        items = items.OrderBy((ShopItemUpgrade item) => (int)item.Price).ToList();
        foreach (ShopItemUpgrade item in items)
        {
            if (CurrentUpgradeItem == null)
            {
                break;
            }
            bool needAdd = false;
            // An upgrade is listed only when its RequairedTankId contains the selected tank's Id.
            foreach (string tankId in item.RequairedTankId)
            {
                if (tankId == CurrentUpgradeItem.Reference.Id)
                {
                    needAdd = true;
                    break;
                }
            }
            if (!needAdd)
            {
                continue;
            }
            GameObject obj = Instantiate(UpgradeTankItemReference.gameObject, UpgradeTankScrollContentRect.transform.position, UpgradeTankScrollContentRect.transform.rotation) as GameObject;
            obj.transform.SetParent(UpgradeTankScrollContentRect.transform);
            obj.transform.localScale = Vector3.one;
            obj.gameObject.SetActive(true);
            UpgradeTankItem upItem = obj.gameObject.GetComponent<UpgradeTankItem>();
            upItem.Reference = item;
            UpgradeTankItems.Add(upItem);

            // Ownership is checked under the key for this tank, "item_" + upgrade Id + "_" + tank
            // Id, so buying an upgrade for one tank does not mark it owned on another.
            if (item.HaveThisItem("_" + CurrentUpgradeItem.Reference.Id))
            {
                upItem.Equiped.gameObject.SetActive(true);
            }
        }
        // Selecting the first row fills in the description, price and buy button straight after a
        // rebuild.
        SelectFirsUpgradeItem();
    }

    /// <summary>
    /// Returns the tank's UpgradePriceModificator, or 1 when no Shop exists.
    /// </summary>
    public float GetPriceModificator(string itemId)
    {
        Shop shop = FindObjectOfType<Shop>();
        if (shop != null)
        {
            return shop.GetItemTank(itemId).UpgradePriceModificator;
        }
        return 1;
    }

    /// <summary>
    /// Assigning null only stores it and leaves the UI unchanged. Otherwise all rows are
    /// deselected, this one is highlighted, and its description is shown. The price is then set
    /// from the base price times the tank's factor, cut to an int: 300 × 1.5 gives 450, and 333 ×
    /// 1.5 = 499.5 gives 499. It turns red when Money says the player can't afford it, and the buy
    /// button is hidden for an upgrade already owned on this tank.
    /// </summary>
    public UpgradeTankItem SelectedTankUpgradeItem
    {
        get
        {
            return selectedTankUpgradeItem;
        }
        set
        {
            selectedTankUpgradeItem = value;
            if (selectedTankUpgradeItem != null)
            {
                DeselectAllOtherTankUpgradeItem();
                selectedTankUpgradeItem.IsSelected = true;
                DescriptionText.text = selectedTankUpgradeItem.Reference.Description;
                bool alreadyOwned = selectedTankUpgradeItem.Reference.HaveThisItem("_" + CurrentUpgradeItem.Reference.Id);
                if (!alreadyOwned)
                {
                    int tmpPrice = (int)(((int)SelectedTankUpgradeItem.Reference.Price) * GetPriceModificator(CurrentUpgradeItem.Reference.Id));
                    Price.text = tmpPrice.ToString();
                    Price.color = Money.CanBuyItem(tmpPrice) ? Color.white : Color.red;
                }
                BoyRoor.gameObject.SetActive(!alreadyOwned);
            }
        }
    }

    private void DeselectAllOtherTankUpgradeItem()
    {
        foreach (UpgradeTankItem item in UpgradeTankItems)
        {
            item.IsSelected = false;
        }
    }

    public void SelecItem(UpgradeTankItem item)
    {
        SelectedTankUpgradeItem = item;
      
    }

    void SelectFirsUpgradeItem()
    {
        if (UpgradeTankItems.Count>0)
        {
            SelectedTankUpgradeItem = UpgradeTankItems.First();
        }
    }



    /// <summary>
    /// Uses the same truncated price as the label, spends it, then unlocks the upgrade for this
    /// tank only. After the buy sound, the rebuild shows the Equiped marker and reselects the first
    /// row.
    /// </summary>
    public void TryBuySelectedUpgradeTank()
    {
        if (SelectedTankUpgradeItem == null)
        {
            return;
        }
        if (Money.CanBuyItem((int)(((int)SelectedTankUpgradeItem.Reference.Price) * GetPriceModificator(CurrentUpgradeItem.Reference.Id))))
        {
            Money.SpendItem((int)(((int)SelectedTankUpgradeItem.Reference.Price) * GetPriceModificator(CurrentUpgradeItem.Reference.Id)));
            SelectedTankUpgradeItem.Reference.UlockItem("_" + CurrentUpgradeItem.Reference.Id);
            Debug.Log("Ok");
            OnItemBoyed(SelectedTankUpgradeItem.Reference.Id, false);
            GenerateUpgradeTankItems();
        }
    }
}
