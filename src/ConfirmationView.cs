/*
 * Shared confirmation popup. Reveal stores the message, the yes and no callbacks and the layout
 * choice, and Confirm or Deny hides the popup and runs the matching stored callback. Only the
 * latest Reveal's callbacks are kept, so calling Reveal again before an answer replaces the
 * pending ones.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationView : View
{
    private static ConfirmationView _confirmationView;
    public static ConfirmationView confirmationView
    {
        get
        {
            if (_confirmationView == null)
            {
                _confirmationView = FindObjectOfType<ConfirmationView>();
            }
            return _confirmationView;
        }
    }

    public TextMeshProUGUI confirmationText;
    public TextMeshProUGUI noText;
    public TextMeshProUGUI yesText;
    private System.Action callbackYes;
    private System.Action callbackNo;
    private bool revealNo = false;
    public RectTransform popup;
    public RectTransform smallPopupSize;
    public RectTransform largePopupSize;

    protected override void Awake()
    {
        _confirmationView = this;
        base.Awake();
    }

    public void Reveal(string message, System.Action callbackY, System.Action callbackN, bool _revealNo = false, bool large = false)
    {
        confirmationText.text = message;
        callbackYes = callbackY;
        callbackNo = callbackN;
        revealNo = _revealNo;
        // In single-button mode the no button is relabelled OK and the yes button's parent is
        // hidden, so dismissing always goes through Deny and callbackNo.
        if (!revealNo)
        {
            noText.text = "OK";
            yesText.transform.parent.gameObject.SetActive(false);
        }
        else{
            noText.text = "No";
            yesText.transform.parent.gameObject.SetActive(true);
        }

        // The popup size is copied from one of two reference rects instead of being hard-coded.
        popup.sizeDelta = large ? largePopupSize.sizeDelta : smallPopupSize.sizeDelta;
        Reveal();
    }

    public void Confirm()
    {
        Clicker.SetClickThisFrame();
        // Hide runs before the callback, so a callback that calls Reveal again opens a new popup
        // that is not immediately hidden.
        Hide();
        if (callbackYes != null){
            callbackYes();
        }
    }

    public void Deny()
    {
        Clicker.SetClickThisFrame();
        Hide();
        if (callbackNo != null){
            callbackNo();
        }
    }
}
