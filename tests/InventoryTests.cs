/*
 * Runs the inventory through the shop menu: stashing furniture with everything on it, browsing the
 * paged book of stashed plants, recycling for half the price, and taking a plant back out so it is
 * carried. The checks compare the buttons on screen with the inFlag counts in the save.
 */
using System.Linq;
using Xunit;

// The inventory.
public class InventoryTests : GameTest
{
	/// <summary>
	/// Only the inventory buttons that are active now, i.e. those on the page being shown.
	/// </summary>
	static InventoryItemButton[] Buttons() => Player.Actives(typeof(InventoryItemButton)).Cast<InventoryItemButton>().ToArray();

	// A rack stashed with five plants and a candle on it: each book lists its kind, four to a page,
	// with snapshots; recycling the rack pays back half its price; a plant taken out is carried.
	[Fact]
	public void StoreListRecycleAndTakeOut()
	{
		Run("click 400 300", "type needcash");
		// Shop furniture item 10 is the Plant Rack, which takes five plants.
		Buy(1, 10);
		Run("click " + At("furnitureHorizontal anchor"));
		for (int i = 0; i < 5; i++)
		{
			Buy(0, 0);
			Run("click " + AnchorOn("Plant Rack"));
		}
		Buy(2, 0);
		Run("click " + AnchorOn("Plant Rack"));
		Run("click " + At("Plant Rack"), "press FurnitureView.TryStashFurniture");
		Assert.Contains("\"Put Plant Rack in inventory? This will also stash everything on it.\"", screen);
		Run("press ConfirmationView.Confirm");
		Assert.Empty(PlantAndPot.AllPlantAndPots());
		// The rack, its five plants and the candle make seven stashed items.
		Assert.Equal(7, SaveLoad.gameState.plantData.Count(p => p.inInventory) + SaveLoad.gameState.furnitureData.Count(f => f.inInventory) + SaveLoad.gameState.doodadData.Count(d => d.inInventory));

		Run("press HUD.OpenMenu", "press ShopView.SwitchToInventory");
		Assert.Equal(2, InventoryView.inventoryView.plantBook.pages.Count);
		// Five plants at four to a page give two pages: four buttons on the first page, and one on
		// the second after ChangePage.
		Assert.Equal(4, Buttons().Length);
		Assert.All(Buttons(), b => Assert.NotNull(b.rawImg.texture));
		Run("press UIBook.ChangePage True", "wait 1");
		Assert.Equal("Garden Plant", Buttons().Single().title.text);
		Run("press InventoryView.SetShowMode 2");
		Assert.Contains("[InventoryItemButton[0].Select \"Candle\"]", screen);
		Run("press InventoryView.SetShowMode 1", "press InventoryItemButton[0].Select", "press InventoryView.TryRecycleSelectedItem");
		Assert.Contains("\"Recycle Plant Rack for <sprite=1> 12?\"", screen);
		Run("press ConfirmationView.Confirm");
		// The rack cost 25 blossoms, so half rounded down refunds 12 (1000 − 25 + 12 = 987);
		// leaves are 504 − 5 × 4 for plants − 3 for the candle = 481.
		Assert.Equal((481, 987), (General.leaves, General.blossoms));
		Assert.DoesNotContain(SaveLoad.gameState.furnitureData, f => f.subType == "GrowingStation");
		Assert.Empty(Buttons());

		// Selecting a plant twice takes it out: the inventory closes, the plant is carried, and
		// four stay stashed.
		Run("press InventoryView.SetShowMode 0", "press InventoryItemButton[0].Select", "press InventoryItemButton[0].Select");
		Assert.False(InventoryView.inventoryView.IsOpen());
		Assert.Matches("carried \"Garden Plant\" #\\d+", screen);
		Assert.Equal(4, SaveLoad.gameState.plantData.Count(p => p.inInventory));
	}

	// Half the price, rounded down, in the currency it was bought with; the to-do list is never recycled.
	[Fact]
	public void RecycleRefundsHalfNeverTheTodoList()
	{
		Run("click 400 300", "type needcash");
		Buy(2, 0);
		Run("click " + AnchorOn("Window"));
		Run("click " + At("Candle"), "press PlaceableView.StashPlaceable");
		Buy(1, 0);
		Run("click " + At("furnitureHorizontal anchor"));
		// The to-do list can be stashed like other furniture; only recycling refuses it.
		Run("click " + At("To-do List"), "press FurnitureView.TryStashFurniture", "press ConfirmationView.Confirm");
		Run("press HUD.OpenMenu", "press ShopView.SwitchToInventory", "press InventoryView.SetShowMode 2");
		Assert.Contains("[InventoryItemButton[0].Select \"Candle\"] [InventoryItemButton[1].Select \"To-do List\"]", screen);
		Run("press InventoryItemButton[1].Select", "press InventoryView.TryRecycleSelectedItem");
		Assert.Contains("\"The To-do List can't be recycled.\"", screen);
		Run("press ConfirmationView.Deny", "press InventoryItemButton[0].Select", "press InventoryView.TryRecycleSelectedItem");
		Assert.Contains("\"Recycle Candle for <sprite=0> 1?\"", screen);
		Run("press ConfirmationView.Confirm");
		// The candle's 3 leaves refund 1, rounded down: 504 − 3 − 2 for the box + 1 = 500.
		Assert.Equal(500, General.leaves);
		Assert.Contains("[InventoryItemButton[0].Select \"To-do List\"]", screen);
		Assert.Single(SaveLoad.gameState.furnitureData, f => f.subType == "Todolist");
		Run("press InventoryView.Hide", "wait 2");
		// Hiding the inventory doesn't bring the to-do list back into the room.
		Assert.DoesNotContain("\"To-do List\" #", screen);
	}
}
