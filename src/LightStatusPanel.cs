/*
 * There is one panel per light level. UpdateVisuals colors it good or bad by the focused plant's
 * satisfaction with that level, and marks it current when the plant has that level. Update then
 * pulses the current panel's icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightStatusPanel : MonoBehaviour
{
    public Image background;
    public GameObject iconParent;
    public GameObject glow;
    public Color goodColor, badColor;

    public LightSource.LightAmount lightAmount;
    bool current;

    public void UpdateVisuals()
    {
        current = FocusController.viewPlantAndPot.plantAndPotData.lightAmount == lightAmount;
        background.color = FocusController.viewPlantAndPot.LightSatisfaction(lightAmount) > -1 ? goodColor : badColor;
        glow.SetActive(current);
    }

    private void Update()
    {
        if (current)
        {
            // The scale swings between 1 and 1.2.
            iconParent.transform.localScale = Vector3.one * (1 + (Mathf.Sin(Time.time * 3) + 1) / 2f * .2f);
        }
        else
        {
            iconParent.transform.localScale = Vector3.one;
        }
    }
}
