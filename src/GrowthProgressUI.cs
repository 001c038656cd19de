/*
 * Feeds the progress bar the focused plant's growth-stage progress, and shows it only while that
 * plant can grow.
 */
using UnityEngine;

public class GrowthProgressUI : ProgressBar
{
    protected override float GetProgress()
    {
        return (float) FocusController.viewPlantAndPot.plantAndPotData.growthStageProgress;
    }

    protected override object CantBeNull()
    {
        return FocusController.viewPlantAndPot;
    }

    protected override bool GetActive()
    {
        return FocusController.viewPlantAndPot.CanGrow();
    }
}
