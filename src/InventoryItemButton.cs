/*
 * A list entry for one inventory record. It shows a title built from the record, and each frame it
 * colours its border by whether it is InventoryView's selected item. On its first enable it asks
 * InventoryCamera for a preview and keeps the texture, which it destroys with itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryItemButton : MonoBehaviour
{
    public SaveData saveData;
    public TextMeshProUGUI title;
    public Image image;
    public Image border;
    public RawImage rawImg;
    public Color selectedColor;

    private Color unselectedColor;

    public void AssignData(SaveData data, bool useRenderTexture = false)
    {
        saveData = data;
        image.enabled = false;
        title.text = Title();

        // The border colour is captured at assignment time. Assigning again while the button is
        // selected would capture selectedColor instead.
        unselectedColor = border.color;
    }

    /// <summary>
    /// Kept only so OnDestroy can destroy the texture this button now owns.
    /// </summary>
    private RenderTexture previewTexture = null;

    void Update()
    {
        border.color = InventoryView.selectedItem == this ? selectedColor : unselectedColor;
    }

    public string Title()
    {
        string title;
        if (saveData.data.ContainsKey("name") && saveData.data["name"].Length > 0)
        {
            title = saveData.data["name"];
        }
        else
        {
            // Without a non-empty name the title comes from the type, also for the to-do list,
            // which no shop item sells.
            title = saveData.GetTitleFromType();
        }
        
        // A count of "3" appends " <sprite=2>x3".
        if (saveData.data.ContainsKey("rareTraitCount") && int.Parse(saveData.data["rareTraitCount"]) > 0)
        {
            title += " <sprite=2>x" + saveData.data["rareTraitCount"];
        }

        return title;
    }

    public void Select()
    {
        InventoryView.inventoryView.SelectItem(this);
    }

    void OnDestroy()
    {
        if (previewTexture != null)
        {
            Destroy(previewTexture);
        }
    }

    private void OnEnable()
    {
        RequestImage();
    }
    /// <summary>
    /// Only one snapshot is ever requested per button, even if it is disabled and enabled again.
    /// </summary>
    private bool imageRequested = false;
    public void RequestImage()
    {
        if (imageRequested)
        {
            return;
        }
        imageRequested = true;

        InventoryCamera.inventoryCamera.RequestSnapShot(saveData, AssignImage);
    }
    public void AssignImage(RenderTexture tex)
    {
        // A button destroyed while its request waited releases the texture itself.
        if (this == null)
        {
            Destroy(tex);
            return;
        }
        previewTexture = tex;
        if (rawImg != null)
        {
              // Without a rawImg, the texture is still kept and destroyed with the button.
              rawImg.texture = tex;
        }
    }
}
