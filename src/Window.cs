/*
 * Window furniture whose open state, held in furnitureData, shows either a light ray or boards and
 * enables or hides its anchors. Opening or closing also calls PlantAndPot.RecalculateLight. The
 * lower pane slides between its starting height and just below the upper pane according to
 * visualFloatZero, a 0..1 slider offered only on open windows other than the skylight. Enabled
 * windows register in a static list, from which the first left window and the first right window
 * are looked up and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;

public class Window : Furniture
{
    public GameObject lightRay;
    public GameObject boards;
    public GameObject lowerPane;
    public GameObject upperPane;

    public List<Anchor> furnitureAnchors;
    float lowerPaneOriginalY;

    public bool onLeft;
    public static List<Window> allWindows = new List<Window>();

    protected override void Awake()
    {
        base.Awake();
        // Records the pane's starting world height once; visualFloatZero 0 puts the pane back
        // here.
        lowerPaneOriginalY = lowerPane.transform.position.y;
    }

    protected override void OnEnable()
    {
        // The contains check keeps a window from being listed twice.
        if(!allWindows.Contains(this)) allWindows.Add(this);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        allWindows.Remove(this);
        base.OnDisable();
    }

    public override void LoadObj(SaveData data)
    {
        base.LoadObj(data);

        // Puts loaded windows into allFurniture without adding a window that is already listed.
        if(!allFurniture.Contains(this)) allFurniture.Add(this);
    }

    public override void FocusableUpdate()
    {
        base.FocusableUpdate();
        lightRay.SetActive(furnitureData.open);
        boards.SetActive(!furnitureData.open);
        
        // The pane height is recomputed every frame from the slider; 0.5 puts it midway between
        // its start and 0.25 below the upper pane.
        lowerPane.transform.position = new Vector3(lowerPane.transform.position.x, Mathf.Lerp(lowerPaneOriginalY, upperPane.transform.position.y - 0.25f, furnitureData.visualFloatZero), lowerPane.transform.position.z);
        
        foreach (var anchor in furnitureAnchors)
        {
            // Closed windows hide both their furniture anchors and their plant anchors.
            anchor.gameObject.SetActive(furnitureData.open);            
        }
        foreach (var anchor in plantAnchors)
        {
            anchor.gameObject.SetActive(furnitureData.open);            
        }

    }

    public void CloseAnimation()
    {
        Open(false);
    }

    public void OpenAnimation()
    {
        Open(true);
    }

    public void Open(bool val)
    {
        furnitureData.open = val;
        lightRay.SetActive(furnitureData.open);
        boards.SetActive(!furnitureData.open);
        PlantAndPot.RecalculateLight();
    }

    public override void PositionViewCamera()
    {
 
    }

    public override bool UseVisualFloatZeroUI(out string name, out AudioClip clip)
    {
        clip = null;

        if (furnitureData.open && title != "Skylight")
        {
            name = "Open Pane";
            return true;
        }

        name = "";
        return false;
    }

    public bool OpenedAndPaneUp()
    {
        // Any visualFloatZero above 0 counts as raised, however slight.
        return furnitureData.open && furnitureData.visualFloatZero > 0;
    }


    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(new Vector3(lowerPane.transform.position.x, lowerPaneOriginalY, lowerPane.transform.position.z), 1f);

    }

    private static Window _leftWindow;
    public static Window LeftWindow()
    {
        if (_leftWindow == null)
        {
            // The result is cached once found. If none is found, the lookup repeats on the next
            // call, and a destroyed cached window compares equal to null, so it is looked up
            // again.
            _leftWindow = allWindows.Where(x => x.onLeft).FirstOrDefault();
        }

        return _leftWindow;

    }
    
    private static Window _rightWindow;

    public static Window RightWindow()
    {
        if (_rightWindow == null)
        {
            _rightWindow = allWindows.Where(x => !x.onLeft).FirstOrDefault();
        }

        return _rightWindow;
    }
}
