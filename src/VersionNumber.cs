using UnityEngine;
using TMPro;

/// <summary>
/// Displays Application.version on this object's TextMeshPro label.
/// </summary>
public class VersionNumber : MonoBehaviour
{
    TextMeshProUGUI text;
    // Start is called before the first frame update
    public int t;
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        text.text = Application.version;
    }

}
