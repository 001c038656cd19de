/*
 * One page of an inventory book: each overload fills the prefab's buttons in order from a list of
 * records, one record per button.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryPanel : MonoBehaviour
{
    public List<InventoryItemButton> buttons;
    /// <summary>
    /// InventoryView reads this from the prefab to cut its lists into pages; a page larger than
    /// buttons.Count would leave its extra records without a button.
    /// </summary>
    public int perPanel = 4;

    public void AssignDatas(List<FurnitureData> saveDatas)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            InventoryItemButton button = buttons[i];
            // Buttons beyond the data count are destroyed, so a panel shows at most buttons.Count
            // items and its surplus buttons cannot be reused.
            if (i >= saveDatas.Count)
            {
                Destroy(button.gameObject);
                continue;
            }

            button.AssignData(saveDatas[i], saveDatas[i].type == "ArtFurniture");
        }
    }

    public void AssignDatas(List<PlantAndPotData> saveDatas)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            InventoryItemButton button = buttons[i];
            if (i >= saveDatas.Count)
            {
                Destroy(button.gameObject);
                continue;
            }

            // Plants always pass true, furniture only for art furniture, and the mixed list uses
            // the default.
            button.AssignData(saveDatas[i], true);
        }
    }
    public void AssignDatas(List<SaveData> saveDatas)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            InventoryItemButton button = buttons[i];
            if (i >= saveDatas.Count)
            {
                Destroy(button.gameObject);
                continue;
            }

            button.AssignData(saveDatas[i]);
        }
    }
}
