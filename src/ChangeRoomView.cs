/*
 * Room-switching popup. Every frame it shows the bathroom button only while room 1 is unlocked.
 * Both switch handlers register the click for this frame and then ask the room controller to
 * change rooms.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChangeRoomView : View
{
    private static ChangeRoomView _crView;
    public static ChangeRoomView crView 
    {
        get {
            if (_crView == null) {
                _crView = FindObjectOfType<ChangeRoomView>();
            }
            return _crView;
        }
    }

    public GameObject bathroomButton;

    protected override void Awake()
    {
        _crView = this;
        base.Awake();
    }

    void Update()
    {
        // This is checked every frame, so the button appears as soon as room 1 becomes unlocked.
        bathroomButton.SetActive(RoomControl.RoomUnlocked(1));
    }

    public override void Reveal()
    {
        base.Reveal();
    }

    public void NextRoom()
    {
        Clicker.SetClickThisFrame();
        // Toggles between rooms 0 and 1: from room 0 it goes to 1, and from any other id it goes
        // to 0. Unlike SwitchToRoom, this leaves the view open.
        RoomControl.roomController.SwitchToRoom(SaveLoad.gameState.generalData.roomID == 0 ? 1 : 0);
    }

    public void SwitchToRoom(int id)
    {
        Clicker.SetClickThisFrame();
        RoomControl.roomController.SwitchToRoom(id);
        Hide();
    }
}
