/*
 * A placeable decoration that keeps a static registry of enabled instances, saves to and loads
 * from DoodadData, and tints its renderers from the palette. Load instantiates the prefab for the
 * data, and LoadObj then restores anchor occupancy, picked-up state and color. Each frame it
 * applies the placement tint and, while it is the view focus, keeps the view camera in front of
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Doodad : Placeable{

    public string title;
    public DoodadData doodadData;
    static List<Doodad> allDoodads = new List<Doodad>();
    public Camera shopCamera;
    float cameraYAdjust;
    public List<MeshRenderer> colorRenderers;

    public static List<Doodad> AllDoodads(){
        return allDoodads;
    }

    protected override void Awake(){
        base.Awake();
        // The camera's local height is captured before anything moves it and reused as a world-up
        // offset in PositionViewCamera.
        cameraYAdjust = viewCamera.transform.localPosition.y;

        InstantiateMaterials();
    }

    public override void SaveObj(){
        SaveLoad.gameState.doodadData.Add(doodadData);
    }

    public static Doodad Load(SaveData data){
        Doodad d = Instantiate(PrefabHelper.prefabHelper.PrefabForDoodad(data)).GetComponent<Doodad>();
        d.LoadObj(data);
        return d;
    }

    public override void LoadObj(SaveData data){
        base.LoadObj(data);

        doodadData = data as DoodadData;

        // Only a placed doodad claims its furniture anchor; one in the inventory leaves it free.
        if (furniture != null && furnitureAnchor != null && !doodadData.inInventory){
            furnitureAnchor.SetOccupied(this);
        }

        if(doodadData.pickedUp == true){
            PickUp();
        }

        UpdateColors();
        
    }

    public override void FocusableUpdate(){
        base.FocusableUpdate();

        Color tint = PlacementPosition();

        if(FocusController.viewFocus == this){
            PositionViewCamera();
        }

        SetMaterialsPlacementTint(tint);
    }

    public void UpdateColors(){
        
        foreach(MeshRenderer rend in colorRenderers){
            // Index doodadData.color must be within the twelve palette entries.
            rend.sharedMaterial.SetColor("_Color", Constants.colorPalette[doodadData.color]);
        }
    }

    public void PositionViewCamera(){
        Vector3 cameraYAdjustWorld = Vector3.up*cameraYAdjust;

        // The camera sits ROOM_VIEW_FORWARD (27) units along world -z from the doodad, raised by
        // the captured height. Its roll is then zeroed.
        viewCamera.transform.position = this.transform.position - Vector3.forward*Constants.ROOM_VIEW_FORWARD + cameraYAdjustWorld;
        viewCamera.transform.eulerAngles = new Vector3(viewCamera.transform.eulerAngles.x,viewCamera.transform.eulerAngles.y, 0);
    }

    protected override void OnEnable(){
        // Registering in OnEnable and OnDisable keeps AllDoodads to enabled instances, and callers
        // get the live list itself.
        allDoodads.Add(this);
        base.OnEnable();
    }

    protected override void OnDisable(){
        allDoodads.Remove(this);
        base.OnDisable();
    }

    public void SetColor(int id){
        // The new color is saved before repainting.
        doodadData.color = id;
        SaveLoad.Save();
        UpdateColors();
    }
}
