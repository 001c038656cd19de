/*
 * A Focusable item that either rests on a furniture anchor or is carried by the mouse. Its
 * furniture and anchor links are stored as ids in placeableData and resolved on read, so the
 * cached objects are looked up again whenever the saved ids change. PlacementPosition snaps a
 * carried item to the nearest plant anchor, or floats it red-tinted in front of the cursor. On a
 * free click it places the item through SetDown, and it returns the tint to draw with. PickUp
 * marks the item carried and frees its anchor. Drop returns it to that anchor when the furniture
 * is in the current room, or else sends it to inventory. Stash clears both ids and sends it to
 * inventory.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Placeable : Focusable
{
    /// <summary>
    /// Set by PickUp and cleared by SetDown, so it tracks one carried item at a time.
    /// </summary>
    public static Placeable pickedUpPlaceable;
    private Furniture _furniture;
    public Furniture furniture
    {
        // The cache is refreshed through Furniture.FindFurniture whenever it is null or its objId
        // no longer matches the saved furnitureId, so code that only changes the id, such as Stash
        // setting -1, is honoured on the next read.
        get
        {
            // Bit of logic to take into account that we may only have the 
            // furnitureId if the furniture was dropped to a static furnituree
            if (_furniture == null || _furniture.objId != placeableData.furnitureId)
            {
                _furniture = Furniture.FindFurniture(placeableData.furnitureId);
            }
            return _furniture;
        } 
        set
        {
            // The value must be non-null, since its objId is copied into the save data.
            _furniture = value;
            placeableData.furnitureId = _furniture.objId;
        }
    }
    private Anchor _furnitureAnchor;
    public Anchor furnitureAnchor
    {
        // Returns null when no furniture resolves; otherwise it searches that furniture's
        // plantAnchors for the saved anchor id, and gives null if none matches.
        get
        {
            if (furniture == null)
            {
                return null;
            }
            if (_furnitureAnchor == null || _furnitureAnchor.objId != placeableData.furnitureAnchorId)
            {
                _furnitureAnchor = furniture.plantAnchors.FirstOrDefault(x => x.objId == placeableData.furnitureAnchorId);
            }
            return _furnitureAnchor;
        } 
        set
        {
            _furnitureAnchor = value;
            placeableData.furnitureAnchorId = _furnitureAnchor.objId;
        }
    }

    public PlaceableData placeableData
    {
        // The as cast yields null when saveData is not a PlaceableData.
        get { return saveData as PlaceableData; }
    }


    public RandomAudioClip placementSounds;
    public RandomAudioClip pickupSounds;

    /// <summary>
    /// Entries are added in OnEnable and removed in OnDisable, so the list holds enabled instances
    /// only; AllPlaceables hands out this list itself, not a copy.
    /// </summary>
    private static List<Placeable> allPlaceables = new List<Placeable>();

    public static List<Placeable> AllPlaceables()
    {
        return allPlaceables;
    }

    #region Unity Methods
    protected override void OnEnable()
    {
        allPlaceables.Add(this);
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        allPlaceables.Remove(this);
        base.OnDisable();
    }
    #endregion

    public Color PlacementPosition()
    {
        // The hover tint applies only when the item is clickable, under the mouse,
        // FocusController's hovered placeable and not already the view focus.
        Color finalColor = ViewControl.viewControl.IsClickable(this)
                            && clickDetector.MouseOver()
                            && FocusController.mouseOverPlaceable == this
                            && FocusController.viewFocus != this ? Constants.hoverTint : Color.white;

        Vector3 finalPosition;
        if (saveData.pickedUp)
        {
            // swap out the pickedUp object in inventory for the anchored future position
            Anchor anchor = Anchor.TrySnapToAnchor(Clicker.worldPos, 100f, Anchor.movementTypes.plant, anchorSize);
            // While the title screen is open, the carried item is parked far out of view at (-100,
            // -100, -100).
            if (TitleScreenView.titleScreenView.IsOpen())
            {
                finalPosition = Vector3.one * -100;
            }
            else if (anchor != null)
            {
                // re-home if snapping to new anchor
                if (Input.GetMouseButtonDown(0) && !Clicker.ClickThisFrame() && ViewControl.viewControl.MouseClear())
                {
                    furniture = anchor.furniture;
                    furnitureAnchor = anchor;
                    SetDown();
                    SaveLoad.Save();
                    Clicker.SetClickThisFrame();
                }
                finalPosition = anchor.AnchoredPosition(anchorSize);
            }
            else
            {
                // With no anchor within range, the item sits ROOM_VIEW_FORWARD along the camera's
                // forward from the cursor's world point and is tinted red.
                finalPosition = Clicker.worldPos + Camera.main.transform.forward.normalized * Constants.ROOM_VIEW_FORWARD;
                finalColor = Color.red;
            }
            transform.position = finalPosition;
        }
        else if (furnitureAnchor != null)
        {
            // An item that is not carried is kept pinned to its anchor's position.
            transform.position = furnitureAnchor.AnchoredPosition(anchorSize);
        }

        // Set the rotation according to the furniture anchor
        if (furnitureAnchor != null)
        {
            // Rotation follows the anchor even while the item is carried.
            transform.forward = furnitureAnchor.transform.forward;
        }

        return finalColor;
    }

    public virtual void PickUp()
    {
        // The sound plays only when the item sits on an anchor of hard furniture; a non-null
        // anchor implies the furniture resolved, because the anchor getter returns null otherwise.
        if (furnitureAnchor != null && furniture.isHard) { pickupSounds.Play(1.3f); }
        saveData.pickedUp = true;
        pickedUpPlaceable = this; // Claim to being the pickedUpPlaceable
        if (furnitureAnchor != null)
        {
            // Only the anchor's occupancy is released; the saved ids stay, so Drop can send the
            // item back here.
            furnitureAnchor.Unoccupy();
        }
    }

    public virtual void Drop()
    {
        // if furniture is in this room move back to it, else stow it away
        if (furniture != null && furnitureAnchor != null 
          && furniture.furnitureData.roomID == RoomControl.currentRoom.id)
        {
            transform.position = furnitureAnchor.AnchoredPosition(anchorSize);
            SetDown();
        }
        else
        {
            Inventory.inventory.AddToInventory(this);
        }
        SaveLoad.Save();
    }
    
    public virtual void SetDown()
    {
        // Claims this frame's click so that the same press is not handled again as a pick-up.
        Clicker.SetClickThisFrame();
        saveData.pickedUp = false;
        pickedUpPlaceable = null;
        if (furnitureAnchor != null)
        {
            furnitureAnchor.SetOccupied(this);
        }
        if (furniture.isHard) {placementSounds.Play(1.3f);}
    }

    public virtual void Stash()
    {
        // The anchor is released before the ids are cleared, because after they become -1 the
        // getter can no longer find it.
        if (furnitureAnchor != null) { furnitureAnchor.Unoccupy(); }
        placeableData.furnitureAnchorId = -1;
        placeableData.furnitureId = -1;
        Inventory.inventory.AddToInventory(this);
        SaveLoad.Save();
    }

    public bool PickedUpOrFurnPickedUp()
    {
        // True when this item or the furniture it rests on is being carried.
        return saveData.pickedUp || (furniture != null && furniture.saveData.pickedUp);
    }

}
