/*
 * Walks the shop's refusal messages for an unaffordable, a locked and an unavailable item, then
 * buys the bathroom and a box and checks the cost, the unlock and the new record.
 */
using System.Linq;
using Xunit;

// The shop.
public class ShopTests : GameTest
{
	/// <summary>
	/// Presses an item's Select twice, which the tests expect to open its dialog, and returns the
	/// screen text.
	/// </summary>
	string Buy(int i) => Run("press ShopItemButton[" + i + "].Select", "press ShopItemButton[" + i + "].Select");

	[Fact]
	public void BuyingTakesCostMakesRecordAndCarriesIt()
	{
		Run("click 400 300", "press HUD.OpenMenu", "press ShopView.SetShowMode 1");
		Assert.Contains("You can't afford Small Shelf :(", Buy(1));
		Run("press ConfirmationView.Deny");
		Assert.Contains("Unlock the bathroom to buy Toilet!", Buy(12));
		Run("press ConfirmationView.Deny", "press ShopView.SetShowMode 0");
		Assert.Contains("This item isn't available yet!", Buy(7));
		Run("press ConfirmationView.Deny", "type needcash", "press ShopView.SetShowMode 1");

		Assert.Contains("Buy Bathroom?", Buy(14));
		Run("press ConfirmationView.Confirm");
		Assert.Contains("You bought Bathroom!", screen);
		Assert.Contains("carried -", screen);
		Assert.Equal(950, General.blossoms);
		Assert.Contains(114, General.shopUnlocks);
		Run("press ConfirmationView.Deny", "press ShopItemButton[14].Select");
		Assert.False(ConfirmationView.confirmationView.IsOpen());
		Assert.Contains("\"Bathroom\" \"Bought\"", screen);

		Assert.Contains("Buy Cardboard Box?", Buy(0));
		Run("press ConfirmationView.Confirm");
		// The box costs 2 of the 504 leaves and takes id 3, after the three windows' 0 to 2.
		Assert.Equal(502, General.leaves);
		Assert.Contains("carried \"Cardboard Box\" #3", screen);
		Assert.False(ShopView.shopView.IsOpen());
		FurnitureData box = SaveLoad.gameState.furnitureData.Single(f => f.id == 3);
		Assert.Equal("CardboardBox", box.subType);
		Assert.True(box.pickedUp && !box.inInventory);
	}
}
