/*
 * Keeps a registry of enabled snap points that furniture and plants are placed on, linked into a
 * grid through their right, left, top and bottom neighbours. A carried object asks TrySnapToAnchor
 * for the nearest free point of its movement type within a screen-pixel radius, then reads
 * AnchoredPosition and AnchoredRotation to sit there. A placed object claims a rectangle of points
 * with SetOccupied, walking right for its width and down for its height, and releases them with
 * Unoccupy; CanFitOccupierHere runs the same walk to test the fit first. FocusableUpdate shows a
 * point's meshes only while an object it could take is being carried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Anchor : Focusable
{
    public enum movementTypes
    {
        none,
        furnitureHorizontal,
        furnitureVertical,
        plant
    }

    /// <summary>
    /// Filled in OnEnable and emptied in OnDisable, so FindAnchor and TrySnapToAnchor only see
    /// anchors that are currently enabled.
    /// </summary>
    private static List<Anchor> allAnchors = new List<Anchor>();
    public static List<Anchor> AllAnchors()
    {
        return allAnchors;
    }

    public movementTypes movementType;
    public Transform posHere;
    public Window window;
    public Furniture furniture;
    public Anchor rightAnchor, leftAnchor, topAnchor, bottomAnchor;

    public bool isCold;
    public bool cramped;

    public int roomID;
    

    /// <summary>
    /// True exactly when occupiedBy is set; every cell of a multi-cell span holds the same
    /// occupant, so each of them reports occupied.
    /// </summary>
    public bool occupied
    {
      get => occupiedBy != null;
    }
    public Focusable occupiedBy;
    /// <summary>
    /// Set by AnchoredPosition to the far corner of the last fitted span and drawn as a red gizmo
    /// line.
    /// </summary>
    private GameObject furthestTEST;
    public static Anchor FindAnchor(int id, movementTypes movementType)
    {
        // Returns the first enabled anchor whose objId and movement type both match, or null when
        // none does.
        return AllAnchors().FirstOrDefault(x => x.objId == id && x.movementType == movementType);
    }
    public static Anchor TrySnapToAnchor(Vector3 worldPt, float snapDistance, movementTypes movementType, Vector2Int size)
    {
        // Distances are compared in screen pixels, so the snap radius stays the same on screen
        // whatever the camera distance. Occupied anchors are filtered out before the loop.
        Vector2 screenPt = Camera.main.WorldToScreenPoint(worldPt);
        float closestDist = Mathf.Infinity;
        Anchor closest = null;
        foreach (Anchor anchor in AllAnchors().Where(x => x.movementType == movementType && !x.occupied))
        {
            Vector2 anchorScreenPt = Camera.main.WorldToScreenPoint(anchor.transform.position);
            float dist = Vector2.Distance(screenPt, anchorScreenPt);
            if (dist < closestDist)
            {
                closestDist = dist;
                closest = anchor;
            }
        }

        // With no free anchor of this type, closest stays null and closestDist stays infinite, so
        // the distance test fails first and the && never reaches closest. The fit test does not
        // ignore occupancy, so a wide object only snaps where every cell of its span is free.
        if(closestDist < snapDistance && closest.CanFitOccupierHere(size, false, out _))
        {
            return closest;
        }
        else
        {
            return null;
        }
    }

    protected override void OnEnable()
    {
        allAnchors.Add(this);
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        allAnchors.Remove(this);
        base.OnDisable();
    }
    protected override void Awake()
    {
        base.Awake();
        InstantiateMaterials();
    }

    public override void SaveObj()
    {

    }

    protected override void OnClick(object sender, EventArgs e)
    {
        
    }

    public override void FocusableUpdate()
    {
        
        base.FocusableUpdate();

        // Plant anchors react to any picked-up Placeable; other anchors only to picked-up
        // furniture of the same movement type. The hover tint marks the anchor under the mouse.
        if(!CheatManager.filmMode && !occupied && !TitleScreenView.titleScreenView.IsOpen() &&
          ((movementType == movementTypes.plant && Placeable.pickedUpPlaceable != null) || (Furniture.pickedUpFurniture != null && Furniture.pickedUpFurniture.movementType == movementType)))
        {
            Color tint = (ViewControl.viewControl.IsClickable(this) && clickDetector.MouseOver()) ? Constants.hoverTint : Color.white;
            SetMeshRendererEnabled(true);
            SetMaterialsPlacementTint(tint);
            
        }
        else
        {
            SetMeshRendererEnabled(false);
        }
    }

    private void SetMeshRendererEnabled(bool val)
    {
        foreach(MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = val;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        if(leftAnchor != null)
        {
            Gizmos.DrawLine(transform.position + Vector3.up * 0.5f, leftAnchor.transform.position);
        }
        if(rightAnchor != null)
        {
            Gizmos.DrawLine(transform.position - Vector3.up * 0.5f, rightAnchor.transform.position);
        }
        if(bottomAnchor != null)
        {
            Gizmos.DrawLine(transform.position + Vector3.right * 0.5f, bottomAnchor.transform.position);
        }
        if(topAnchor != null)
        {
            Gizmos.DrawLine(transform.position - Vector3.right * 0.5f, topAnchor.transform.position);
        }

        Gizmos.color = Color.red;
        if(furthestTEST != null)
        {
            Gizmos.DrawLine(transform.position, furthestTEST.transform.position);
        }
        
    }

    /// <summary>
    /// Walks right (next) or left along the chain, passing over empty anchors, and returns the
    /// first occupant found, or null when the chain ends.
    /// </summary>
    public Focusable NextOrPrevFocusable(bool next)
    {   
        Anchor currentAnchor;
        if(next)
        {
            currentAnchor = rightAnchor;
        }
        else
        {
            currentAnchor = leftAnchor;
        }

        while(true)
        {
            if (currentAnchor == null)
            {
                return null;
            }

            if (currentAnchor.occupiedBy != null)
            {
                return currentAnchor.occupiedBy;
            }

            if (next)
            {
                currentAnchor = currentAnchor.rightAnchor;
            }
            else
            {
                currentAnchor = currentAnchor.leftAnchor;
            }
        }
    }

    public void SetOccupied(Focusable occ)
    {
        if(occ == null)
        {
            Debug.LogError("Occupied by can't be null.");
        }
        // Expects the whole span to be linked, as CanFitOccupierHere checks; a missing neighbour
        // would throw partway through the walk.
        occupiedBy = occ;
        Vector2Int size = occ.anchorSize;
        Anchor current = this;
        // Each column, this slot's own first, is marked down to the span's height. The same walk is
        // used by Unoccupy and CanFitOccupierHere.
        for(int x = 0; x < size.x; x++)
        {
            if (x > 0)
            {
                current = current.rightAnchor;
                current.occupiedBy = occ;
            }
            Anchor yCurrent = current;

            for(int y = 1; y < size.y; y++)
            {
                yCurrent = yCurrent.bottomAnchor;
                yCurrent.occupiedBy = occ;
            }
        }
    }

    public void Unoccupy()
    {
        if(occupiedBy == null)
        {
            return;
        }

        Anchor current = this;
        // The loop bounds read occupiedBy.anchorSize, which is why occupiedBy on this anchor is
        // cleared only after the walk.
        for (int x = 0; x < occupiedBy.anchorSize.x; x++)
        {
            if (x > 0)
            {
                current = current.rightAnchor;
                current.occupiedBy = null;
            }
            Anchor yCurrent = current;

            for (int y = 1; y < occupiedBy.anchorSize.y; y++)
            {
                yCurrent = yCurrent.bottomAnchor;
                yCurrent.occupiedBy = null;
            }
        }
        occupiedBy = null;
    }

    /// <summary>
    /// Example: size (2,2) fits when this anchor's right neighbour and both their bottom neighbours
    /// exist; the far corner is the right neighbour's bottom one, and the result is the midpoint of
    /// this posHere and that corner's posHere. Occupancy is ignored because the object may already
    /// hold these cells. A size that does not fit falls back to this anchor's own posHere.
    /// </summary>
    public Vector3 AnchoredPosition(Vector2Int size)
    {
        if(CanFitOccupierHere(size, true, out Anchor furthestAnchor))
        {
            furthestTEST = furthestAnchor.gameObject;
            return (posHere.position + furthestAnchor.posHere.position) * 0.5f;
        }
        else
        {
            return posHere.position;
        }
        
    }
    public Quaternion AnchoredRotation()
    {
        return posHere.rotation;
    }

    public bool CanFitOccupierHere(Vector2Int size, bool ignoreOccupied, out Anchor furthestAnchor)
    {
        // Only neighbours are tested; this anchor itself is never checked for occupancy.
        // furthestAnchor ends on the last cell visited, the bottom of the rightmost column. Size
        // (1,1) visits no neighbours and returns true with furthestAnchor as this.
        furthestAnchor = this;
        Anchor current = furthestAnchor;
        for (int x = 0; x < size.x; x++)
        {
            if (x > 0)
            {
                current = current.rightAnchor;
                if (current == null || (!ignoreOccupied && current.occupied))
                {
                    return false;
                }
                furthestAnchor = current;
            }

            Anchor yCurrent = current;
            for (int y = 1; y < size.y; y++)
            {
                yCurrent = yCurrent.bottomAnchor;
                if (yCurrent == null || (!ignoreOccupied && yCurrent.occupied))
                {
                    return false;
                }
                furthestAnchor = yCurrent;
            }
        }
        return true;
    }

    /// <summary>
    /// Anchors are not written to the save, so SaveObj stays empty.
    /// </summary>
    public override bool SaveMe() { return false; }
}
