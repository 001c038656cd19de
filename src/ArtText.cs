/*
 * Creates one text plane for an art piece from its trait dictionary, scales it uniformly and fills
 * it with a phrase. Method 0 picks a word from a fixed list using the owning Art's random helper,
 * and any other method gives a fixed placeholder.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArtText : MonoBehaviour{

	/// <summary>
	/// Repeated entries weight the pick: Live, Laugh and Love each appear three times, so they come
	/// up more often than single words.
	/// </summary>
	static List<string> kitschyStrings = new List<string>{"Live", "Laugh", "Love", 
														"Live", "Laugh", "Love", 
														"Live", "Laugh", "Love", 
														"Eat", "Pray", "Eat", "Pray","Bless","Bless",
														"This", "This", "Mess", "Mess",
														"Heat", "Thankful", "Blow", "My", "Plants", "Ass",
														"Son", "Bear", "Big", "Free","Boy", "Lad","Lass",":)","Daddy",":O","Swing",
														"Touch","Girl"
														};

    public void Generate(Dictionary<string,object> traits, Material primaryColorMat, Art art){
        Vector3 sizeScale = Vector3.one*(float)traits["textScale"];

        GameObject textPlane = Instantiate(traits["textModel"] as GameObject);
        // The textModel prefab must carry a TextMeshPro component, or GetComponent returns null
        // and SetText throws.
        textPlane.GetComponent<TextMeshPro>().SetText(GetText((int)traits["textGenerationMethod"], art));
        textPlane.transform.SetParent(transform);
        textPlane.transform.localScale = sizeScale;
        textPlane.layer = Constants.ART_LAYER;
    }

    string GetText(int method, Art art){
        if(method == 0) return kitschyStrings[art.GetHandyRandomIntInRange(0,kitschyStrings.Count-1)];
        return "test";
    }
}
