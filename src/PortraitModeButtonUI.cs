/*
 * Each frame, turns the listed Image and TextMeshProUGUI components on while HUD.portraitMode is
 * true and off otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PortraitModeButtonUI : MonoBehaviour
{
    public Image[] showInPortraitMode;
    public TextMeshProUGUI[] showInPortraitModeText;

    void Update()
    {

        foreach (Image showIt in showInPortraitMode)
        {
            showIt.enabled = HUD.portraitMode;
        }
        
        foreach (TextMeshProUGUI showItText in showInPortraitModeText)
        {
            showItText.enabled = HUD.portraitMode;
        }
    }
}
