/*
 * Row for one upgrade of the selected tank. Clicking asks ShopInterface to select it, which
 * deselects the other rows and shows its price. Both highlight colours default to white, so
 * selection shows only once they are set in the Inspector.
 */
using UnityEngine;

public class UpgradeTankItem : MonoBehaviour
{
    private bool isSelected;
    private ShopItemUpgrade referece;
    public UnityEngine.UI.Image Icon;
    public GameObject Equiped;

    public Color SelectedColor = new Color(1,1,1);
    public Color DeselectedColor = new Color(1, 1, 1);
    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;
            GetComponent<UnityEngine.UI.Image>().color = isSelected ? SelectedColor : DeselectedColor;
        }
    }

    public ShopItemUpgrade Reference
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
        FindObjectOfType<ShopInterface>().SelecItem(this);
    }
}
