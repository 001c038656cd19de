/*
 * Base class for UI screens that tracks enabled views in a static list, caches its canvas and data
 * buttons, and handles show/hide.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class View : MonoBehaviour
{
    /// <summary>
    /// Holds only views whose components are enabled, because OnEnable adds them and OnDisable
    /// removes them.
    /// </summary>
    static List<View> allViews = new List<View>();
    public static List<View> AllViews()
    {
        return allViews;
    }

    protected virtual void OnEnable()
    {
        allViews.Add(this);
    }

    protected virtual void OnDisable()
    {
        allViews.Remove(this);
    }

    public bool IsOpen()
    {
        // Open means the view's own GameObject is active, whatever its parents are doing.
        return gameObject.activeSelf;
    }

    public Canvas canvas;
    List<UIDataButton> dataButtons;
    public float revealTime;
    public bool isPopup;
    public bool hideOnStart;
    protected virtual void Awake()
    {
        canvas = GetComponent<Canvas>();
        // Data buttons are collected once, including inactive children, so hidden buttons still
        // get updated.
        dataButtons = GetComponentsInChildren<UIDataButton>(true).ToList();
        if (hideOnStart)
        {
            Hide();
        }
    }

    public virtual bool IsClickable(Focusable f)
    {
        return false;
    }

    public bool IsActiveView()
    {
        return ViewControl.viewControl.activeView == this;
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Reveal()
    {
        revealTime = Time.time;
        gameObject.SetActive(true);
    }

    public void UpdateDataButtons()
    {
        // Covers calls that arrive before Awake has run.
        if (dataButtons == null)
        {
            dataButtons = GetComponentsInChildren<UIDataButton>(true).ToList();
        }
        foreach (UIDataButton button in dataButtons)
        {
            button.OnUpdate(FocusController.viewFocus.saveData);
        }
    }

}
