/*
 * Picks one cover material at random when the book starts and gives it to every cover renderer, so
 * all covers of one book match.
 */
using System.Collections.Generic;
using UnityEngine;

public class Book : MonoBehaviour{

    public List<MeshRenderer> coverRenderers;
    public List<Material> coverMaterials;

    Material coverMaterial;

    void Start(){
        // The int form of Random.Range excludes its upper bound, so any index is valid. An empty
        // list still throws on indexing.
        coverMaterial = coverMaterials[Random.Range(0, coverMaterials.Count)];
        foreach(MeshRenderer renderer in coverRenderers){
            renderer.sharedMaterial = coverMaterial;
        }
    }

}
