using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button in one of the shop's books showing one catalogue item; a click selects it, a second
/// click offers the purchase.
/// </summary>
public class ShopItemButton : MonoBehaviour
{
    public ShopItem item;
    public Image image;
    public TextMeshProUGUI title;
    public TextMeshProUGUI price;

    public void AssignImage()
    {
        image.sprite = null;
        title.text = item.title;
    }

    void Update()
    {
        if (item.AlreadyBought())
        {
            price.text = "Bought";
        }
        else
        {
            // Each item costs either leaves or blossoms.
            price.text = item.leafCost > 0 ? "<sprite=0> " + item.leafCost : "<sprite=1> " + item.blossomCost;
        }
    }

    public void Select()
    {
        ShopView.shopView.SelectOrTryPurchaseItem(this);
    }
}
