using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A plant's name tag on the HUD canvas; it stands over its plant on screen and shows only while
/// the plant-tags setting is on.
/// </summary>
public class PlantTag : MonoBehaviour
{
    public PlantAndPot plantAndPot;
    public TextMeshProUGUI text;
    private List<string> names = new List<string>();

    void Update()
    {
        text.enabled = SaveLoad.gameState.generalData.showPlantTags;
        transform.position = Camera.main.WorldToScreenPoint(plantAndPot.HighestPoint());
    }

    public void UpdateText()
    {
        plantAndPot.GetName(ref names, true);
        text.text = names[1].Length > 0 ? names[0] + "\n" + names[1] : names[0];
    }
}
