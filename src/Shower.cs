using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The bathroom tub (fixed furniture -12); its visualBoolZero toggle runs the shower, which makes
/// the bathroom steamy.
/// </summary>
public class Shower : Furniture
{
    public static bool showerOn;
    public static bool steamyBathroom;

    public List<AudioClip> toggleClips = new List<AudioClip>();

    /// <summary>
    /// Reads the shower from the saved tub record, for when the tub is not loaded.
    /// </summary>
    public static void CheckSteamyBathroom()
    {
        showerOn = SaveLoad.gameState.furnitureData.First(x => x.id == -12).visualBoolZero;
        steamyBathroom = showerOn;
    }

    public override void FocusableUpdate()
    {
        base.FocusableUpdate();
        showerOn = furnitureData.visualBoolZero;
        steamyBathroom = showerOn;
    }

    public override bool UseVisualBoolZeroUI(out string name, out List<AudioClip> clips)
    {
        name = "Shower";
        clips = toggleClips;
        return true;
    }
}
