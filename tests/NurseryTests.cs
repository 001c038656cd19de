using System.Linq;
using UnityEngine;
using Xunit;

// The nursery studies a plant, or grows one from a seed code.
public class NurseryTests : GameTest
{
	static Nursery Nursery => (Nursery)Furniture.AllFurniture().Single(f => f is Nursery);

	// needcash, then the nursery bought and set down: 504 leaves, 980 blossoms.
	void BuyNursery()
	{
		Run("click 400 300", "type needcash");
		Buy(1, 11);
		Run("click " + At("furnitureHorizontal anchor"));
	}

	// A Garden Plant bought and set on the nursery's plant anchor: 500 leaves.
	void PlantOnNursery()
	{
		Buy(0, 0);
		Run("click " + AnchorOn("Plant Nursery"));
	}

	string Seed(string code)
	{
		Run("set InputView.inputField " + code);
		return InputView.inputView.submitButton.disabled + " " + InputView.inputView.validationText.text;
	}

	// 10 blossoms paid; a game minute later the plant is scanned, PlantInfoView shows its seed code
	// and rare traits, CopySeed copies the code, and the plant can't be studied again.
	[Fact]
	public void StudyAPlant()
	{
		BuyNursery();
		PlantOnNursery();
		Run("click " + At("Plant Nursery"), "press FurnitureView.TryRunTask 0");
		Assert.Equal(970, General.blossoms);
		Assert.Contains("\"Studying...\"", screen);
		Run("wait 59");
		PlantAndPot plant = PlantAndPot.AllPlantAndPots().Single();
		Assert.True(plant.scanned);
		Run("wait 1");
		Assert.Contains(plant.plantAndPotData.plantSeed, General.plantSeedsScanned);
		Assert.True(PlantInfoView.plantInfoView.IsOpen());
		Assert.Contains("\"" + plant.scanSeedString + "\"", screen);
		Assert.Contains("This plant has " + plant.rareTraitCount + " rare trait", screen);
		Assert.Contains("\nclipboard " + plant.scanSeedString + "\n", Run("press PlantInfoView.CopySeed"));
		Run("press PlantInfoView.Hide", "press FurnitureView.TryRunTask 0");
		Assert.Contains("You already know about this plant. Click it to see what you learned!", screen);
		Assert.Equal(970, General.blossoms);
	}

	// A bad code is refused, a good one names the plant and its price; once paid, after 1.5 game
	// minutes the plant of that type and seed stands on the nursery.
	[Fact]
	public void GrowFromASeed()
	{
		BuyNursery();
		Run("click " + At("Plant Nursery"), "press FurnitureView.TryRunTask 1");
		Assert.Equal("True Enter numbers & spaces only.", Seed("12a"));
		Assert.Equal("False ", Seed("020 1234"));
		Run("press InputView.Submit");
		Assert.Contains("\"That's the seed for a Forest Sprig!\\nIt costs <sprite=0> 6. Buy it?\"", screen);
		Run("press ConfirmationView.Confirm");
		Assert.Equal((498, 980), (General.leaves, General.blossoms));
		Assert.Contains("\"Growing...\"", screen);
		Run("wait 86");
		Assert.Empty(PlantAndPot.AllPlantAndPots());
		Run("wait 3");
		PlantAndPot plant = PlantAndPot.AllPlantAndPots().Single();
		Assert.Equal((Plant.PlantType.Forest, 89012), (plant.plantAndPotData.plantType, plant.plantAndPotData.plantSeed));
		Assert.Same(plant, Nursery.plantAnchors[0].occupiedBy);
		Assert.True(plant.plantAndPotData.data.ContainsKey("fromSeed") && plant.plantAndPotData.data.ContainsKey("fromAFriend"));
		Assert.Equal(-1, Nursery.CurrentTaskIndex());
	}

	// Every bad code has its message and keeps Submit disabled; spaces anywhere are fine.
	[Fact]
	public void SeedCodeMessages()
	{
		BuyNursery();
		Run("click " + At("Plant Nursery"), "press FurnitureView.TryRunTask 1");
		Assert.Equal("True Enter 7 numbers.", Seed(""));
		Assert.Equal("True Enter 7 numbers.", Seed("123 4"));
		Assert.Equal("True Seed is too long", Seed("12345678901"));
		Assert.Equal("True Enter numbers & spaces only.", Seed("1.23456"));
		Assert.Equal("True Can't read plant seed.", Seed("071 2345"));
		Assert.Equal("False ", Seed(" 10 12 345 "));
	}

	// A task is paid when it starts and refunded when cancelled, by the button or by taking the plant
	// away; a task that can't start says why and takes nothing.
	[Fact]
	public void TaskPayAndRefund()
	{
		BuyNursery();
		Run("click " + At("Plant Nursery"), "press FurnitureView.TryRunTask 0");
		Assert.Contains("\"Put a plant on the nursery to study it.\"", screen);
		Run("press ConfirmationView.Deny", "press FurnitureView.TryRunTask 1", "set InputView.inputField 090 1234", "press InputView.Submit", "press ConfirmationView.Confirm");
		Assert.Equal((489, 980), (General.leaves, General.blossoms));
		Run("press FurnitureView.TryRunTask 0");
		Assert.Contains("\"You can't Study while you're doing something else.\"", screen);
		Run("press ConfirmationView.Deny", "press FurnitureView.CancelTask 1");
		Assert.Equal((504, 980), (General.leaves, General.blossoms));
		Assert.Equal(-1, Nursery.CurrentTaskIndex());

		Run("press FocusController._ChangeViewToTopLevel");
		PlantOnNursery();
		Run("click " + At("Plant Nursery"), "press FurnitureView.TryRunTask 1");
		Assert.Contains("\"Move everything off the nursery so your new plant has somewhere to grow!\"", screen);
		Run("press ConfirmationView.Deny", "press FurnitureView.TryRunTask 0", "press FocusController._ChangeViewToTopLevel");
		Assert.Equal(970, General.blossoms);
		Run("click " + At("Garden Plant"), "press PlaceableView.StashPlaceable");
		Assert.Equal((980, -1), (General.blossoms, Nursery.CurrentTaskIndex()));

		Run("type developer", "key P", "click " + At("Plant Nursery"), "press FurnitureView.TryRunTask 1", "set InputView.inputField 020 1234", "press InputView.Submit");
		Assert.Contains("It costs <sprite=0> 6. You can't afford that. :(", screen);
		Run("press ConfirmationView.Deny", "press FurnitureView.TryRunTask 0");
		Assert.Contains("\"You can't afford to Study :(\"", screen);
		Assert.Equal((0, 0, -1), (General.leaves, General.blossoms, Nursery.CurrentTaskIndex()));
	}
}
