/*
 * Tints the button's Image once on Awake with the palette color at index id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButtonUI : MonoBehaviour{
    public int id;

    void Awake(){
        GetComponent<Image>().color = Constants.colorPalette[id];
    }
}
