/*
 * Builds the shop's fixed catalogue when the component is created and answers lookups on it. Plant
 * entries come from PlantItem, which uses the plant type's enum value as the id and its name as
 * the subtype. Other entries take a display name from NameFromSubtype. Callers find entries by
 * type and subtype, and plant types go through the same lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The shop's catalogue: every plant, piece of furniture, decoration and unlock for sale.
/// Plant ids are their plant type; furniture from 100, decorations from 200, art from 300.
/// </summary>
public class ShopItems : MonoBehaviour
{
    /// <summary>
    /// This is a lazy singleton found with FindObjectOfType on first use. Unity's == treats a
    /// destroyed instance as null, so a later read searches again, and with no ShopItems in the
    /// scene it stays null.
    /// </summary>
    private static ShopItems _shopItems;
    public static ShopItems shopItems
    {
        get
        {
            if (_shopItems == null)
            {
                _shopItems = FindObjectOfType<ShopItems>();
            }
            return _shopItems;
        }
    }

    /// <summary>
    /// Every entry sets exactly one nonzero price, which ShopItemButton relies on to show a single
    /// currency. Entry 114 is the unlock that RoomControl.RoomUnlocked checks, and 112 and 113 stay
    /// locked until it is bought. Type and subtype pairs are unique, because a lookup returns only
    /// the first match.
    /// </summary>
    public List<ShopItem> items = new List<ShopItem>
    {
        PlantItem(Plant.PlantType.Starter, "An easy first plant. Likes it bright.", 4, 0),
        PlantItem(Plant.PlantType.Prairie, "Loves lots of sun and blooms into bright stars.", 6, 0),
        PlantItem(Plant.PlantType.Forest, "A leafy sprig, happy in any light.", 6, 0),
        PlantItem(Plant.PlantType.Vine, "Curls and climbs, happy in any light.", 8, 0),
        PlantItem(Plant.PlantType.Cactus, "Spiky and tough. Likes it bright.", 8, 0),
        PlantItem(Plant.PlantType.Night, "Grows best in the dark.", 12, 0),
        PlantItem(Plant.PlantType.Giant, "A tree that thinks it's a houseplant. Likes it bright.", 12, 0),
        PlantItem(Plant.PlantType.Arctic, "Likes it cold.", 0, 10, true),
        PlantItem(Plant.PlantType.Mushroom, "Only grows in the bathroom with the shower on.", 0, 10),
        PlantItem(Plant.PlantType.Fern, "An old, old kind of plant.", 15, 0),
        PlantItem(Plant.PlantType.Succulent, "Plump leaves that need lots of sun.", 15, 0),

        new ShopItem(100, "Furniture", "CardboardBox", NameFromSubtype("CardboardBox"), "Still not unpacked. Good for a plant or two.", 2, 0),
        new ShopItem(101, "Furniture", "SmallShelf", NameFromSubtype("SmallShelf"), "A little shelf for plants.", 6, 0),
        new ShopItem(102, "Furniture", "SmallTable", NameFromSubtype("SmallTable"), "A low table with room for plants.", 10, 0),
        new ShopItem(103, "Furniture", "ComfyChair", NameFromSubtype("ComfyChair"), "For sitting with your plants.", 15, 0),
        new ShopItem(104, "Furniture", "Cubbies", NameFromSubtype("Cubbies"), "Cubbies with room for plants.", 12, 0),
        new ShopItem(105, "Furniture", "Shelf", NameFromSubtype("Shelf"), "A wall shelf for a row of plants.", 10, 0),
        new ShopItem(106, "Furniture", "Bookcase", NameFromSubtype("Bookcase"), "Tall shelves for books and plants.", 15, 0),
        new ShopItem(107, "Furniture", "Fridge", NameFromSubtype("Fridge"), "Keeps things cold, plants too.", 20, 0),
        new ShopItem(108, "Furniture", "BigTable", NameFromSubtype("BigTable"), "A big table with lots of room.", 0, 10),
        new ShopItem(109, "Furniture", "Sofa", NameFromSubtype("Sofa"), "A sofa to nap on among the leaves.", 0, 15),
        new ShopItem(110, "Furniture", "GrowingStation", NameFromSubtype("GrowingStation"), "A rack with room for lots of plants.", 0, 25),
        new ShopItem(111, "TimeFurniture", "Nursery", NameFromSubtype("Nursery"), "Study your plants, or grow new ones from seeds.", 0, 20),
        new ShopItem(112, "Furniture", "Toilet", NameFromSubtype("Toilet"), "Every bathroom needs one.", 0, 10, true),
        new ShopItem(113, "Furniture", "Mirror", NameFromSubtype("Mirror"), "A mirror for the bathroom wall.", 0, 8, true),
        new ShopItem(114, "Unlock", "Bathroom", "Bathroom", "Opens the bathroom, with its tub and shower.", 0, 50),

        new ShopItem(200, "Doodad", "Candle", NameFromSubtype("Candle"), "A little flame.", 3, 0),
        new ShopItem(201, "Doodad", "Fishbowl", NameFromSubtype("Fishbowl"), "A fish to keep the plants company.", 8, 0),
        new ShopItem(202, "Doodad", "Lamp", NameFromSubtype("Lamp"), "Light for the plants it shines on.", 10, 0),
        new ShopItem(203, "Doodad", "WateringCan", NameFromSubtype("WateringCan"), "Lets you water every plant at once.", 0, 10),

        new ShopItem(300, "ArtFurniture", "Poster", NameFromSubtype("Poster"), "A one-of-a-kind poster.", 5, 0),
        new ShopItem(301, "ArtFurniture", "FramedPicture", NameFromSubtype("FramedPicture"), "A one-of-a-kind picture in a frame.", 8, 0),
        new ShopItem(302, "ArtFurniture", "LiveLaughLove", NameFromSubtype("LiveLaughLove"), "Words to live by.", 0, 3),
    };

    /// <summary>
    /// For plants needsBathroom is always false. The trailing flag here is comingSoon, so
    /// PlantItem(..., 0, 10, true) for Arctic sets comingSoon. Passing the same true straight to
    /// ShopItem would set needsBathroom instead.
    /// </summary>
    static ShopItem PlantItem(Plant.PlantType type, string description, int leafCost, int blossomCost, bool comingSoon = false)
    {
        return new ShopItem((int)type, "PlantAndPot", type.ToString(), Plant.NameFromSubtype(type.ToString()), description, leafCost, blossomCost, false, comingSoon);
    }

    public ShopItem ShopItemFromTypeAndSubtype(string type, string subType)
    {
        return items.FirstOrDefault(x => x.type == type && x.subType == subType);
    }

    /// <summary>
    /// Matches on the enum's name, the same string PlantItem uses, so every plant type listed above
    /// is found. It needs the scene singleton.
    /// </summary>
    public static ShopItem ItemFromPlantType(Plant.PlantType type)
    {
        return shopItems.ShopItemFromTypeAndSubtype("PlantAndPot", type.ToString());
    }

    /// <summary>
    /// Matching is exact and case-sensitive. Some names differ from the subtype: "SmallTable" is
    /// shown as "Coffee Table" and "BigTable" as "Dinner Table". Plant names come from
    /// Plant.NameFromSubtype, not from here.
    /// </summary>
    public static string NameFromSubtype(string subType)
    {
        switch (subType)
        {
            case "CardboardBox": return "Cardboard Box";
            case "SmallShelf": return "Small Shelf";
            case "SmallTable": return "Coffee Table";
            case "ComfyChair": return "Comfy Chair";
            case "Cubbies": return "Cubbies";
            case "Shelf": return "Shelf";
            case "Bookcase": return "Bookcase";
            case "Fridge": return "Mini Fridge";
            case "BigTable": return "Dinner Table";
            case "Sofa": return "Sofa";
            case "GrowingStation": return "Plant Rack";
            case "Nursery": return "Plant Nursery";
            case "Toilet": return "Toilet";
            case "Mirror": return "Bathroom Mirror";
            case "Todolist": return "To-do List";
            case "Candle": return "Candle";
            case "Fishbowl": return "Fishbowl";
            case "Lamp": return "Lamp";
            case "WateringCan": return "Watering Can";
            case "Poster": return "Poster";
            case "FramedPicture": return "Framed Picture";
            case "LiveLaughLove": return "Live Laugh Love";
            // Any unknown subtype is shown as "???" rather than throwing.
            default: return "???";
        }
    }
}
