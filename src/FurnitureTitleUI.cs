/*
 * Shows the viewed furniture's title each frame, keeping the last text when none is viewed.
 */
using TMPro;
using UnityEngine;

public class FurnitureTitleUI : MonoBehaviour
{
    public TextMeshProUGUI titleLabel;

    private void Update()
    {
        if(FocusController.viewFurniture != null)
        {
            titleLabel.text = FocusController.viewFurniture.title;
        }
    }
}
