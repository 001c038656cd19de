/*
 * When a plant has a prize waiting, a click collects it, plays the prize animation at the button
 * and adds the leaves and blossoms, then saves. For anything else the click is handed to the
 * focusable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button over one focusable showing its status; StatusButtonControl makes, places and fills it.
/// </summary>
[RequireComponent(typeof(Button))]
public class StatusButton : MonoBehaviour
{
    public Focusable focusable;
    public Focusable.status status;
    public Image icon;
    public TextMeshProUGUI text;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        PlantAndPot plantAndPot = focusable as PlantAndPot;
        // A plant with a prize waiting takes this path whatever status the button shows.
        if (plantAndPot != null && plantAndPot.prizeAvailable)
        {
            int leaves, blossoms;
            plantAndPot.CollectPrize(out leaves, out blossoms);
            StatusButtonControl.CreatePrizeCollectAnimation(transform.position, leaves, blossoms);
            StatusButtonControl.AddMoneyThenSave(leaves, blossoms);
        }
        else
        {
            focusable.OnStatusButtonFocusClick();
        }
        // Runs after either branch, so each click on a status button is reported to Clicker for
        // this frame.
        Clicker.SetClickThisFrame();
    }
}
