/*
 * Sets up a plant pot's look: its mesh by style, its material by color id, and its scale by index.
 * Awake clones potMaterial into a private material for this pot, and OnDestroy frees it. Palette
 * colors and the placement tint are written to that clone, so they show only while it is the
 * active material.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pot : MonoBehaviour
{
    public PlantAndPot plantAndPot;

    public List<Mesh> potMeshes;

    public Material glassMat, platinumPot, silverMat, goldMat, darkGlassMat, purpleMat;
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;

    public GameObject plantBase;

    public static float[] potScales = new float[] {0.5f, 0.75f, 0.95f};

    public enum PotStyles
    {
        planter, sleek, mason, vase
    }

    public Material potMaterial;

    private Material material;

    public Transform dirt, tagHere;
    /// <summary>
    /// The clone keeps per-pot color and tint changes off the shared potMaterial asset.
    /// </summary>
    void Awake()
    {
        material = new Material(potMaterial);
        meshRenderer.sharedMaterial = material;
    }

    /// <summary>
    /// Ids 6 to 11 pick fixed materials, and only 6 and 11 show the dirt. Any other id switches
    /// back to the clone and colors it from Constants.colorPalette[id].
    /// </summary>
    public void SetPotColor(int id)
    {
        dirt.gameObject.SetActive(false);

        switch (id)
        {
            case 6:
                meshRenderer.material = glassMat;
                dirt.gameObject.SetActive(true);
                break;
            case 7:
                meshRenderer.material = silverMat;
                    
                break;
            case 8:
                meshRenderer.material = goldMat;
                break;
            case 9:
                meshRenderer.material = platinumPot;
                break;
            case 10:
                meshRenderer.material = purpleMat;
                break;
            case 11:
                meshRenderer.material = darkGlassMat;
                dirt.gameObject.SetActive(true);

                break;
            default:
                meshRenderer.material = material;
                material.SetColor("_Color", Constants.colorPalette[id]);
                break;
        }



    }

    /// <summary>
    /// Writes only to the clone, so a pot showing one of the fixed materials from SetPotColor is
    /// not tinted.
    /// </summary>
    public void SetMaterialsPlacementTint(Color color)
    {
        material.SetColor("_PlacementTint", color);

    }

    /// <summary>
    /// The index must be 0, 1 or 2; for example, 1 scales the pot uniformly to 0.75.
    /// </summary>
    public void SetPotScaleMod(int index)
    {
        transform.localScale = Vector3.one * potScales[index];
        
    }

    /// <summary>
    /// The mesh list is indexed by enum order (planter 0 to vase 3). Only vase shrinks the dirt, to
    /// (0.9, 0.55, 0.75).
    /// </summary>
    public void SetPotStyle(Pot.PotStyles potStyle)
    {
        meshFilter.sharedMesh = potMeshes[(int)potStyle];
        dirt.transform.localScale = new Vector3((potStyle == PotStyles.vase ?0.9f : 1), (potStyle == PotStyles.vase ?0.55f : 1),(potStyle == PotStyles.vase ?0.75f : 1));
    }

    void OnDestroy()
    {
        Destroy(material);
    }
}
