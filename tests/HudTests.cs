/*
 * Checks the HUD against the save while the game runs: the leaf and blossom counts, the
 * collect-all and water-all buttons, and the screenshot button that writes PNGs to the Desktop and
 * completes photo quests. The photo flags are statics that GameTest.Clear doesn't reset, so this
 * class clears them when each test starts and again at the end of the tests that set them.
 */
using System.IO;
using System.Linq;
using Xunit;

// The HUD.
public class HudTests : GameTest
{
	public HudTests() { ClearPhotoFlags(); }

	static void ClearPhotoFlags() => HUD.pictureOfPlantTook = HUD.miscPictureTaken = HUD.fancyPotPictureTaken = HUD.sameSeedPictureTaken = HUD.threeRarePlantsPictureTaken = false;

	// The counts follow the save; collect-all and water-all act on every plant; a picture of a plant in
	// focus lands as a PNG on the Desktop that the player makes, and the photo quest is done.
	[Fact]
	public void CountsCollectWaterAndScreenshot()
	{
		Run("click 400 300", "type needcash");
		// The HUD lists leaves then blossoms; needcash gives 504 and 1000.
		Assert.Contains("HUD: \"504\" \"1000\"", screen);
		Buy(1, 0);
		Run("click " + At("furnitureHorizontal anchor", "3"));
		for (int i = 0; i < 2; i++)
		{
			Buy(0, 0);
			Run("click " + AnchorOn("Cardboard Box"));
		}
		// The 2-leaf box and two 4-leaf plants bring 504 down to 494.
		Assert.Contains("HUD: \"494\" \"1000\"", screen);
		Run("type developer", "key Alpha3", "wait 2");
		Assert.Contains("[HUD.CollectAllPrizes]", screen);
		Run("press HUD.CollectAllPrizes");
		// Collect-all gives each plant's 4-leaf prize: 494 + 2 × 4 = 502.
		Assert.Equal(502, General.leaves);
		Assert.Contains("HUD: \"502\" \"1000\"", screen);
		Assert.All(PlantAndPot.AllPlantAndPots(), p => Assert.True(p.NeedsWatering()));
		Assert.DoesNotContain("[HUD.WaterAllPlants]", screen);
		Buy(2, 3);
		Run("click " + AnchorOn("Window"));
		// Once the decoration from Buy(2, 3) stands on the window, water-all shows; collect-all is
		// gone because no prizes are left.
		Assert.Contains("[HUD.WaterAllPlants]", screen);
		Assert.DoesNotContain("[HUD.CollectAllPrizes]", screen);
		Run("press HUD.WaterAllPlants");
		Assert.Equal(new[] { 1, 1 }, PlantAndPot.AllPlantAndPots().Select(p => p.plantAndPotData.growthStage));

		Run("click " + At("Garden Plant"), "press HUD.TogglePortraitMode");
		Assert.Contains("[HUD.DownloadScreenshot]", screen);
		// Two presses make two files, so every screenshot gets a name of its own.
		Run("press HUD.DownloadScreenshot", "press HUD.DownloadScreenshot");
		string[] pictures = Directory.GetFiles(Path.Combine(dir, "home", "Desktop"), "*-screenshot*");
		Assert.Equal(2, pictures.Length);
		// Each file starts with the PNG signature bytes.
		Assert.All(pictures, p => Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(p).Take(4)));
		Assert.True(HUD.pictureOfPlantTook);
		Assert.Contains(0, General.questsComplete);
		ClearPhotoFlags();
	}

	// Quest 104's picture needs a plant, some art and a lamp in the room at once.
	[Fact]
	public void PictureOfPlantArtAndLamp()
	{
		Run("click 400 300", "type needcash");
		Buy(1, 0);
		Run("click " + At("furnitureHorizontal anchor"));
		Run("click " + At("To-do List"), "type developer", "type comp", "wait 3", "type comp", "wait 3", "press FocusController._ChangeViewToTopLevel");
		Assert.Contains(104, General.questsActive);
		Buy(0, 0);
		Run("click " + AnchorOn("Cardboard Box"));
		Buy(2, 2);
		Run("click " + AnchorOn("Window"));
		// A plant and art without a lamp don't finish quest 104.
		Run("press HUD.TogglePortraitMode", "press HUD.DownloadScreenshot", "press HUD.TogglePortraitMode");
		Assert.False(HUD.miscPictureTaken);
		Buy(2, 4);
		// The pointer is moved onto the wall anchor before the click, so the carried lamp is over
		// it when it is placed.
		Run("move " + At("furnitureVertical anchor"), "click " + At("furnitureVertical anchor"));
		Run("press HUD.TogglePortraitMode", "press HUD.DownloadScreenshot");
		Assert.True(HUD.miscPictureTaken);
		Assert.Contains(104, General.questsComplete);
		ClearPhotoFlags();
	}
}
