/*
 * Holds one plant's growth-stage reward and maps each plant type to its leaf reward per stage. The
 * length of each list also sets how many leaf stages that type has before blossoming.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrowthStagePrize
{
	public PlantAndPot plantAndPot;
	public int leaves;
	public int blossoms;
	public int prizeIndex;

	public GrowthStagePrize(int _leaves, int _blossoms, PlantAndPot _plantAndPot, int _prizeIndex)
	{
		leaves = _leaves;
		blossoms = _blossoms;
		plantAndPot = _plantAndPot;
		prizeIndex = _prizeIndex;
	}

	/// <summary>
	/// The index is the growth stage and the value is the leaves awarded when that stage completes;
	/// e.g. Prairie at stage 1 gives 2. Unlisted types log an error and get an empty list.
	/// </summary>
	public static List<int> LeafPrizesForPlantType(Plant.PlantType type)
	{
		switch (type)
		{
			case Plant.PlantType.Starter:
				return new List<int> { 4, 1 };
			case Plant.PlantType.Prairie:
			case Plant.PlantType.Forest:
				return new List<int> { 4, 2, 1 };
			case Plant.PlantType.Vine:
			case Plant.PlantType.Cactus:
				return new List<int> { 4, 3, 2 };
			case Plant.PlantType.Night:
				return new List<int> { 4, 4, 4, 4 };
			case Plant.PlantType.Giant:
				return new List<int> { 2, 2, 2, 2, 2, 2, 2, 2 };
			case Plant.PlantType.Fern:
			case Plant.PlantType.Succulent:
				return new List<int> { 5, 4, 3 };
			case Plant.PlantType.Mushroom:
				return new List<int> { 1, 2, 2, 3, 4 };
			default:
				Debug.LogError("couldnt find prizes for plant");
				return new List<int> {};
		}
	}
}
