/*
 * Handles furniture that is loaded from save data, carried around the room and snapped onto
 * anchors. The anchor property resolves the stored anchor id to an Anchor and caches it; LoadObj
 * and each FocusableUpdate place the piece at that anchor and claim its cells. While a piece is
 * picked up, FocusableUpdate follows the cursor, previews the nearest fitting anchor and sets the
 * piece down on a click; PickUp, Drop, SetDown and Stash move it between carried, placed and
 * inventory states and save. The static pickedUpFurniture holds the piece being carried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Furniture : Focusable
{
    
    public string title;
    public Anchor.movementTypes movementType;
    public FurnitureData furnitureData;
    public Window window;
    private Anchor _anchor;
    /// <summary>
    /// The cache is looked up again whenever it is empty or its objId no longer equals
    /// furnitureData.anchorID, so changing the id in the save data redirects the getter. The setter
    /// writes the new id back into the save data.
    /// </summary>
    public Anchor anchor
    {
        get
        {
            if(_anchor == null || _anchor.objId != furnitureData.anchorID)
            {
                _anchor = Anchor.FindAnchor(furnitureData.anchorID, movementType);
            }
            return _anchor;
        }
        set
        {
            _anchor = value;
            furnitureData.anchorID = _anchor.objId;
        }
    }
    private Quaternion defaultRotation;
    public static Furniture pickedUpFurniture;
    public List<Anchor> plantAnchors;
    protected Vector3 cameraOffset;

    public GameObject visualParent;

    

    public bool isHard = true;
    public Vector3 pickupOffset;

    public Camera shopCamera;
    public bool nonStatic = true;
    public RandomAudioClip placementSounds;
    public RandomAudioClip pickupSounds;

    protected static List<Furniture> allFurniture = new List<Furniture>();
    public static Furniture FindFurniture(int id)
    {
        return allFurniture.FirstOrDefault(x => x.objId == id);
    }
    public static List<Furniture> AllFurniture()
    {
        return allFurniture;
    }

    /// <summary>
    /// With dontInstantiate the piece is one of the current room's default furniture, matched by
    /// save id, and is marked static; otherwise a prefab is spawned and the piece is marked
    /// nonStatic.
    /// </summary>
    public static Furniture Load(SaveData data, bool dontInstantiate)
    {
        Furniture output;
        
        if(dontInstantiate)
        {
            output = RoomControl.currentRoom.defaultFurniture.Where(x => x.objId == data.id).FirstOrDefault();
            output.LoadObj(data);
        }
        else
        {
            output = Instantiate(PrefabHelper.prefabHelper.PrefabForFurniture(data)).GetComponent<Furniture>();
            output.LoadObj(data);
        }
        
        output.nonStatic = !dontInstantiate;
        
        return output;
    }

    public override void LoadObj(SaveData data)
    {
        base.LoadObj(data);
        
        // Captured from the view camera's local position; PositionViewCamera adds it to the
        // piece's position.
        cameraOffset = viewCamera.transform.localPosition;
        furnitureData = data as FurnitureData;
        
        if (furnitureData.pickedUp)
        {
            PickUp();
        }
        else if(anchor != null)
        {
            window = anchor.window;
            transform.position = anchor.AnchoredPosition(anchorSize);
            transform.rotation = anchor.AnchoredRotation();
            anchor.SetOccupied(this);
        }
        
    }

    protected override void Awake()
    {
        base.Awake();
        InstantiateMaterials();

        defaultRotation = transform.rotation;
    }
    public override void SaveObj()
    {
        SaveLoad.gameState.furnitureData.Add(furnitureData);
    }

    public List<Placeable> Placeables()
    {
        return Placeable.AllPlaceables().Where(x => x.furniture == this).ToList();
    }

    public override void FocusableUpdate()
    {
        base.FocusableUpdate();

        Color tint = (ViewControl.viewControl.IsClickable(this) && FocusController.mouseOverFurniture == this && FocusController.viewFocus != this) ? Constants.hoverTint : Color.white;

        if (ViewControl.viewControl.IsClickable(this) && pickedUpFurniture == null && FocusController.mouseOverPlaceable == null && FocusController.mouseOverFurniture == this && Input.GetMouseButtonDown(0) &&
            !Clicker.ClickThisFrame() && ViewControl.viewControl.MouseClear() && !ViewControl.viewControl.APopUpIsOpen())
        {
            // Marks the click as used so other handlers this frame ignore it.
            Clicker.SetClickThisFrame();
            FocusController.ChangeViewToFocusOn(this);
        }

        // Pieces with movement type none never follow the cursor and never claim anchors here.
        if (movementType != Anchor.movementTypes.none)
        {
            if (saveData.pickedUp)
            {
                Vector3 position;
                Quaternion rotation;
                // The 150 is the snap radius in screen pixels.
                Anchor snapAnchor = Anchor.TrySnapToAnchor(Clicker.worldPos + pickupOffset, 150f, movementType, anchorSize);
                if (TitleScreenView.titleScreenView.IsOpen())
                {
                    // While the title screen is open, a carried piece is parked far out of view.
                    position = Vector3.one * -100;
                    rotation = transform.rotation;
                }
                else if (snapAnchor != null && !ViewControl.viewControl.APopUpIsOpen())
                {
                    if (Input.GetMouseButtonDown(0) && !Clicker.ClickThisFrame() && ViewControl.viewControl.MouseClear())
                    {
                        // SetDown itself does not call SetOccupied; the placed branch below claims
                        // the anchor's cells.
                        anchor = snapAnchor;
                        SetDown();
                        Clicker.SetClickThisFrame();
                        SaveLoad.Save();
                    }
                    position = snapAnchor.AnchoredPosition(anchorSize);
                    rotation = snapAnchor.AnchoredRotation();
                }
                else
                {
                    // No anchor in reach: the piece turns red and hangs in front of the cursor,
                    // pushed ROOM_VIEW_FORWARD along the camera's view direction.
                    tint = Color.red;
                    position = Clicker.worldPos + Camera.main.transform.forward.normalized * Constants.ROOM_VIEW_FORWARD + pickupOffset;
                    rotation = defaultRotation;
                }

                transform.position = position;
                transform.rotation = rotation;
            }
            else if (anchor != null)
            {
                // Re-placed and re-claimed every frame, reading the anchor's posHere each time.
                transform.position = anchor.AnchoredPosition(anchorSize);
                transform.rotation = anchor.AnchoredRotation();
                anchor.SetOccupied(this);
                
            }
        }
        
        SetMaterialsPlacementTint(tint);
        

        PositionViewCamera();
    }

    protected virtual void UpdateVisualsFromState()
    {

    }

    public virtual void PickUp()
    {
        // The pickup sound plays only when the piece leaves an anchor.
        if (anchor != null)
        {
            pickupSounds.Play(1f);
        }
        
        saveData.pickedUp = true;
        pickedUpFurniture = this;

        if (anchor != null)
        {
            // Frees the cells so TrySnapToAnchor and CanFitOccupierHere can offer this spot again,
            // including to this same piece.
            anchor.Unoccupy();
        }
    }

    public void Drop()
    {
        // Only an anchor in the room being viewed counts; a missing anchor or one in another room
        // sends the piece to the inventory.
        if (anchor != null && anchor.roomID == RoomControl.currentRoom.id)
        {
            SetDown();
        }
        else
        {
            Stash();
        }
    }

    public void SetDown()
    {
        placementSounds.Play(1.5f);
        furnitureData.pickedUp = false;
        pickedUpFurniture = null;
        // window is updated before the loop, so each plant resting on this piece measures light
        // against the new one.
        window = anchor.window;

        foreach(Placeable p in Placeables())
        {
            if(p is PlantAndPot)
            {
                (p as PlantAndPot).DetectAndSetLightAmount(this);
            }
        }

        SaveLoad.Save();
    }

    public virtual void Stash()
    {
        if (anchor != null)
        {
            anchor.Unoccupy();
        }

        // Items resting on the piece go to the inventory before the piece itself.
        foreach (Placeable placeable in Placeables())
        {
            Inventory.inventory.AddToInventory(placeable);
        }

        Inventory.inventory.AddToInventory(this);
        SaveLoad.Save();

    }

    protected override void OnClick(object sender, EventArgs e)
    {
    }

    public virtual void PositionViewCamera()
    {
        // Keeps the view camera at the captured offset from the piece, pulled back
        // ROOM_VIEW_FORWARD along world -Z.
        viewCamera.transform.position = transform.position + cameraOffset - Vector3.forward * Constants.ROOM_VIEW_FORWARD;
    }

    public void SetVisualFloatZero(float val)
    {
        furnitureData.visualFloatZero = val;
        UpdateVisualsFromState();
    }

    protected override void OnEnable()
    {
        // The Contains check keeps a re-enabled piece from being listed twice.
        if(!allFurniture.Contains(this))
        {
            allFurniture.Add(this);
        }
        
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        allFurniture.Remove(this);
        base.OnDisable();
    }

    /// <summary>
    /// Subclasses override these to turn on extra controls; the base answers no for each.
    /// </summary>
    public virtual bool UseVisualFloatZeroUI(out string name, out AudioClip clip)
    {
        name = "";
        clip = null;
        return false;
    }

    public virtual bool UseVisualBoolZeroUI(out string name, out List<AudioClip> clips)
    {
        name = "";
        clips = null;
        return false;
    }
    public virtual bool UsePrimaryColorUI()
    {
        return false;
    }
    public virtual bool UseSecondaryColorUI()
    {
        return false;
    }
    public virtual bool UseRerollUI()
    {
        return false;
    }

    

    


    private void OnDestroy()
    {
        // Destroys every material registered in materials when the piece goes away.
        foreach(int materialId in materials.Keys)
        {
            Destroy(materials[materialId]);
        }
    }
}
