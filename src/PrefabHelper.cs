/*
 * Maps saved item subtype strings and plant type values to prefab assets assigned on one scene
 * instance, which other code reaches through a lazily cached static accessor. Furniture, wall art
 * and the to-do list all resolve through one string switch, small decorative items through
 * another, and plants through their type enum. The caller picks which lookup to use by the kind of
 * record it holds. Every lookup returns null for a value it does not list, so callers must handle
 * null.
 */
using UnityEngine;

public class PrefabHelper : MonoBehaviour
{
		private static PrefabHelper _prefabHelper;
		/// <summary>
		/// Finds the instance with FindObjectOfType on first use and caches it. While no
		/// PrefabHelper exists in the scene, the search repeats on every read and the property
		/// returns null.
		/// </summary>
		public static PrefabHelper prefabHelper
		{
				get
				{
						if (_prefabHelper == null)
						{
								_prefabHelper = FindObjectOfType<PrefabHelper>();
						}
						return _prefabHelper;
				}
		}

		/// <summary>
		/// These fields are filled in the inspector. Any field left unassigned makes its lookup
		/// below return null, just as an unknown subtype does.
		/// </summary>
		public GameObject plantAndPotPrefab;
		public GameObject bookcasePrefab;
		public GameObject shelfPrefab;
		public GameObject bigTablePrefab;
		public GameObject cardboardBoxPrefab;

		public GameObject growingStationPrefab;

		public GameObject smallShelfPrefab;
		public GameObject fridgePrefab;
		public GameObject comfyChairPrefab;
		public GameObject cubbiesPrefab;
		public GameObject sofaPrefab;
		public GameObject todoListPrefab;
		public GameObject smallTablePrefab;
		public GameObject toiletPrefab;
		public GameObject nurseryPrefab;

		public GameObject StarterPlantPrefab;
		public GameObject PrairiePlantPrefab;
		public GameObject ForestPlantPrefab;
		public GameObject VinePlantPrefab;
		public GameObject CactusPlantPrefab;
		public GameObject GiantPlantPrefab;
		public GameObject NightPlantPrefab;
		public GameObject arcticPlantPrefab;
		public GameObject mushroomPlantPrefab;
		public GameObject fernPlantPrefab;
		public GameObject succulentPlantPrefab;

		public GameObject posterPrefab;
		public GameObject framedPicturePrefab;
		public GameObject liveLaughLovePrefab;
		public GameObject mirrorPrefab;

		public GameObject fishbowlPrefab;
		public GameObject lampPrefab;
		public GameObject candlePrefab;
		public GameObject wateringCanPrefab;

		public GameObject PrefabForFurniture(SaveData data)
		{
				switch (data.subType)
				{
						case "CardboardBox": return cardboardBoxPrefab;
						case "Bookcase": return bookcasePrefab;
						case "Fridge": return fridgePrefab;
						case "Shelf": return shelfPrefab;
						case "Todolist": return todoListPrefab;
						case "SmallShelf": return smallShelfPrefab;
						case "ComfyChair": return comfyChairPrefab;
						case "SmallTable": return smallTablePrefab;
						case "Cubbies": return cubbiesPrefab;
						case "BigTable": return bigTablePrefab;
						case "Sofa": return sofaPrefab;
						case "GrowingStation": return growingStationPrefab;
						case "Toilet": return toiletPrefab;
						case "Poster": return posterPrefab;
						case "FramedPicture": return framedPicturePrefab;
						case "LiveLaughLove": return liveLaughLovePrefab;
						case "Mirror": return mirrorPrefab;
						case "Nursery": return nurseryPrefab;
						default: return null;
				}
		}

		public GameObject PrefabForDoodad(SaveData data)
		{
				switch (data.subType)
				{
						case "Fishbowl": return fishbowlPrefab;
						case "Lamp": return lampPrefab;
						case "Candle": return candlePrefab;
						case "WateringCan": return wateringCanPrefab;
						default: return null;
				}
		}

		/// <summary>
		/// Only the plantType of the record is used; the rest of the record is ignored.
		/// </summary>
		public GameObject PrefabForPlant(PlantAndPotData data)
		{
			return PrefabForPlantType(data.plantType);
		}

		public GameObject PrefabForPlantType(Plant.PlantType plantType)
		{
			switch (plantType)
			{
					case Plant.PlantType.Starter:    return StarterPlantPrefab;
					case Plant.PlantType.Prairie:    return PrairiePlantPrefab;
					case Plant.PlantType.Forest:     return ForestPlantPrefab;
					case Plant.PlantType.Vine:       return VinePlantPrefab;
					case Plant.PlantType.Cactus:     return CactusPlantPrefab;
					case Plant.PlantType.Giant:      return GiantPlantPrefab;
					case Plant.PlantType.Night:      return NightPlantPrefab;
					case Plant.PlantType.Mushroom: return mushroomPlantPrefab;
					case Plant.PlantType.Fern: return fernPlantPrefab;
					case Plant.PlantType.Succulent: return succulentPlantPrefab;
					default: return null;
			}
		}
}
