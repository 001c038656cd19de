#pragma warning disable SYSLIB0011
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Grow a plant: growth by light, watering, prizes, warnings, growth while the game was closed.
public class GrowthTests : GameTest
{
	/// <summary>
	/// Inside this class the name Plant means this method, which is why the type is written
	/// global::Plant further down; #5 is the Garden Plant that PlantInLight sets down.
	/// </summary>
	static PlantAndPot Plant(int id) => PlantAndPot.Find(id);

	[Fact]
	public void PlantGrowsByLightPaysLeavesThenBlossomsAndGrowsWhileClosed()
	{
		PlantInLight();
		Assert.Contains("\"Garden Plant\" #5 at 611 162 stage 0", screen);
		Assert.Contains("light high growing Happy & growing.", screen);
		// devMode is cleared before the developer cheat is typed, so the cheat keys that follow
		// start from a known mode; key Alpha3 picks a faster speed than the Alpha1 used below, and
		// three seconds of it fill stage 0.
		CheatManager.devMode = false;
		Run("type developer", "key Alpha3", "wait 3");
		Assert.Contains("stage 0 100 % light high leafPrize x4", screen);

		Run("click 611 162");
		Assert.Contains("[PlaceableView.CollectPrizes \"x4\"]", screen);
		Run("press PlaceableView.CollectPrizes");
		// PlantInLight spends 2 leaves on the box and 4 on the plant out of needcash's 504,
		// leaving 498, so the x4 prize brings the count to 502.
		Assert.Equal(502, General.leaves);
		Assert.Contains("water Water it to grow!", screen);
		// A larger pot is set before growing on, because the warnings test shows that a small pot
		// stops a plant at later stages.
		Run("press PlaceableView.WaterPlant", "press PlaceableView.SetPlantPotScale 2", "wait 3");
		Assert.Equal(1, Plant(5).plantAndPotData.growthStage);
		Assert.True(Plant(5).prizeAvailable);
		Run("press PlaceableView.CollectPrizes", "press PlaceableView.WaterPlant", "wait 3", "press PlaceableView.CollectPrizes");
		// The two later collections add one leaf and one blossom to the 502 leaves and 1000
		// blossoms.
		Assert.Equal((503, 1001), (General.leaves, General.blossoms));

		// Ten minutes closed at normal speed fill the next stage.
		Run("key Alpha1", "type developer", "press PlaceableView.WaterPlant");
		// Quits without Restart, so the SaveLoad.gameState still in memory can be edited and
		// written back before Start reloads it.
		Player.Run("quit");
		EngineLoop.ResetAll();
		PlantAndPotData data = SaveLoad.gameState.plantData.Single(p => p.id == 5);
		Assert.Equal(3, data.growthStage);
		Assert.True(data.growthStageProgress < 0.2);
		// Backdating the last growth check by ten minutes makes the load apply ten minutes of
		// growth, which takes stage 3 from under 0.2 to 100 %.
		data.growthStageLastCheckTime = DateTime.Now.AddMinutes(-10);
		// The path is the data folder that GameTest sets as PERSISTENT_DATA_PATH, so Start reads
		// this file.
		using (FileStream s = File.Create(Path.Combine(dir, "data", "gameState.gd"))) new BinaryFormatter().Serialize(s, SaveLoad.gameState);
		Start();
		Assert.Contains("stage 3 100 % light high blossomPrize", screen);
	}

	[Fact]
	public void WarningsForColdDryAirLightAndPotStopGrowth()
	{
		PlantInLight();
		// The four plants set down here become #7 to #10; each click puts one in a spot that
		// triggers one of the warnings asserted below.
		Buy(1, 7);
		Run("click 153 81");
		Buy(0, 0);
		Run("click 125 162");
		Buy(0, 0);
		Run("click 181 162");
		Buy(0, 8);
		Run("click 667 162");
		Buy(0, 5);
		Run("click 720 429");
		// A new plant's growth starts at its purchase.
		Buy(0, 2);
		// Before the Forest Sprig is even set down it shows stage 0 with 0 to 5 %, because its
		// growth is counted from the purchase.
		Assert.Matches("\"Forest Sprig\" #11 at \\d+ \\d+ stage 0 [0-5] %", screen);
		Run("click 777 429", "wait 2");
		Assert.True(Plant(11).plantAndPotData.growthStageProgress < 0.1 && !Plant(11).prizeAvailable);
		Assert.Contains("\"Garden Plant\" #7 at 125 162 stage 0 0 % light none warning Too cold!", screen);
		Assert.Contains("\"Garden Plant\" #8 at 181 162 stage 0 0 % light none warning Not enough light.", screen);
		Assert.Matches("\"Lil' Mushroom\" #9 at 667 162 stage 0 .* light high warning Air is too dry!", screen);
		Assert.Matches("\"Cave Blossom\" #10 at 720 429 stage 0 .* light high warning Too much light.", screen);
		// A plant that shows a warning can't grow, whatever its light.
		Assert.All(new[] { 7, 8, 9, 10 }, id => Assert.False(Plant(id).CanGrow()));

		PlantAndPot p = Plant(8);
		// At stage 2, a long stem with a narrow spread of secondary stems outgrows the default
		// pot, and that blocks growth.
		p.plantAndPotData.growthStage = 2;
		p.plant.primaryTraits["stemLength"] = 0.9f;
		p.plant.primaryTraits["secondaryStemsPlacementRadiusMax"] = 0.1f;
		p.GetStatus(out string text, out _);
		Assert.Equal("Needs a bigger pot.", text);
		Assert.False(p.CanGrow());
		// With stemLength 0.9 at stage 2, only potScaleMod 2 is big enough; with 0.5, mod 1 is
		// enough (next check); at stage 1, mod 0 is enough.
		Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 2 }.Select(s => { p.plantAndPotData.potScaleMod = s; return p.PotSizeGood(); }));
		p.plant.primaryTraits["stemLength"] = 0.5f;
		Assert.Equal(new[] { false, true }, new[] { 0, 1 }.Select(s => { p.plantAndPotData.potScaleMod = s; return p.PotSizeGood(); }));
		p.plantAndPotData.growthStage = 1;
		p.plantAndPotData.potScaleMod = 0;
		Assert.True(p.PotSizeGood());
	}

	[Fact]
	public void LightSetsGrowthRate()
	{
		PlantInLight();
		PlantAndPot p = Plant(5);
		double Grown(LightSource.LightAmount light)
		{
			p.plantAndPotData.lightAmount = light;
			p.plantAndPotData.growthStageProgress = 0;
			// Each call starts from zero progress and grows for a quarter of a stage's duration,
			// so the three light levels can be compared.
			p.UpdateGrowth(p.plant.GrowthStageDurationMinutes() / 4);
			return p.plantAndPotData.growthStageProgress;
		}
		double full = Grown(LightSource.LightAmount.high);
		Assert.True(full > 0.2);
		// Dim light gives half the growth of high light, and at the minutes level 10 minutes in
		// dim light count as 5.
		Assert.Equal(full / 2, Grown(LightSource.LightAmount.dim), 6);
		Assert.Equal(0, Grown(LightSource.LightAmount.none));
		p.plantAndPotData.lightAmount = LightSource.LightAmount.dim;
		Assert.Equal(5, p.GetMinutesPastForLightAmount(10));

		var none = LightSource.LightAmount.none; var dim = LightSource.LightAmount.dim; var high = LightSource.LightAmount.high;
		// LightSatisfaction rates none, dim and high for each plant type as -1, 0 or 1; for
		// example, a Night plant likes no light and dislikes both dim and high.
		foreach (var (type, expected) in new (global::Plant.PlantType, int[])[]
		{
			(global::Plant.PlantType.Cactus, new[] { -1, 0, 1 }), (global::Plant.PlantType.Prairie, new[] { -1, -1, 1 }),
			(global::Plant.PlantType.Night, new[] { 1, -1, -1 }), (global::Plant.PlantType.Vine, new[] { 1, 1, 1 }),
			(global::Plant.PlantType.Arctic, new[] { 0, 0, 0 }),
		})
		{
			p.plantAndPotData.plantType = type;
			Assert.Equal(expected, new[] { none, dim, high }.Select(p.LightSatisfaction));
		}
	}
}
