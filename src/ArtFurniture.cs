/*
 * Art furniture whose picture is generated at runtime from a seed and two palette colours kept in
 * its save data. Each change to the seed or colours saves the game and rebuilds the picture,
 * destroying the previous material and texture first so only one pair exists per instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArtFurniture : RotateableWallFurniture
{
    private static List<ArtFurniture> allArtFurniture = new List<ArtFurniture>();
    public static List<ArtFurniture> AllArtFurniture()
    {
        return allArtFurniture;
    }

    private Art art;
    public GameObject artPrefab;
    public MeshRenderer artRenderer;
    private Texture artTexture;
    public Material baseArtMat;
    public Material artMat;

    public ArtFurnitureData artFurnitureData;

    public bool usePrimary = true;
    public bool useSecondary = true;

    protected override void OnEnable()
    {
        allArtFurniture.Add(this);
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        allArtFurniture.Remove(this);
        base.OnDisable();
    }

    public override void LoadObj(SaveData data)
    {
        base.LoadObj(data);
        artFurnitureData = furnitureData as ArtFurnitureData;
        UpdateVisualsFromState();
    }

    /// <summary>
    /// Spawns the art prefab far from the scene, generates it, snapshots its camera into a texture
    /// on a fresh copy of baseArtMat, then destroys the prefab instance at once. The material is
    /// also registered in materials under its instance id so the placement tint and material
    /// cleanup reach it.
    /// </summary>
    protected override void UpdateVisualsFromState()
    {
        DestroyOldArtMaterials();
        art = Instantiate(artPrefab).GetComponent<Art>();
        art.transform.position = Vector3.one * -10000;
        art.seed = artFurnitureData.artSeed;
        art.primaryColor = Constants.colorPalette[artFurnitureData.primaryColor];
        art.secondaryColor = Constants.colorPalette[artFurnitureData.secondaryColor];
        artMat = new Material(baseArtMat);
        art.Generate();
        artTexture = art.cam.TakeSnapShot();
        artMat.SetTexture("_MainTex", artTexture);
        artRenderer.sharedMaterial = artMat;

        materials[artMat.GetInstanceID()] = artMat;

        DestroyImmediate(art.gameObject);
    }

    public void Reroll()
    {
        // Random.Range with int bounds excludes the maximum, so seeds run from 0 to 99998.
        artFurnitureData.artSeed = UnityEngine.Random.Range(0, 99999);
        SaveLoad.Save();
        UpdateVisualsFromState();
    }
    public void SetPrimaryColor(int id)
    {
        artFurnitureData.primaryColor = id;
        SaveLoad.Save();
        UpdateVisualsFromState();
    }
    public void SetSecondaryColor(int id)
    {
        artFurnitureData.secondaryColor = id;
        SaveLoad.Save();
        UpdateVisualsFromState();
    }

    public override bool UsePrimaryColorUI()
    {
        return usePrimary;
    }

    public override bool UseSecondaryColorUI()
    {
        return useSecondary;
    }

    public override bool UseRerollUI()
    {
        return true;
    }

    

    private void DestroyOldArtMaterials()
    {
        if (artMat != null)
        {
            // Removed from materials before being destroyed so the dictionary never holds a
            // destroyed material.
            materials.Remove(artMat.GetInstanceID());
            Destroy(artMat);
            Destroy(artTexture);
        }
    }
    private void OnDestroy()
    {
        DestroyOldArtMaterials();
    }
}
