/*
 * Raises the clicked event through OnClick and exposes a public mouse-over flag that LateUpdate
 * resets each frame, so it only holds if it is set again during that frame.
 */
using System;
using UnityEngine;

public class ClickDetector3D : MonoBehaviour{

    public event EventHandler clicked;

    public bool mouseOverThisFrame;

    int _mouseOver;
    int _plantCollision;

    void Update(){
        _mouseOver--;
        _plantCollision--;
    }

    public virtual void OnClick(EventArgs e){
        // The null-conditional call skips raising the event when there are no subscribers.
        clicked?.Invoke(this, e);
    }

    public bool MouseOver(){
        return mouseOverThisFrame;
    }

    void LateUpdate(){
        mouseOverThisFrame = false;
    }
}
