/*
 * Chooses which of the three main views to show from the focus type, and answers per-frame
 * questions about mouse input for those views. MouseClear casts a UI ray at the mouse position
 * against four canvases and caches the answer until LateUpdate resets it. IsClickable sends
 * focusables to the active view's own rule unless a popup or the placeable view blocks them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewControl : MonoBehaviour
{
    private static ViewControl _viewControl;

    public static ViewControl viewControl
    {
        get
        {
            if (_viewControl == null)
            {
                _viewControl = FindObjectOfType<ViewControl>();
            }
            return _viewControl;
        }
    }

    public View placeableView, furnitureView, roomView;

    [HideInInspector]
    public View activeView;

    void Awake()
    {
        ShopItemButton[] buttons = GetComponentsInChildren<ShopItemButton>(true);
        foreach(ShopItemButton button in buttons)
        {
            button.AssignImage();
        }
    }

    public void SetActiveView()
    {
        // Placeable is checked before Furniture, so a focus that is both is handled as a
        // placeable; null focus falls through to the room view.
        if (FocusController.viewFocus is Placeable)
        {
            activeView = placeableView;
        } else if (FocusController.viewFocus is Furniture)
        {
            activeView = furnitureView;
        } else
        {
            activeView = roomView;
        }

        View[] allViews = new View[]  { PlaceableView.placeableView, RoomView.roomView, FurnitureView.furnitureView };

        // Only the active view is revealed, the other two are hidden, and each is toggled only
        // when its state differs.
        foreach (View theView in allViews)
        {
            if (theView == activeView)
            {
                if (!theView.IsOpen()) { theView.Reveal(); }
            }
            else
            {
                if (theView.IsOpen()) { theView.Hide(); }
            }
        }
    }

    bool checkedMouseClearThisFrame;
    bool mouseClearThisFrame;
    void LateUpdate()
    {
        // Resets the cache at the end of the frame so the first MouseClear call in the next frame
        // casts again.
        checkedMouseClearThisFrame = false;
    }

    public bool MouseClear() // don't want to clear mouse for a gui page below the top layer
    {
        if (checkedMouseClearThisFrame)
        {
            return mouseClearThisFrame;
        }
        checkedMouseClearThisFrame = true;

        // An active, top-level canvas blocks the mouse.
        mouseClearThisFrame = CanvasClearThisFrame(activeView.canvas) &&
            CanvasClearThisFrame(HUD.hUD.canvas) &&
            CanvasClearThisFrame(StatusButtonControl.statusButtonControl.canvas) &&
            CanvasClearThisFrame(ChangeRoomView.crView.canvas);
        return mouseClearThisFrame;
    }


    public bool IsClickable(Focusable focusable)
    {
        if (APopUpIsOpen()){
            return false;
        }

        // No focusable can be clicked while the placeable view is active.
        if (placeableView == activeView)
        {
            return false;
        }
        if (furnitureView == activeView)
        {
            return furnitureView.IsClickable(focusable);
        }
        return roomView.IsClickable(focusable);
    }

    public bool CanvasClearThisFrame(Canvas canvas)
    {
        GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();
        PointerEventData ped = new PointerEventData(null);
        ped.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        gr.Raycast(ped, results);
        // Any UI element hit under the mouse counts as blocking.
        return results.Count < 1;
    }

    public bool APopUpIsOpen()
    {
        foreach(View view in View.AllViews())
        {
            // Checks only views in the enabled registry.
            if (view.isPopup && view.IsOpen())
            {
                return true;
            }
        }
        return false;
    }
}

public class WarningStatusButton : StatusButton
{
}
