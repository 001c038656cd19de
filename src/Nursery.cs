/*
 * Nursery furniture offering two timed tasks on its first plant anchor: Study (id 0) scans the
 * plant sitting there, and Grow (id 1) turns a typed seed code into a new plant. CanStartTask and
 * ShouldInProgressTaskBeCancelled gate each task on what is on that anchor. Grow runs through an
 * input view: ValidatePlantSeedInput checks the code, SubmitPlantSeedInput shows the price and
 * stores the plant type and seed in handyIntArray, PurchasePlant starts the task, and CompleteTask
 * buys and places the plant. The cost overrides read the same handyIntArray, so Grow is priced by
 * the chosen plant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Nursery : TaskFurniture
{
    private List<Task> tasks;
    public static bool hasShownPlantCard;

    /// <summary>
    /// List order fixes the task ids used throughout: Study is 0, lasts 1 minute and has bCost 10;
    /// Grow is 1, lasts 1.5 minutes and lists no cost, its price coming from TaskBlossomCost and
    /// TaskLeafCost.
    /// </summary>
    public Nursery()
    {
        tasks = new List<Task>();
        tasks.Add(new Task("Study", "Studying...", "Put a plant on the nursery & learn about it", 1, 0, 10));
        tasks.Add(new Task("Grow", "Growing...", "Enter a seed and grow a new plant", 1.5, 0, 0));
    }
    public override bool CanStartTask(int id, out string msg)
    {
        msg = "";
        // Checks run in order and the first failure's message is returned: a task already running,
        // affordability, then the task's own rule about the plant anchor.
        if(CurrentTask() == null)
        {

            if (!CanAffordTask(id))
            {
                msg = "You can't afford to " + GetTasks()[id].title + " :(";
                return false;
            }

            if (id == 0)
            {
                // Study needs an occupant whose save type is PlantAndPot and that has not been
                // scanned yet.
                if (!plantAnchors[0].occupied || plantAnchors[0].occupiedBy.saveData.type != "PlantAndPot")
                {
                    msg = "Put a plant on the nursery to study it.";
                    return false;
                }
                if(((PlantAndPot)plantAnchors[0].occupiedBy).scanned)
                {
                    msg = "You already know about this plant. Click it to see what you learned!";
                    return false;
                }
            }

            if (id == 1 && plantAnchors[0].occupied)
            {
                msg = "Move everything off the nursery so your new plant has somewhere to grow!";
                return false;
            }

            return true;
        }
        msg = "You can't " + GetTasks()[id].title + " while you're doing something else.";
        return false;
    }

    public override void InitializeTask(int id)
    {
        // Study starts through the base class straight away; Grow only opens the seed input, and
        // the task itself starts later from PurchasePlant.
        if(id == 0)
        {
            base.InitializeTask(id);
        }
        

        if(id == 1)
        {
            InputView.inputView.Reveal("Enter a seed to grow a plant", "Paste a seed or type…", SubmitPlantSeedInput, ValidatePlantSeedInput, "");
        }
    }

    protected override bool ShouldInProgressTaskBeCancelled(int index)
    {
        // Mirrors the start rules: a Study stops once the plant is taken away, a Grow stops once
        // something is put on the anchor.
        if(index == 0 && !plantAnchors[0].occupied)
        {
            return true;
        }
        if(index == 1 && plantAnchors[0].occupied)
        {
            return true;
        }
        return false;
    }

    public override List<Task> GetTasks()
    {
        return tasks;
    }

    protected override void CompleteTask(int id)
    {
        if(id == 0)
        {
            ((PlantAndPot)plantAnchors[0].occupiedBy).Scan();
        }
        
        if(id == 1)
        {
            // handyIntArray holds [plant type, seed] as stored by SubmitPlantSeedInput; the
            // purchase is made with the seed as text.
            PlantAndPotData plantData = (PlantAndPotData)ShopItems.ItemFromPlantType
                ((Plant.PlantType)taskFurnitureData.handyIntArray[0]).DoPurchase(taskFurnitureData.handyIntArray[1].ToString());

            PlantAndPot plantAndPot = PlantAndPot.Load(plantData);
            plantAndPot.furniture = this;
            plantAndPot.furnitureAnchor = plantAnchors[0];
            plantData.inInventory = false;
            plantAndPot.transform.position = plantAnchors[0].AnchoredPosition(plantAndPot.anchorSize);
            plantAndPot.plantAndPotData.roomID = furnitureData.roomID;
            plantAndPot.plantAndPotData.data["fromSeed"] = "True";
            
            // Counts other saved plants sharing this seed; with none, the plant is also tagged
            // fromAFriend.
            if (SaveLoad.gameState.plantData.Where(x => x.id != plantAndPot.plantAndPotData.id && x.plantSeed == plantAndPot.plantAndPotData.plantSeed).Count() < 1)
            {
                plantAndPot.plantAndPotData.data["fromAFriend"] = "True";
            }

            // The new plant is linked to this nursery and its first anchor before SetDown.
            plantAndPot.SetDown();
        }
        base.CompleteTask(id);
    }

    public override Vector3 StatusButtonPosition()
    {
        // With something on the anchor, the status button sits where that occupant puts it;
        // otherwise 3.5 units above the nursery.
        if (plantAnchors[0].occupied)
        {
            return plantAnchors[0].occupiedBy.StatusButtonPosition();
        }
        return transform.position + Vector3.up * 3.5f;
    }
    public override void TaskConfirmed(int index)
    {
        if (index == 0)
        {
            // The plant is captured now, and its info card opens half a second later.
            StartCoroutine(WaitThenOpenPlantInfoView(0.5f, plantAnchors[0].occupiedBy as PlantAndPot));
        }

        base.TaskConfirmed(index);
    }
    
    protected override bool ShouldConfirmCompletedTask(int index)
    {
        if (index == 0 || index == 1)
        {
            // A finished task is confirmed automatically when the view is already focused on the
            // plant on this nursery.
            if (FocusController.viewFocus == plantAnchors[0].occupiedBy)
            {
                return true;
            }
        }

        return base.ShouldConfirmCompletedTask(index);
    }

    // INPUT VIEW STUFF FOR PLANT TASK

    public string ValidatePlantSeedInput(string rawInput)
    {
        // Spaces are removed first, so "12 345 67" counts as seven digits. int.Parse rejects other
        // characters; an empty input skips it and fails the length check.
        string noSpaces = rawInput.Replace(" ", "");
        if(noSpaces.Length > 0)
        {
            try
            {
                int.Parse(noSpaces);
            }
            catch (FormatException)
            {
                return "Enter numbers & spaces only.";
            }
            catch (OverflowException)
            {
                return "Seed is too long";
            }
        }

        if(noSpaces.Length != 7)
        {
            return "Enter 7 numbers.";
        }

        Plant.PlantType type;
        int seed;
        if (ParsePlantString(noSpaces, out type, out seed))
        {
            // A code that parses but has no prefab for its plant type is also rejected.
            if (PrefabHelper.prefabHelper.PrefabForPlantType(type) == null)
            {
                return "Can't read plant seed.";
            }
            return "";
        }
        else
        {
            return "Can't read plant seed.";
        }
    }

    public void SubmitPlantSeedInput(string input)
    {
        Plant.PlantType type;
        int seed;
        // Expects input that ValidatePlantSeedInput accepted.
        ParsePlantString(input, out type, out seed);

        string popupmsg = "That's the seed for a " + Plant.NameFromSubtype(type.ToString()) + "!\n";
        ShopItem item = ShopItems.ItemFromPlantType(type);
        popupmsg += "It costs ";
        string costMsg = "";
        // Example: blossomCost 10 and leafCost 5 give "<sprite=1> 10  <sprite=0> 5"; a zero cost
        // is left out along with its separator.
        if(item.blossomCost > 0)
        {
            costMsg += "<sprite=1> " + item.blossomCost;
            if(item.leafCost > 0)
            {
                costMsg += "  ";
            }
        }
        if(item.leafCost > 0)
        {
            costMsg += "<sprite=0> " + item.leafCost;
        }

        popupmsg += costMsg + ".";

        if (item.Affordable())
        {
            popupmsg += " Buy it?";
            ConfirmationView.confirmationView.Reveal(popupmsg, delegate { PurchasePlant(); }, null, true, false);
            // Stored only for an affordable plant; CompleteTask and the cost overrides read it.
            taskFurnitureData.handyIntArray = new List<int> { (int)type, seed };
        }
        else
        {
            popupmsg += " You can't afford that. :(";
            ConfirmationView.confirmationView.Reveal(popupmsg, null, null, false, false);
        }
    }
    public void PurchasePlant()
    {
        StartTask(1);
    }

    public static bool ParsePlantString(string rawInput, out Plant.PlantType plantType, out int seed)
    {
        string noSpaces = rawInput.Replace(" ", "");

        // Defaults are assigned first so both out values are set even when the length check fails.
        plantType = Plant.PlantType.Starter;
        seed = -1;
        if (noSpaces.Length != 7)
        {
            return false;
        }

        // The first two digits are the plant type; the other five go to PlantAndPot.DecodeSeed
        // with that type number, and its result is parsed as the seed. Example: "0712345" gives
        // type digits "07", type 7, and "12345" to decode.
        string typeDigits = noSpaces.Substring(0, 2);
        string seedDigits = PlantAndPot.DecodeSeed(int.Parse(typeDigits), noSpaces.Substring(2));

        try
        {
            plantType = (Plant.PlantType)int.Parse(typeDigits);
            seed = int.Parse(seedDigits);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false;
        }
        return true;
    }
    protected override int TaskBlossomCost(int id)
    {
        // Once a plant has been chosen, Grow costs that plant's shop price; other cases use the
        // base cost.
        if (taskFurnitureData.handyIntArray.Count > 0 && id == 1)
        {
            return ShopItems.ItemFromPlantType((Plant.PlantType)taskFurnitureData.handyIntArray[0]).blossomCost;
        }
        return base.TaskBlossomCost(id);
    }
    protected override int TaskLeafCost(int id)
    {
        if (taskFurnitureData.handyIntArray.Count > 0 && id == 1)
        {
            return ShopItems.ItemFromPlantType((Plant.PlantType)taskFurnitureData.handyIntArray[0]).leafCost;
        }
        return base.TaskLeafCost(id);
    }

    private IEnumerator WaitThenOpenPlantInfoView(float seconds, PlantAndPot plantAndPot)
    {
        yield return new WaitForSeconds(seconds);
        PlantInfoView.plantInfoView.Reveal(plantAndPot, true);
        // Static, so it is shared by every nursery.
        hasShownPlantCard = true;
    }

    public override void OnStatusButtonFocusClick()
    {
        // After a completed Grow, the status button focuses the new plant instead of running the
        // base behaviour.
        if (taskFurnitureData.taskIndex == 1 && taskFurnitureData.taskWasCompleted)
        {
            FocusController.ChangeViewToFocusOn(plantAnchors[0].occupiedBy);
            return;
        }
        base.OnStatusButtonFocusClick();
    }
}
