/*
 * Watches typed characters for code words and toggles developer features. Each frame's typed text
 * is appended to a static buffer, and LastTypeString tests whether the buffer ends with a word. A
 * matched word acts and then usually empties the buffer, so it fires once. Two words work at any
 * time. The rest, plus several single-key shortcuts, need devMode on, and they change the shared
 * save state, weather, quests, focus and time scale.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CheatManager : MonoBehaviour{

    /// <summary>
    /// Only a matched word clears this buffer.
    /// </summary>
    public static string lastTypedCharacters = "";

    public static bool devMode = false;
    public static bool screenCaptureMode = false;
    public static bool filmMode = false;

    private void Awake(){
    }

    public void Update(){
        // Input.inputString holds the characters typed during this frame.
        lastTypedCharacters += Input.inputString;

        if(LastTypeString("developer")){
            devMode = !devMode;

            if(devMode){
                Debug.LogError("Dev Mode is now ON. press 'zero' to hide this console.");
            }
            else{
                Debug.LogError("Dev Mode is now OFF. press 'zero' to hide this console.");
            }
            
            lastTypedCharacters = "";
        }

        if(LastTypeString("needcash")){
            // The oopsSorry flag is stored in the save data, so the grant happens once per save.
            // Later matches only clear the buffer.
            if(!SaveLoad.gameState.generalData.data.ContainsKey("oopsSorry")){
                SaveLoad.gameState.generalData.data["oopsSorry"] = "True";
                SaveLoad.gameState.AddBlossoms(1000);
                SaveLoad.gameState.AddLeaves(500);
            }
            
            lastTypedCharacters = "";
        }

        if(devMode){

            // Y skips every active tutorial.
            if(Input.GetKeyDown(KeyCode.Y)){
                foreach(Tutorial tut in TutorialControl.activeTutorials){
                    tut.Skip();
                }
            }

            if(LastTypeString("fill")){
                // Copying to a list fixes the set of anchors before the loop starts loading
                // furniture.
                List<Anchor> anchors = Anchor.AllAnchors().ToList();
                foreach(Anchor anchor in anchors){
                    if(anchor.movementType == Anchor.movementTypes.furnitureVertical){
                        if(!anchor.occupied){
                            

                            //Furniture
                            FurnitureData furnitureData = ShopItems.shopItems.items.FirstOrDefault(x=>x.id == 105).DoPurchase("") as FurnitureData;
                            furnitureData.inInventory = false;
                            furnitureData.roomID = SaveLoad.gameState.generalData.roomID;
                            Furniture furniture = Furniture.Load(furnitureData, false);
                            furniture.anchor = anchor;
                            furniture.SetDown();

                            //PlantAndPot
                            PlantAndPotData plantData = ShopItems.ItemFromPlantType(new Plant.PlantType[]{Plant.PlantType.Forest,Plant.PlantType.Mushroom}[UnityEngine.Random.Range(0,2)]).DoPurchase("") as PlantAndPotData;
                            // The plant is fully grown with a doubled pot scale, sits in the
                            // furniture's first plant anchor and takes the furniture's room id.
                            plantData.growthStage = 100;
                            plantData.potScaleMod = 2;
                            PlantAndPot plant = PlantAndPot.Load(plantData);
                            plant.furniture = furniture;
                            plant.furnitureAnchor = furniture.plantAnchors[0];
                            plantData.inInventory = false;

                            plant.transform.position = furniture.plantAnchors[0].AnchoredPosition(plant.anchorSize);
                            plant.plantAndPotData.roomID = furnitureData.roomID;
                            plant.SetDown();
                        }
                    }
                }
                lastTypedCharacters = "";
            }

            if(LastTypeString("rain")){
                Weather.ManuallySetWeather(Weather.WeatherTypes.rain);
                lastTypedCharacters = "";
            }

            if(LastTypeString("baddata")){
                Debug.LogError("bad data");
                Focusable f= FocusController.viewFocus;
                if(f.saveData.type == "PlantAndPot"){
                    // Removes the plantSeed entry from the focused plant's save record.
                    f.saveData.data.Remove("plantSeed");
                }
                lastTypedCharacters = "";
            }

            if(LastTypeString("deztroy")){
                Focusable viewFocus = FocusController.viewFocus;
                // Focus is cleared before the object is destroyed. Its record is removed from the
                // save list that matches its type string.
                FocusController.ChangeViewToFocusOn(null);

                if(viewFocus.saveData.type == "PlantAndPot"){
                    SaveLoad.gameState.plantData.Remove(viewFocus.saveData as PlantAndPotData);
                }

                // These three type strings all live in the furniture list.
                if(viewFocus.saveData.type == "Furniture" || viewFocus.saveData.type == "ArtFurniture" || viewFocus.saveData.type == "TimeFurniture"){
                    SaveLoad.gameState.furnitureData.Remove(viewFocus.saveData as FurnitureData);
                }

                if(viewFocus.saveData.type == "Doodad"){
                    SaveLoad.gameState.doodadData.Remove(viewFocus.saveData as DoodadData);
                }

                Destroy(viewFocus.gameObject);

                lastTypedCharacters = "";
            }

            if(LastTypeString("unscan")){
                // Clears the scanned seed list and resets the flag on every live plant.
                SaveLoad.gameState.generalData.plantSeedsScanned = new List<int>();
                foreach(PlantAndPot plant in PlantAndPot.AllPlantAndPots()){
                    plant.scanned = false;
                }
                lastTypedCharacters = "";
            }

            if(LastTypeString("sun")){
                Weather.ManuallySetWeather(Weather.WeatherTypes.sunny);
                lastTypedCharacters = "";
            }

            if(LastTypeString("quezt")){
                SaveLoad.gameState.generalData.questsActive = new List<int>(){0,1,2};
                SaveLoad.gameState.generalData.questsClaimed = new List<int>();
                SaveLoad.gameState.generalData.questsComplete = new List<int>();
                // Saving and then loading rebuilds the game from the reset quest state: active 0,
                // 1 and 2, none complete or claimed.
                SaveLoad.Save();
                SaveLoad.Load(false);

                lastTypedCharacters = "";
            }

            if(LastTypeString("comp")){
                var activeQuests = QuestControl.questControl.activeQuests;
                // The ids are copied first, so the loop does not iterate activeQuests itself while
                // quests complete.
                List<int> ids = activeQuests.Select(x=>x.id).ToList();
                foreach(int id in ids){
                    QuestControl.CompleteQuest(id);
                }
                lastTypedCharacters = "";
            }

            if(LastTypeString("save")){
                SaveLoad.Save();
                lastTypedCharacters = "";
            }

            if(LastTypeString("load")){
                SaveLoad.Load(false);
                lastTypedCharacters = "";
            }

            // If no plant is focused, the buffer is left ending in "roll", so it fires in a later
            // frame once a plant is focused, unless more has been typed.
            if(LastTypeString("roll") && FocusController.viewFocus is PlantAndPot){
                FocusController.viewPlantAndPot.Reroll();
                lastTypedCharacters = "";
            }

            if(devMode){
                if(Input.GetKeyDown(KeyCode.Alpha1)){
                    // Keys 1, 2 and 3 set the time scale to 1, 50 and 100.
                    PDTime.timeScale = 1;
                }

                if(Input.GetKeyDown(KeyCode.Alpha2)){
                    PDTime.timeScale = 50;
                }

                if(Input.GetKeyDown(KeyCode.Alpha3)){
                    PDTime.timeScale = 100;
                }

                if(Input.GetKeyDown(KeyCode.Tab)){
                    if(FocusController.viewFocus is PlantAndPot){
                        FocusController.viewPlantAndPot.Scan();
                    }
                }

                if(Input.GetKeyDown(KeyCode.M)){
                    SaveLoad.gameState.AddBlossoms(1000);
                    SaveLoad.gameState.AddLeaves(1000);
                }

                if(Input.GetKeyDown(KeyCode.P)){
                    // P zeroes both currencies and saves at once.
                    SaveLoad.gameState.generalData.leaves = 0;
                    SaveLoad.gameState.generalData.blossoms = 0;
                    SaveLoad.Save();
                }
            }

            if(LastTypeString("capture")){
                screenCaptureMode = !screenCaptureMode;

                if(screenCaptureMode){
                    Debug.LogError("screenCaptureMode is now ON. press 'zero' to hide this console.");
                }
                else{
                    Debug.LogError("screenCaptureMode is now OFF. press 'zero' to hide this console.");
                }
                
                lastTypedCharacters = "";
            }
        }
    }

    /// <summary>
    /// Example: the buffer "xxdeveloper" has length 11, and Substring(2) is "developer", a match.
    /// Equals compares ordinally, so case must match.
    /// </summary>
    public static bool LastTypeString(string substring){
        if(lastTypedCharacters.Length < substring.Length) return false;
        return lastTypedCharacters.Substring(lastTypedCharacters.Length - substring.Length).Equals(substring);
    }
}
