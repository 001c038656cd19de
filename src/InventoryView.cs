/*
 * Acts as a singleton view: Awake registers the instance, and Reveal asks Inventory for three
 * lists, slices each into panel pages and then shows itself. Update shows one book by showMode
 * each frame, and the details panel while an item is selected. Selection lives in a static field
 * that buttons read to tint themselves; Hide and a tab change clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lists the stored plants, furniture and decorations in three books of panels; an item selected
/// twice is taken out and carried for placing, or the selected item can be recycled.
/// </summary>
public class InventoryView : View
{
    private static InventoryView _inventoryView;
    public static InventoryView inventoryView
    {
        get
        {
            if (_inventoryView == null)
            {
                _inventoryView = FindObjectOfType<InventoryView>();
            }
            return _inventoryView;
        }
    }

    public static InventoryItemButton selectedItem = null;
    public GameObject selectedObjectDetails;

    public UIBook plantBook;
    public UIBook furnitureBook;
    public UIBook doodadBook;
    public InventoryPanel panelPrefab;
    /// <summary>
    /// 0 shows the plant book, 1 furniture, 2 decorations; any other value hides all three.
    /// </summary>
    private int showMode = 0;

    protected override void Awake()
    {
        _inventoryView = this;
        base.Awake();
    }

    /// <summary>
    /// The books are rebuilt while the view is still hidden, so each button has its record before
    /// its OnEnable asks for a snapshot.
    /// </summary>
    public override void Reveal()
    {
        HUD.lastOpenedPopup = this;
        // Each lambda is typed for one list, so the matching AssignDatas overload is chosen here;
        // FillBook's generic T could not choose it.
        FillBook(plantBook, Inventory.inventory.PlantInventory(), (panel, datas) => panel.AssignDatas(datas));
        FillBook(furnitureBook, Inventory.inventory.FurnitureInventory(), (panel, datas) => panel.AssignDatas(datas));
        FillBook(doodadBook, Inventory.inventory.DoodadInventory(), (panel, datas) => panel.AssignDatas(datas));
        base.Reveal();
    }

    void FillBook<T>(UIBook book, List<T> datas, Action<InventoryPanel, List<T>> assignDatas)
    {
        book.ClearPages();
        // Both indices go back to 0 so a rebuilt book opens on its first page.
        book.currentPageIndex = book.nextPageIndex = 0;
        // With 10 records and 4 per panel, pages hold 4, 4 and 2 records; an empty list adds no
        // page.
        for (int i = 0; i < datas.Count; i += panelPrefab.perPanel)
        {
            List<T> pageDatas = datas.Skip(i).Take(panelPrefab.perPanel).ToList();
            InventoryPanel panel = Instantiate(panelPrefab, book.mask);
            assignDatas(panel, pageDatas);
            book.AddPage(panel.GetComponent<RectTransform>());
        }
    }

    void Update()
    {
        plantBook.gameObject.SetActive(showMode == 0);
        furnitureBook.gameObject.SetActive(showMode == 1);
        doodadBook.gameObject.SetActive(showMode == 2);
        selectedObjectDetails.SetActive(selectedItem != null);
    }

    public override void Hide()
    {
        selectedItem = null;
        base.Hide();
    }

    public void SelectItem(InventoryItemButton button)
    {
        if (selectedItem != button)
        {
            selectedItem = button;
        }
        else
        {
            // A second click on the already selected button takes the item out to be carried and
            // closes the view; the returned object is not used here.
            Inventory.inventory.MoveFromInventory(button.saveData);
            Hide();
        }
    }

    public void TryRecycleSelectedItem()
    {
        SaveData data = selectedItem.saveData;
        if (!data.IsRecyclable())
        {
            ConfirmationView.confirmationView.Reveal("The " + data.GetTitleFromType() + " can't be recycled.", null, null);
            return;
        }
        int leaves, blossoms;
        data.GetRecycleReward(out leaves, out blossoms);
        // Only one currency is named: leaves when positive, else blossoms, so 0 leaves and 3
        // blossoms show "<sprite=1> 3".
        string reward = leaves > 0 ? "<sprite=0> " + leaves : "<sprite=1> " + blossoms;
        ConfirmationView.confirmationView.Reveal("Recycle " + data.GetTitleFromType() + " for " + reward + "?", RecycleSelectedItem, null, true);
    }

    public void RecycleSelectedItem()
    {
        int leaves, blossoms;
        // The reward is computed again here and both amounts are added, even the one the prompt
        // did not name.
        selectedItem.saveData.GetRecycleReward(out leaves, out blossoms);
        SaveLoad.gameState.AddLeaves(leaves);
        SaveLoad.gameState.AddBlossoms(blossoms);
        Inventory.inventory.Delete(selectedItem.saveData);
        // Rebuilt from hidden, as Reveal expects.
        Hide();
        Reveal();
    }

    public void SwitchToShop()
    {
        Hide();
        ShopView.shopView.Reveal();
    }

    public void SwitchToSettings()
    {
        Hide();
        SettingsView.settingsView.Reveal();
    }

    public void SetShowMode(int val)
    {
        if (showMode != val)
        {
            selectedItem = null;
        }
        showMode = val;
    }
}
