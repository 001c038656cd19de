/*
 * Shows one of two application data paths in a TextMeshPro UI label, chosen by t: 0 for the data
 * path, 1 for the persistent data path. Other values leave the text unchanged.
 */
using TMPro;
using UnityEngine;

public class DebugText : MonoBehaviour{

    TextMeshProUGUI text;
    public int t;

    void Start(){
        text = GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// The label is rewritten every frame, so changing t at runtime takes effect at once.
    /// </summary>
    void Update(){
        switch(t){
            case 0:
                text.text = Application.dataPath;
                break;
            case 1:
                text.text = Application.persistentDataPath;
                break;
        }
    }
}
