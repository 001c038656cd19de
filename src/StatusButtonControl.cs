using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps one status button on its canvas over each focusable that has a status to show, and acts
/// on every plant's prize or watering at once.
/// </summary>
public class StatusButtonControl : MonoBehaviour
{
    private static StatusButtonControl _statusButtonControl;

    /// <summary>
    /// This is a lazy singleton, found with FindObjectOfType on first use. The static animation
    /// helper depends on it for its canvas.
    /// </summary>
    public static StatusButtonControl statusButtonControl
    {
        get
        {
            if (_statusButtonControl == null)
            {
                _statusButtonControl = FindObjectOfType<StatusButtonControl>();
            }
            return _statusButtonControl;
        }
    }

    public Canvas canvas;
    public StatusButton statusButtonPrefab;
    public StatusButton warningStatusButtonPrefab;
    // One icon for each Focusable.status, in the enum's order.
    public List<Sprite> statusIcons;
    public List<StatusButton> allButtons = new List<StatusButton>();

    /// <summary>
    /// Scans every plant on each read; nothing is cached.
    /// </summary>
    public bool thereArePrizes
    {
        get { return PlantAndPot.AllPlantAndPots().Any(x => x.prizeAvailable); }
    }

    public bool thereAreWater
    {
        get { return PlantAndPot.AllPlantAndPots().Any(x => x.NeedsWatering()); }
    }

    void Update()
    {
        List<StatusButton> shownButtons = new List<StatusButton>();
        foreach (Focusable focusable in Focusable.All())
        {
            string text;
            bool noShow;
            Focusable.status status = focusable.GetStatus(out text, out noShow);
            if (status == Focusable.status.none || noShow || focusable.HideStatus())
            {
                continue;
            }

            // A button is remade when its focusable's status changes, so it comes from the right prefab.
            StatusButton button = allButtons.Find(x => x.focusable == focusable && x.status == status);
            if (button == null)
            {
                // Only a new button picks its prefab. The lookup keys on status, so a status
                // change leaves the old button unmatched and makes a new one.
                button = Instantiate(status == Focusable.status.warning ? warningStatusButtonPrefab : statusButtonPrefab, canvas.transform);
                button.focusable = focusable;
                button.status = status;
            }
            // The enum's int value indexes statusIcons, so a status beyond the list's end throws.
            button.icon.sprite = statusIcons[(int)status];
            button.text.text = text;
            // Moved every frame, because the camera or the focusable may have moved since the last
            // one.
            button.transform.position = Camera.main.WorldToScreenPoint(focusable.StatusButtonPosition());
            shownButtons.Add(button);
        }

        // Also drops the buttons a load took out of allButtons.
        foreach (StatusButton button in canvas.GetComponentsInChildren<StatusButton>())
        {
            if (!shownButtons.Contains(button))
            {
                Destroy(button.gameObject);
            }
        }
        // Only buttons shown this frame stay tracked, and the rest were destroyed just above.
        allButtons = shownButtons;
    }

    public void CollectAllPrizes()
    {
        // Totals are summed so money is added and saved once, not once per plant.
        int allLeaves = 0, allBlossoms = 0;
        foreach (PlantAndPot plantAndPot in PlantAndPot.AllPlantAndPots())
        {
            if (plantAndPot.prizeAvailable)
            {
                int leaves, blossoms;
                plantAndPot.CollectPrize(out leaves, out blossoms);
                // The plant's world position is turned into a screen point, the same as the
                // buttons use, so the animation starts where its button sits.
                CreatePrizeCollectAnimation(Camera.main.WorldToScreenPoint(plantAndPot.StatusButtonPosition()), leaves, blossoms);
                allLeaves += leaves;
                allBlossoms += blossoms;
            }
        }
        AddMoneyThenSave(allLeaves, allBlossoms);
    }

    public void WaterAllPlants()
    {
        foreach (PlantAndPot plantAndPot in PlantAndPot.AllPlantAndPots())
        {
            if (plantAndPot.NeedsWatering())
            {
                // Watering here means bumping the growth stage of each plant that needs it. Plants
                // that don't need water are left alone.
                plantAndPot.BumpGrowthStage();
            }
        }
        SaveLoad.Save();
    }

    public static void CreatePrizeCollectAnimation(Vector3 position, int leaves, int blossoms)
    {
        // Any leaves pick the leaf animation, so a prize of 3 leaves and 2 blossoms shows only the
        // leaf one. Each call plays the prize sound once.
        GameObject prefab = leaves > 0 ? PlaceableView.placeableView.leafPrizeAnimationPrefab : PlaceableView.placeableView.blossomPrizeAnimationPrefab;
        // The animation object is destroyed one second after it is made.
        Destroy(Instantiate(prefab, position, Quaternion.identity, statusButtonControl.canvas.transform), 1f);
        PrizeCollectAudio.audioSource.Play();
    }

    public static void AddMoneyThenSave(int leaves, int blossoms)
    {
        // Both balances are added before the single save, so the saved state holds both.
        SaveLoad.gameState.generalData.leaves += leaves;
        SaveLoad.gameState.generalData.blossoms += blossoms;
        SaveLoad.Save();
    }
}
