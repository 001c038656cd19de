using TMPro;
using UnityEngine;

/// <summary>
/// Holds the text the HUD writes a count into.
/// </summary>
public class StateCountUI : MonoBehaviour
{
    public TextMeshProUGUI text;
}
