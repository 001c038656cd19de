/*
 * Highlights a glowing button when the saved value for its field equals the button's value.
 */
using UnityEngine;
using TMPro;

public class UIDataButton : MonoBehaviour
{
    public string fieldName;
    public string value;
    GlowingButton glowingButton;

    public void OnUpdate(SaveData data)
    {
        // A missing key returns early, leaving the selected state as it was.
        if (!data.data.ContainsKey(fieldName)) { return; }
        if(glowingButton == null)
        {
            glowingButton = GetComponent<GlowingButton>();
        }
        if(data.data[fieldName] == value)
        {
            glowingButton.selected = true;
        } else
        {
            glowingButton.selected = false;
        }
    }
}
