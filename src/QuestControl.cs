/*
 * Drives the quests at run time. It holds three active quest slots loaded from saved ids, polls
 * them every frame to record completions, and offers a replacement for a slot once its quest is
 * both complete and claimed. The active slots, completions and claims all live in the saved
 * general data and are saved on every change. The same Update also places a to-do list item
 * automatically. LoadActiveQuests must run before Update, because Update iterates activeQuests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestControl : MonoBehaviour
{
    private static QuestControl _questControl;
    public static QuestControl questControl
    {
        get
        {
            if (_questControl == null)
            {
                _questControl = FindObjectOfType<QuestControl>();
            }
            return _questControl;
        }
    }

  static public int maxActiveQuests = 3;
  public List<Quest> activeQuests;
  public AudioSource questCompleteAudio;

  public void LoadActiveQuests() {
    activeQuests = new List<Quest>();
    foreach (int questId in SaveLoad.gameState.generalData.questsActive) {
        // Find returns the shared catalogue instances, so later Contains checks on activeQuests
        // match by reference. An unknown saved id adds null.
        activeQuests.Add(Quest.quests.Find(quest => quest.id == questId));
    }
  }

  private float firstFurnitureTime = -1;
  void Update() {
    CompleteActiveQuests();
    // Runs only while no to-do list record exists and film mode is off. More than 3 unpicked
    // furniture in the current room, or at least 3 unpicked plants, starts a one-second timer that
    // is never reset. After that second the list is created, placed on anchor 113 (or 101 if 113
    // is occupied) and saved. Once the record exists, this block stops running.
    if (SaveLoad.gameState.furnitureData.Where(x=>x.subType == "Todolist").Count() < 1 && !CheatManager.filmMode) {
      if (Furniture.AllFurniture().Where(x=>!x.furnitureData.pickedUp && x.furnitureData.roomID == SaveLoad.gameState.generalData.roomID).Count() > 3 || PlantAndPot.AllPlantAndPots().Where(x=>!x.plantAndPotData.pickedUp).Count() >= 3) {
        if (firstFurnitureTime < 0) firstFurnitureTime = Time.time;
        if (firstFurnitureTime >= 0 && Time.time > firstFurnitureTime+1) {
            FurnitureData data = new FurnitureData("Furniture", "Todolist", SaveLoad.gameState.GetHighestIDAndBump(), -1, FurnitureData.NewGenericFurnitureDataData());
            SaveLoad.gameState.furnitureData.Add(data);
          TodoList todolist = Inventory.inventory.MoveFromInventory(data) as TodoList;
          todolist.furnitureData.anchorID = Anchor.FindAnchor(113, Anchor.movementTypes.furnitureVertical).occupied ? 101 : 113;
          todolist.SetDown();
          SaveLoad.Save();
        }
      }
    }
  }

  public void CompleteActiveQuests() {
    // Completion checks pause while a pop-up is open, but only once a to-do list exists.
    if (ViewControl.viewControl.APopUpIsOpen() && SaveLoad.gameState.furnitureData.Where(x=>x.subType == "Todolist").Count() > 0)  return;
        foreach (Quest q in activeQuests) { // check complete quests
          if (!SaveLoad.gameState.generalData.questsComplete.Contains(q.id)) {
              if (q.CheckComplete()) {
                questCompleteAudio.PlayDelayed(0.35f);
                CompleteQuest(q.id);
            }
          }
        }
  }

  public static bool ThereAreCompleteAndUnclaimedQuests() {
    foreach (Quest q in questControl.activeQuests) if (CompleteAndUnclaimedQuest(q.id)) return true;
    return false;
  }

  public static bool CompleteAndUnclaimedQuest(int id) {
    return SaveLoad.gameState.generalData.questsComplete.Contains(id) && !SaveLoad.gameState.generalData.questsClaimed.Contains(id);
  }

  public static bool CompleteAndClaimedQuest(int id) {
    return SaveLoad.gameState.generalData.questsComplete.Contains(id) && SaveLoad.gameState.generalData.questsClaimed.Contains(id);
  }

  public static bool QuestCompleted(int id) {
    return SaveLoad.gameState.generalData.questsComplete.Contains(id);
  }

  /// <summary>
  /// Outputs the index of the first active slot whose quest is complete and claimed, or -1 if none.
  /// Returns true only when such a slot exists and another quest is available to fill it.
  /// </summary>
  public bool NewQuestAvailable(out int replaceThisIndex) { // check if there is a claimed quest
    bool claimedSlotFound = false;
    replaceThisIndex = -1;
    for (int i = 0; i < activeQuests.Count; i++) {
      if (CompleteAndClaimedQuest(activeQuests[i].id)) {
        claimedSlotFound = true; replaceThisIndex = i;
        break;
      }
    }
    if (!claimedSlotFound) return false;
    return GetNextAvailableQuest() != null;
  }

  public Quest GetNextAvailableQuest() {
    foreach (Quest q in Quest.quests) {
      if (!QuestCompleted(q.id) && !activeQuests.Contains(q) && q.phase <= CurrentPhase()) {
        return q;
      }
    }
    return null;
  }

  public static int CurrentPhase() {
    // Phase 2 starts when the completed count plus 3 exceeds nonPhaseTwoQuests; with 9, that takes
    // 7 completions. Otherwise, completing quest 2 gives phase 1.
    if (SaveLoad.gameState.generalData.questsComplete.Count + maxActiveQuests > Quest.nonPhaseTwoQuests) return 2;
    if (QuestCompleted(2)) return 1;
    return 0;
  }

  public void SetActiveQuest(Quest quest, int index) {
    List<int> activeIds =SaveLoad.gameState.generalData.questsActive;
    activeIds[index] = quest.id;
    SaveLoad.gameState.generalData.questsActive = activeIds; SaveLoad.Save();
    LoadActiveQuests();
  }

  /// <summary>
  /// Adds the id without a duplicate check; CompleteActiveQuests avoids duplicates by testing
  /// questsComplete first.
  /// </summary>
  public static void CompleteQuest(int id) {
    List<int> completedIds = SaveLoad.gameState.generalData.questsComplete;
    completedIds.Add(id);
    SaveLoad.gameState.generalData.questsComplete = completedIds; SaveLoad.Save();
  }

  public static void ClaimQuest(int id) {
    List<int> claimedIds = SaveLoad.gameState.generalData.questsClaimed;
    claimedIds.Add(id);
    SaveLoad.gameState.generalData.questsClaimed = claimedIds; SaveLoad.Save();
  }
}
