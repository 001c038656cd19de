/*
 * Shop popup with three tabbed books chosen by showMode. Purchasing takes two clicks: the first
 * click on an item selects it and shows its description, and a second click on the same item
 * checks lock state, availability, cost and prior purchase before asking for confirmation. A
 * confirmed purchase deducts the costs and either places the returned object from the inventory or
 * reports the purchase. The selection is static and is cleared on hide and on tab change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ShopView : View
{
    private static ShopView _shopView;
    public static ShopView shopView
    {
        get
        {
            if (_shopView == null)
            {
                _shopView = FindObjectOfType<ShopView>();
            }
            return _shopView;
        }
    }

    public static ShopItemButton selectedItem = null;
    public TextMeshProUGUI descriptionText;
    public GameObject selectedObjectDetails;
    private SaveData purchasedObjectToPlace = null;
    public AudioSource purchaseAudio;

    public Color defaultButtonColor;
    private Color selectedButtonColor;
    private int showMode = 0;
    public UIBook furnitureBook;
    public UIBook plantBook;
    public UIBook doodadBook;

    public Image showFurnitureButton;
    public Image showPlantButton;
    public Image showDoodadButton;

    protected override void Awake()
    {
        _shopView = this;
        // The highlight color for the active tab is derived once from the default color with a
        // factor of 0.5.
        selectedButtonColor = H.DarkenOrLightenColor(defaultButtonColor, 0.5f);
        base.Awake();
    }

    public override void Reveal()
    {
        HUD.lastOpenedPopup = this;
        base.Reveal();
    }

    void Update()
    {
        // While closed, the per-frame tab and detail updates are skipped.
        if (!IsOpen())
        {
            return;
        }

        // Mode 0 shows plants, 1 furniture and 2 doodads. Any other value hides all three books
        // and highlights no tab.
        plantBook.gameObject.SetActive(showMode == 0);
        showPlantButton.color =  showMode == 0 ? selectedButtonColor : defaultButtonColor;

        furnitureBook.gameObject.SetActive(showMode == 1);
        showFurnitureButton.color = showMode == 1 ? selectedButtonColor : defaultButtonColor;

        doodadBook.gameObject.SetActive(showMode == 2);
        showDoodadButton.color = showMode == 2 ? selectedButtonColor : defaultButtonColor;

        selectedObjectDetails.SetActive(selectedItem != null);
        if (selectedItem != null)
        {
            descriptionText.text = "<b>" + selectedItem.item.title + "</b>" + "\n\n" + selectedItem.item.description;
        }
    }

    public override void Hide()
    {
        selectedItem = null;
        base.Hide();
    }

    public void SelectOrTryPurchaseItem(ShopItemButton shopItemButton)
    {
        // A click on a different item only selects it; clicking the selected item again starts the
        // purchase checks.
        if (selectedItem != shopItemButton)
        {
            selectedItem = shopItemButton;
        } else
        {
            if (!selectedItem.item.Unlocked())
            {
                ConfirmationView.confirmationView.Reveal(selectedItem.item.LockedString(), null, null);
                return;
            }
            if (selectedItem.item.Affordable() && !selectedItem.item.comingSoon)
            {
                // An item that is already bought gets no popup at all.
                if (!selectedItem.item.AlreadyBought())
                {
                    ConfirmationView.confirmationView.Reveal("Buy " + selectedItem.item.title + "?", PurchaseSelectedItem, null, true);
                }
            } else
            {
                if (selectedItem.item.comingSoon){
                    ConfirmationView.confirmationView.Reveal("This item isn't available yet!", null, null);
                } else{ 
                    ConfirmationView.confirmationView.Reveal("You can't afford " + selectedItem.item.title + " :(", null, null);
                }
            }
        }
    }

    public void PurchaseSelectedItem()
    {
        // Only positive costs are deducted, and this happens before DoPurchase is called.
        if (selectedItem.item.leafCost > 0){
            SaveLoad.gameState.AddLeaves(-selectedItem.item.leafCost);
        }
        if (selectedItem.item.blossomCost > 0){
            SaveLoad.gameState.AddBlossoms(-selectedItem.item.blossomCost);
        }
        purchaseAudio.Play();
        purchasedObjectToPlace = selectedItem.item.DoPurchase("");
        // A non-null result is an object to place; a null result only shows a message.
        if (purchasedObjectToPlace != null){
            PlaceNewItem();
        }
        else{
            ConfirmationView.confirmationView.Reveal("You bought " + selectedItem.item.title + "!", null, null);
        }
    }

    public void PlaceNewItem()
    {
        // For furniture, focus is cleared before the object leaves the inventory. The shop closes
        // in every case.
        if (purchasedObjectToPlace is FurnitureData){
            FocusController.ChangeViewToFocusOn(null);
        }
        Inventory.inventory.MoveFromInventory(purchasedObjectToPlace);
        Hide();
    }


    public void SwitchToInventory()
    {
        Hide();
        InventoryView.inventoryView.Reveal();
    }

    public void SwitchToSettings()
    {
        Hide();
        SettingsView.settingsView.Reveal();
    }

    public void SetShowMode(int val)
    {
        // Switching to another tab clears the selection, while choosing the same tab again keeps
        // it.
        if (showMode != val)
        {
            selectedItem = null;
        }
        showMode = val;
    }
}
