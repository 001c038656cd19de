/*
 * Fades a window's daylight columns. While a placeable is picked up and a piece of furniture is in
 * view, columns of other windows dim toward 0.1 and this window's columns stay at 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightColumnParent : MonoBehaviour
{
    private Furniture window;

    void Awake()
    {
        window = GetComponentInParent<Furniture>();

    }

    private float currentAlpha = 1;
    private float deltaAlphaPerSecond = 4;
    public List<LightColumn> dayLightColumns;

    void Update()
    {
        float target = 1;

        if (FocusController.viewFurniture != null && Placeable.pickedUpPlaceable != null)
        {
            if (FocusController.viewFurniture.window == window)
            {
                target = 1;
            }
            else
            {
                target = .1f;
            }
        }
     
        // This eases exponentially rather than at a fixed rate: at 60 fps each frame closes about
        // 7% of the remaining gap.
        currentAlpha = Mathf.Lerp(currentAlpha, target, deltaAlphaPerSecond * Time.deltaTime);

        foreach (var dayLightColumn in dayLightColumns)
        {
            dayLightColumn.SetAlphas(currentAlpha);
        }
    }
}
