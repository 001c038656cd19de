/*
 * Drives a UI button's look every frame: it pulses the Image color toward a lighter or darker
 * tint, switches to a selected tint, swaps outline for shadow, and greys everything out when
 * disabled. Start must run before Update because it caches the base color and the components.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GlowingButton : MonoBehaviour
{

    public bool glow = true;
    public float glowSpeed = 3f;
    public float glowTint = 1.25f;
    public bool selected;

    public bool disabled;

    public bool actuallyDisableButton;

    public Image image;
    Color startColor;
    Color glowColor;
    public float selectedTint = 0.75f;
    Color selectedColor;

    Outline outline;
    Shadow shadow;

    Button button;

    TextMeshProUGUI text;

    void Start()
    {
        image = this.GetComponent<Image>();
        startColor = image.color;

        glowColor = H.DarkenOrLightenColor(startColor, glowTint);
        selectedColor = H.DarkenOrLightenColor(startColor, selectedTint);

        outline = this.GetComponent<Outline>();
        shadow = this.GetComponent<Shadow>();
        button = this.GetComponent<Button>();
        text = this.GetComponentInChildren<TextMeshProUGUI>();
    }

    void Update()
    {
        
        Color colorToUse = selected ? selectedColor : startColor;
        
        // Sin is mapped into 0..1, so sin 0 gives a halfway blend and the color swings between the
        // base color and glowColor.
        image.color = glow ? Color.Lerp(colorToUse, glowColor, 0.5f * (1f + Mathf.Sin(Time.time * glowSpeed))) : colorToUse;

        if (outline != null)
        {
            outline.enabled = selected;
            // A Shadow must exist whenever an Outline does, since only the outline is
            // null-checked.
            shadow.enabled = !selected;
        }

        if (disabled)
        {
            // Comes after the glow assignment so the grey overrides it each frame.
            image.color = H.ColorWAlpha(Color.gray, 0.5f);
        }

        if (actuallyDisableButton)
        {
            // Without actuallyDisableButton, disabled only changes the visuals and the button
            // stays clickable.
            button.enabled = !disabled;
        }

        if (text != null)
        {
            text.color = disabled ? Color.gray : Color.white;
        }
    }
}
