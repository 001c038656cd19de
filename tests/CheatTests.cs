using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class CheatTests : GameTest
{
	(int, int) Money => (General.leaves, General.blossoms);

	// The needcash cheat pays once a save; developer mode turns the dev keys and words on and off.
	[Fact]
	public void CheatWordsAndDevKeys()
	{
		Run("click 500 500", "type needcash");
		Assert.Equal((504, 1000), Money);
		Run("type needcash", "key M", "type capture");
		Assert.Equal((504, 1000), Money);
		Assert.False(CheatManager.screenCaptureMode);
		Run("type developer", "key M");
		Assert.Equal((1504, 2000), Money);
		foreach ((string key, float scale) in new[] { ("2", 50f), ("3", 100f), ("1", 1f) })
		{
			Run("key Alpha" + key);
			Assert.Equal(scale, PDTime.timeScale);
		}
		Run("key P");
		Assert.Equal((0, 0), Money);
		Assert.Equal(0, Saved().generalData.leaves);
		Run("type capture");
		Assert.True(CheatManager.screenCaptureMode);
		Run("type developer", "key M");
		Assert.Equal((0, 0), Money);
	}

	// comp completes the active quests, quezt starts them over; save writes the game and load
	// reads it back, dropping what was not saved.
	[Fact]
	public void QuestAndSaveWords()
	{
		Run("click 500 500", "type developer", "type comp");
		Assert.Equal(new List<int> { 0, 1, 2 }, General.questsComplete.OrderBy(i => i).ToList());
		Run("type quezt");
		Assert.Equal(new List<int> { 0, 1, 2 }, General.questsActive);
		Assert.Empty(General.questsComplete.Concat(General.questsClaimed));
		Run("key M", "type save");
		Assert.Equal(1004, Saved().generalData.leaves);
		Run("key M", "type load");
		Assert.Equal(1004, General.leaves);
	}

	// fill sets a shelf with a grown plant on every free wall anchor. With a plant in focus, Tab
	// scans it, unscan forgets every scan, roll reseeds it fully grown, deztroy removes it and its
	// record; baddata drops a plant's seed, so the next load reports a loading problem.
	[Fact]
	public void FillAndFocusedPlantWords()
	{
		Anchor[] wall = Anchor.AllAnchors().Where(a => a.movementType == Anchor.movementTypes.furnitureVertical).ToArray();
		Run("click 500 500", "type developer", "type fill");
		Assert.All(wall, a => Assert.True(a.occupied));
		Assert.Equal(wall.Length, Furniture.AllFurniture().Count(f => f.title == "Shelf"));
		Assert.Equal(wall.Length, PlantAndPot.AllPlantAndPots().Count);
		Assert.All(PlantAndPot.AllPlantAndPots(), p => Assert.Equal((100, false), (p.plantAndPotData.growthStage, p.plantAndPotData.inInventory)));
		string Plant() => Regex.Match(screen, @"#\d+ at (\d+ \d+) stage").Groups[1].Value;
		Run("click " + Plant(), "key Tab");
		PlantAndPot plant = Assert.IsType<PlantAndPot>(FocusController.viewFocus);
		Assert.True(plant.scanned);
		Assert.Equal(new List<int> { plant.plantAndPotData.plantSeed }, General.plantSeedsScanned);
		Run("type unscan");
		Assert.False(plant.scanned);
		Assert.Empty(General.plantSeedsScanned);
		Run("type roll");
		Assert.Equal(plant.GrowthStageCount() + 1, plant.plantAndPotData.growthStage);
		int id = plant.saveData.id;
		Run("type deztroy");
		Assert.True(plant == null && FocusController.viewFocus == null);
		Assert.DoesNotContain(SaveLoad.gameState.plantData, p => p.id == id);
		Run("click " + Plant(), "type baddata");
		Assert.False(FocusController.viewFocus.saveData.data.ContainsKey("plantSeed"));
		Run("type save", "type load");
		Assert.Contains("There was a problem loading your game", screen);
	}
}
