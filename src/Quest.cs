/*
 * Defines the fixed quest catalogue and decides each quest's completion by reading save data, live
 * furniture and plants, and photo flags held on HUD. Each entry holds a phase, an id, display text
 * and a reward. The catalogue is built on the first read of quests, which also fills
 * nonPhaseTwoQuests. Phase logic elsewhere reads that count, so quests must be read first.
 * CheckComplete only reports the current state and leaves the recording of completion to its
 * caller. A separate list of story lines is indexed by the number of claimed quests.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Quest {
  public int id;
  public int reward;
  public int phase;
  public string description;
  /// <summary>
  /// Counts the phase 0 and phase 1 entries, which is 9 in the list built below. It stays 0 until
  /// quests is first read.
  /// </summary>
  public static int nonPhaseTwoQuests;

  private static List<Quest> _quests;
  /// <summary>
  /// List order matters. The next quest offered is the first entry here that is uncompleted,
  /// inactive and in an unlocked phase, in list order rather than id order. For example, 220 is
  /// offered before 221, and 204 only after 224.
  /// </summary>
  public static List<Quest> quests {
    get{
      if (_quests == null) {
        List<Quest> questList = new List<Quest>();

        //Phase 0
        questList.Add(new Quest(0, 0, "Take a closeup of a plant with your camera", 1));
        questList.Add(new Quest(0, 1, "Fully grow a <i>Prairie Star</i> or <i>Forest Sprig</i>", 2));
        questList.Add(new Quest(0, 2, "Open the boarded up window", 3));
        questList.Add(new Quest(0, 3, "Name one of your plants", 1));

        //Phase 1
        questList.Add(new Quest(1, 100, "Put up some art!", 5));
        questList.Add(new Quest(1, 101, "Have 3 plants growing on shelves", 5));
        questList.Add(new Quest(1, 102, "Fully grow a <i>Cactus</i> or <i>Curling Vine</i>", 5));
        questList.Add(new Quest(1, 103, "Buy a <i>Coffee Table</i> or <i>Comfy Chair</i>", 5));
        questList.Add(new Quest(1, 104, "Take a picture that includes a plant, some art, and an artificial light source", 5));

        //Phase 2
        questList.Add(new Quest(2, 200, "Put up 4 pieces of art", 5));
        questList.Add(new Quest(2, 201, "Fully grow a <i>Tiny Tree</i> or <i>Cave Blossom</i>", 10));
        questList.Add(new Quest(2, 202, "Buy a <i>Dinner Table</i> or <i>Sofa</i>", 10));
        questList.Add(new Quest(2, 203, "Own 20 plants", 10));
        questList.Add(new Quest(2, 220, "Fully grow an <i>Ancient Fern</i> or <i>Desert Beauty</i>", 10));

        questList.Add(new Quest(2, 221, "Unlock the bathroom", 20));
        questList.Add(new Quest(2, 222, "Use a <i>Plant Nursery</i> to study a plant", 5));
        questList.Add(new Quest(2, 223, "Take a close up of a plant in a special, rare-trait only pot", 5));
        questList.Add(new Quest(2, 224, "Fully grow a <i>Lil' Mushroom</i>", 10));
        questList.Add(new Quest(2, 204, "Buy a <i>Plant Rack</i>", 20));

        questList.Add(new Quest(2, 225, "Use a <i>Plant Nursery</i> to grow a plant", 10));
        questList.Add(new Quest(2, 226, "Buy a <i>Toilet</i> or <i>Bathroom Mirror</i>", 10));
        questList.Add(new Quest(2, 227, "Find a plant with 2 rare traits", 5));
        questList.Add(new Quest(2, 230, "Use a <i>Plant Nursery</i> to grow a plant from a seed someone else discovered", 15));
        questList.Add(new Quest(2, 250, "Grow 4 mushrooms in your shower", 15));

        questList.Add(new Quest(2, 228, "Take a picture of 3 plants, all grown from the same seed", 15));
        questList.Add(new Quest(2, 229, "Find a plant with 3 rare traits", 10));

        questList.Add(new Quest(2, 251, "Take a picture of 3 plants, all different, with 2+ rare traits", 15));
        questList.Add(new Quest(2, 252, "Find a plant with 4 rare traits (?!!)", 20));

        _quests = questList;
        nonPhaseTwoQuests = _quests.Where(x=>x.phase != 2).Count();
      }
      return _quests;
    }
  }
  /// <summary>
  /// Takes phase first and id second, the reverse of the field order above, and reward last.
  /// </summary>
  public Quest(int _phase, int _id, string _description, int _reward) {
    phase = _phase;
    id = _id;
    description = _description;
    reward = _reward;
  }

  /// <summary>
  /// Builds the list line from a bullet, the text, sprite 1 from the TextMeshPro sprite asset and
  /// the reward at 75% size. For example, reward 5 ends in "&lt;sprite=1&gt;&lt;size=75%&gt;x5".
  /// </summary>
  public string GetDescription() {
    return "• " + description + " <sprite=1><size=75%>x" + reward;
  }

  /// <summary>
  /// Each case reads the current state, so it can return false again if its condition stops
  /// holding. Only the caller's recorded completion keeps a quest done. Furniture counts as placed
  /// when its anchor is not null. Plants on furniture are matched by that furniture's subType.
  /// </summary>
  public bool CheckComplete() {
    switch (id) {
      case 0:
        return HUD.pictureOfPlantTook;
      case 1:
        return FullyGrownPlantOfType(Plant.PlantType.Prairie, Plant.PlantType.Forest);
      case 2:
        // Needs the furniture record with id 0 to exist and be open. A missing record yields false
        // rather than an exception.
        var windowData = SaveLoad.gameState.furnitureData.Where(x => x.id == 0).FirstOrDefault();
        return windowData != null && windowData.open;
      case 3:
        // True once any saved plant has a non-empty name.
        return SaveLoad.gameState.plantData.Where(x => x.name.Length > 0).Count() > 0;
      case 100:
        return Furniture.AllFurniture().Where(x => x.furnitureData.type == "ArtFurniture" &&
                x.anchor != null).Count() > 0;
      case 101:
        return PlantAndPot.AllPlantAndPots().Where(x => x.furniture != null &&
                  (x.furniture.furnitureData.subType == "SmallShelf" || x.furniture.furnitureData.subType == "Shelf")).Count() >= 3;
      case 102:
        return FullyGrownPlantOfType(Plant.PlantType.Cactus, Plant.PlantType.Vine);
      case 103:
        return Furniture.AllFurniture().Where(x => (x.furnitureData.subType == "ComfyChair" ||
                  x.furnitureData.subType == "SmallTable") && x.anchor != null).Count() > 0;
      case 104:
        return HUD.miscPictureTaken;
      case 200:
        return Furniture.AllFurniture().Where(x => x.furnitureData.type == "ArtFurniture" && x.anchor != null).Count() >= 4;
      case 201:
        return FullyGrownPlantOfType(Plant.PlantType.Giant, Plant.PlantType.Night);
      case 202:
        return Furniture.AllFurniture().Where(x => (x.furnitureData.subType == "Sofa" ||
                  x.furnitureData.subType == "BigTable") && x.anchor != null).Count() > 0;
      case 203:
        return SaveLoad.gameState.plantData.Count >= 20;
      case 204: // Buy Rack
        return Furniture.AllFurniture().Where(x => x.furnitureData.subType == "GrowingStation" && x.anchor != null).Count() > 0;
      case 220:
        return FullyGrownPlantOfType(Plant.PlantType.Fern, Plant.PlantType.Succulent);
      case 221:
        return SaveLoad.gameState.generalData.shopUnlocks.Contains(114);
      case 222:
        return SaveLoad.gameState.generalData.plantSeedsScanned.Count > 0;
      case 223:
        return HUD.fancyPotPictureTaken;
      case 224:
        return FullyGrownPlantOfType(Plant.PlantType.Mushroom);
      case 225:
        // Only the presence of the "fromSeed" key in the plant's data dictionary is tested, not
        // its value.
        return SaveLoad.gameState.plantData.Where(x => x.data.ContainsKey("fromSeed")).Count() > 0;
      case 226:
        return Furniture.AllFurniture().Where(x => (x.furnitureData.subType == "Toilet" ||
          	      x.furnitureData.subType == "Mirror") && x.anchor != null).Count() > 0;
      case 227:
        return PlantAndPot.AllPlantAndPots().Where(x => x.rareTraitCount > 1).Count() > 0;
      case 228:
        return HUD.sameSeedPictureTaken;
      case 229:
        return PlantAndPot.AllPlantAndPots().Where(x => x.rareTraitCount > 2).Count() > 0;
      case 230:
        return SaveLoad.gameState.plantData.Where(x => x.data.ContainsKey("fromAFriend")).Count() > 0;
      case 250:
        return PlantAndPot.AllPlantAndPots().Where(x => x.plantAndPotData.plantType == Plant.PlantType.Mushroom
            && x.furniture != null && x.furniture.furnitureData.subType == "Tub").Count() >= 4;
      case 251:
        return HUD.threeRarePlantsPictureTaken;
      case 252:
        return PlantAndPot.AllPlantAndPots().Where(x => x.rareTraitCount > 3).Count() > 0;
      // Unlisted ids log a message and return false, so a catalogue entry without a case here can
      // never complete.
      default:
        Debug.Log("unknown quest id " + id);
        return false;
    }
  }

  /// <summary>
  /// A plant counts as fully grown when its stage is past GrowthStageCount, or equal to it with
  /// progress of 1 or more. With 3 stages, stage 3 at 0.9 fails and stage 3 at 1.0 passes. If no
  /// types are given, nothing matches and the result is false.
  /// </summary>
  private bool FullyGrownPlantOfType(params Plant.PlantType[] types) {
    foreach (PlantAndPot plantAndPot in PlantAndPot.AllPlantAndPots()) {
      if (types.Contains(plantAndPot.plantAndPotData.plantType)) {
        if (plantAndPot.plantAndPotData.growthStage > plantAndPot.GrowthStageCount() ||
          (plantAndPot.plantAndPotData.growthStage == plantAndPot.GrowthStageCount() && plantAndPot.plantAndPotData.growthStageProgress >= 1.0f)) {
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Lines are shown two at a time as a top and a bottom entry, so the order here decides which
  /// lines appear together.
  /// </summary>
  public static List<string> storyQuests =new List<string>{
    "unpack all boxes",
    "check if BCBS payment went through",
    "need wifi!",
    "potting soil, spray bottle @ gethesmane",
    "say no to ned",
    "chickpeas, ditalini, tomato paste, garlic, seitan",
    "call poppa",
    "HBH 555 010 0199",
    "thank Bea for book",
    "get tinder? :(",
    "do not hang w Ned",
    "actually go to the lake!!",
    "research ACA stuff",
    "apply @ gethsemane??",
    "workingbikes.org",
    "cancel apple music",
    "need referral for therapist?",
    "ravenswood used books",
    "floor sucks––get felt pads",
    "need cute pictures",
    "bike light",
    "buy a nice shirt?",
    "rice noodles, rapini, tofu, egg, oyser sauce, soy sauce",
    "find therapists",
    "no bars",
    "email Kit",
    "buy Rina tickets!!",
    "mulch, spade",
    "call Ned, explain.",
    "bike down to the lake again" };

  /// <summary>
  /// Indexes by the count n of claimed quests: top takes 2*ceil(n/2) and bottom takes
  /// 2*floor(n/2)+1. With n = 2 both come from the pair at 2 and 3. With n = 3, top moves ahead to
  /// 4 while bottom stays at 3, so one line advances per claim.
  /// </summary>
  public static string GetStoryQuest(bool top)
  {
    int claimedCount = SaveLoad.gameState.generalData.questsClaimed.Count;
    if (top) return "• " + storyQuests[2*Mathf.CeilToInt(claimedCount/2.0f)];
    return "• " + storyQuests[2*Mathf.FloorToInt(claimedCount/2.0f) + 1];
  }

}
