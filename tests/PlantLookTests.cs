/*
 * Tests how a plant's look follows from its seed and growth values: its traits, stems and flowers,
 * the reroll cheat, flower crowding, stem lean, rare traits, and the scan's seed code that the
 * Nursery parses back. Each test starts from the Garden Plant that PlantInLight places, then sets
 * the seed or traits directly and calls Generate, CreatePrimaryTraitDictionary or
 * RareTrait.CheckRareTrait to check one rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// A plant's look, its rare traits, the reroll cheat; and the seed code that a plant's scan shows.
public class PlantLookTests : GameTest
{
	PlantAndPot BuyPlant()
	{
		PlantInLight();
		return PlantAndPot.Find(5);
	}

	/// <summary>
	/// Totals the mesh vertices under all main stems, skipping filters with no mesh; it serves as a
	/// size measure for comparing builds.
	/// </summary>
	static int StemVertices(Plant plant) => plant.mainStems.Sum(s => s.GetComponentsInChildren<MeshFilter>().Sum(m => m.sharedMesh == null ? 0 : m.sharedMesh.vertices.Length));

	[Fact]
	public void PlantIsBuiltFromItsSeedForGrowthAndBloomAndRerollReseeds()
	{
		PlantAndPot p = BuyPlant();
		Plant plant = p.plant;
		Assert.Equal(p.plantAndPotData.plantSeed, plant.seed);
		Assert.Equal((int)plant.primaryTraits["mainStemCount"], plant.mainStems.Count);
		// A new plant is built at growth 0.3 with no bloom.
		Assert.Equal((0.3f, 0f), (plant.growthTime, plant.blossomTime));
		Assert.Single(plant.leafPrefab.GetComponent<Leaf>().meshes);
		Assert.True(StemVertices(plant) > 0);

		CheatManager.devMode = false;
		var seeds = new HashSet<int> { plant.seed };
		// Rerolling twice and keeping a set of the seeds lets the check pass even if one reroll
		// repeats a seed.
		Run("type developer", "click 611 162", "type roll");
		seeds.Add(plant.seed);
		Run("type roll", "type developer");
		seeds.Add(plant.seed);
		Assert.True(seeds.Count > 1);
		Assert.Equal(plant.seed, p.plantAndPotData.plantSeed);
		// Rerolling also grows the plant fully: stage 3 at full progress, built at growth and
		// bloom 1.
		Assert.Equal((3, 1.0), (p.plantAndPotData.growthStage, p.plantAndPotData.growthStageProgress));
		Assert.Equal((1f, 1f), (plant.growthTime, plant.blossomTime));
		Assert.Equal(1f, plant.flowerPetalMaterial.GetFloat("_bloom"));
		Assert.True(plant.GetComponentsInChildren<Flower>().Length >= plant.mainStems.Count);

		// The rerolled look is the new seed's: built again from it, it is the same, and less grown, smaller.
		int grown = StemVertices(plant);
		plant.Generate(1, 1, true);
		// Building again from the same seed at full growth gives the same vertex count, so the
		// look depends only on seed, growth and bloom.
		Assert.Equal(grown, StemVertices(plant));
		plant.Generate(0.3f, 0, true);
		Assert.True(StemVertices(plant) < grown);
	}

	// Flowers are sized by how crowded they stand on the grown plant: the mean distance from each
	// to its nearest neighbour. Stems lean out at the plant's spline angle.
	[Fact]
	public void CrowdingAndStemAngleComeFromTheTraits()
	{
		Plant plant = BuyPlant().plant;
		Vector3[] at;
		int seed = 0;
		// Tries seeds from 0 upward until a fully grown plant has at least three flowers, so
		// nearest-neighbour distances mean something.
		do
		{
			plant.seed = seed++;
			plant.Generate(1, 1, true);
			at = plant.GetComponentsInChildren<Flower>().Select(f => f.transform.position).ToArray();
		} while (at.Length < 3);
		plant.AssignCrampMeasurements();
		float nearest = Enumerable.Range(0, at.Length).Average(i => Enumerable.Range(0, at.Length).Where(j => j != i).Min(j => Vector3.Distance(at[i], at[j])));
		// The crowding value is a private field, so it is read by reflection.
		float crowding = (float)typeof(Plant).GetField("crampFactorAvgMin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plant);
		// Crowding is the mean nearest-flower distance divided by a quarter of flowerScaleModYZ,
		// checked to three decimals.
		Assert.Equal(nearest / ((float)plant.primaryTraits["flowerScaleModYZ"] * 0.25f), crowding, 3);

		float angle = (float)plant.primaryTraits["stemSplineAngle"] * Mathf.Deg2Rad;
		Vector2 lean = new BranchingPattern(plant, plant.primaryTraits).subStemSplineBaseVector;
		// The stem lean vector is the unit vector at stemSplineAngle, scaled by
		// subStemSplineExtensionDistance.
		Assert.Equal(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * (float)plant.primaryTraits["subStemSplineExtensionDistance"], lean);
	}

	[Fact]
	public void EveryRareTraitIsFoundOnSomeSeedAndNeedsItsRule()
	{
		Plant plant = BuyPlant().plant;
		var missing = new HashSet<RareTrait.traits>((RareTrait.traits[])Enum.GetValues(typeof(RareTrait.traits)));
		// Scans up to 1000 seeds and stops early once every rare trait has turned up.
		for (int seed = 0; seed < 1000 && missing.Count > 0; seed++)
		{
			plant.seed = seed;
			plant.CreatePrimaryTraitDictionary();
			missing.RemoveWhere(t => RareTrait.CheckRareTrait(t, plant));
		}
		Assert.Empty(missing);

		var traits = plant.primaryTraits;
		traits["flowerPetalHasTwoColors"] = true;
		traits["flowerPetalColorAlt"] = traits["flowerPetalColor"];
		// Two petal colors count as rare only when they differ, and only while the plant is
		// flowering.
		Assert.False(RareTrait.CheckRareTrait(RareTrait.traits.flowerPetalHasTwoColors, plant));
		traits["flowerPetalColorAlt"] = Color.white.DarkenOrLightenColor(0.5f);
		Assert.True(RareTrait.CheckRareTrait(RareTrait.traits.flowerPetalHasTwoColors, plant));
		plant.flowering = false;
		Assert.False(RareTrait.CheckRareTrait(RareTrait.traits.flowerPetalHasTwoColors, plant));
		// The .sizeValue extremes set the rare small and big traits; 0.5 sets neither.
		foreach (var (size, small, big) in new[] { (0.04f, true, false), (0.5f, false, false), (0.96f, false, true) })
		{
			traits[".sizeValue"] = size;
			Assert.Equal((small, big), (RareTrait.CheckRareTrait(RareTrait.traits.small, plant), RareTrait.CheckRareTrait(RareTrait.traits.big, plant)));
		}
	}

	[Fact]
	public void ScanShowsSeedCodeThatReadsBack()
	{
		PlantAndPot p = BuyPlant();
		CheatManager.devMode = false;
		Run("type developer", "click 611 162", "key Tab", "type developer");
		Assert.True(p.scanned);
		string code = p.scanSeedString;
		// A scan code is three digits, a space and four digits, and it parses back to the plant's
		// type and seed.
		Assert.Matches(@"^00\d \d{4}$", code);
		Assert.True(Nursery.ParsePlantString(code, out Plant.PlantType type, out int seed));
		Assert.Equal((Plant.PlantType.Starter, p.plantAndPotData.plantSeed), (type, seed));

		// EncodeSeed and DecodeSeed with the same first argument undo each other.
		Assert.Equal("44321", PlantAndPot.EncodeSeed(4, "00987"));
		Assert.Equal("00987", PlantAndPot.DecodeSeed(4, "44321"));
		Assert.True(Nursery.ParsePlantString("044 4321", out type, out seed));
		Assert.Equal((Plant.PlantType.Cactus, 987), (type, seed));
		// The code also parses with no spaces, or with spaces in other places.
		Assert.True(Nursery.ParsePlantString("1000999", out type, out seed));
		Assert.Equal((Plant.PlantType.Succulent, 999), (type, seed));
		Assert.True(Nursery.ParsePlantString("09 65432", out type, out seed));
		Assert.Equal((Plant.PlantType.Fern, 76543), (type, seed));
		Assert.False(Nursery.ParsePlantString("04 4321", out type, out seed));
		// A code that fails to parse leaves type Starter and seed -1.
		Assert.Equal((Plant.PlantType.Starter, -1), (type, seed));
	}
}
