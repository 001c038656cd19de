/*
 * Drives the edit panel for whichever placeable the focus controller is viewing, switching between
 * plant-and-pot controls and doodad controls. OnNewPlaceableFocused rebuilds the panel for a new
 * focus target, and later edits (color, scale, style, rotation, name) act on that target and then
 * refresh the data buttons. Update hides the canvas in portrait mode and, for plants, rewrites the
 * style label and status panels every frame. Moves, stashes and slider releases save through
 * SaveLoad. The pot-slide sound is timed through potSlideTime and ignorePotSlideSound.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PlaceableView : View
{
    private static PlaceableView _placeableView;

    /// <summary>
    /// Lazy singleton: the first read searches the scene if Awake has not yet stored the instance,
    /// and later reads return the cached one.
    /// </summary>
    public static PlaceableView placeableView
    {
        get
        {
            if (_placeableView == null)
            {
                _placeableView = FindObjectOfType<PlaceableView>();
            }
            return _placeableView;
        }
    }

    public GameObject nextButton;
    public GameObject prevButton;
    public GameObject plantEditPanel;
    public GameObject plantStatusPanel;
    public GameObject spawnPrizeAnimationHere;
    public GameObject extraEditPanel;
    public GameObject doodadEditPanel;
    public List<GameObject> allPlantStatusPanels;
    public GameObject plantWarningPanel;
    public GameObject plantHealthyPanel;

    public GameObject plantLeafPrizeButton;
    public GameObject plantBlossomPrizeButton;
    public GameObject plantInfoPanel;
    public GameObject plantWaterButton;
    public GameObject blossomPrizeAnimationPrefab;
    public GameObject leafPrizeAnimationPrefab;
    public GameObject extraPotColorPanel;
    public GameObject extraExtraPotColorPanel;
    public GameObject subtitlePanel;
    public List<GameObject> extraPotColors;

    public TextMeshProUGUI plantWarningPanelDescription;
    public TextMeshProUGUI plantLeafPrizeButtonCount;
    public TextMeshProUGUI plantBlossomPrizeButtonCount;
    public TextMeshProUGUI subtitleText;

    public Slider rotationSlider;
    public Slider growthDebugSlider;
    public Image plantInfoButtonImage;
    public TextMeshProUGUI backButtonText;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI potStyleText;
    public TextMeshProUGUI plantInfoButtonText;
    /// <summary>
    /// Static so it is shared across instances; it is written by both the growth debug slider and
    /// the rotation slider.
    /// </summary>
    public static float growthTimeDebug;

    public AudioSource stashAudio;
    public AudioSource ceramicSlideAudio;
    public RandomAudioClip recolorAudio;
    public RandomAudioClip snipAudio;
    public RandomAudioClip sizeUpAudio;
    public RandomAudioClip sizeDownAudio;
    List<string> names = new List<string>();

    public GlowingButton plantInfoButton;
    public bool isPlant;
    public Color plantInfoButtonDefaultColor;
    /// <summary>
    /// Time until which the ceramic slide sound keeps playing; starting at -1 keeps it paused until
    /// the first rotation change.
    /// </summary>
    float potSlideTime = -1;
    /// <summary>
    /// Makes the next rotation change skip the slide sound, so setting the slider from code on
    /// focus does not sound like a drag.
    /// </summary>
    bool ignorePotSlideSound;

    protected override void Awake()
    {
        base.Awake();
        _placeableView = this;
    }

    void Update()
    {
        // The whole canvas is off in portrait mode, and the plant refresh below is skipped then
        // too.
        canvas.enabled = !HUD.portraitMode;
        if (this.isPlant && !HUD.portraitMode)
        {
            potStyleText.text = H.UppercaseFirst(FocusController.viewPlantAndPot.plantAndPotData.potStyle.ToString());
            UpdatePlantStatus();
        }

        //Plant slide audio
        if (Time.time < potSlideTime)
        {
            if (!ceramicSlideAudio.isPlaying)
            {
                ceramicSlideAudio.Play();
            }
        }
        else
        {
            ceramicSlideAudio.Pause();
        }
    }

    public void MovePlaceable()
    {
        // The placeable is read before the focus is cleared, since the next line changes what
        // FocusController holds.
        Placeable thisPlaceable = FocusController.viewPlaceable;
        FocusController.ChangeViewToFocusOn(null);
        thisPlaceable.PickUp();
        SaveLoad.Save();
    }

    public void StashPlaceable()
    {
        // A random pitch between 1 and 1.5 varies the repeated stash sound.
        stashAudio.pitch = Random.Range(1f, 1.5f);
        stashAudio.Play();
        Placeable thisPlaceable = FocusController.viewPlaceable;
        FocusController.ChangeViewToFocusOn(null);
        thisPlaceable.Stash();
        SaveLoad.Save();
    }

    public void TryGetPlantInfo()
    {
        if (FocusController.viewPlantAndPot.scanned)
        {
            PlantInfoView.plantInfoView.Reveal(FocusController.viewPlantAndPot);
        }
        else
        {
            ConfirmationView.confirmationView.Reveal("You can't see notes on this plant yet.\nStudy it in the nursery first!", null, null);
        }
    }

    public void NextOrPrevPlaceable(bool next)
    {
        Focusable nextPlaceable = FocusController.viewPlaceable.furnitureAnchor.NextOrPrevFocusable(next);
        // Null means no neighbour in that direction on the anchor, and the view stays on the
        // current target.
        if (nextPlaceable != null)
        {
            FocusController.ChangeViewToFocusOn(nextPlaceable);
        }
    }

    public void OnNewPlaceableFocused()
    {
        isPlant = FocusController.viewFocus is PlantAndPot;

        // A placeable with no furniture anchor cannot offer next/prev navigation, so the focus is
        // dropped and nothing else is set up.
        if (FocusController.viewPlaceable.furnitureAnchor == null)
        {
            FocusController.ChangeViewToFocusOn(null);
            return;
        }
        // Each arrow is shown only when the anchor has a neighbour on that side.
        nextButton.SetActive(FocusController.viewPlaceable.furnitureAnchor.NextOrPrevFocusable(true) != null);
        prevButton.SetActive(FocusController.viewPlaceable.furnitureAnchor.NextOrPrevFocusable(false) != null);
        plantEditPanel.SetActive(isPlant);
        plantStatusPanel.SetActive(isPlant);
        extraEditPanel.SetActive(isPlant);


        doodadEditPanel.SetActive(!isPlant);
        subtitlePanel.SetActive(isPlant);
        if (isPlant)
        {
            foreach (LightStatusPanel panel in GetComponentsInChildren<LightStatusPanel>())
            {
                panel.UpdateVisuals();
            }


            ignorePotSlideSound = true;
            rotationSlider.value = FocusController.viewPlantAndPot.plantAndPotData.potRotation;
            // GetName fills names with the title at index 0 and the subtitle at index 1; an empty
            // subtitle hides its panel.
            FocusController.viewPlantAndPot.GetName(ref names, true);
            titleText.text = names[0];
            if (names[1].Length > 0)
            {
                subtitlePanel.SetActive(true);
                subtitleText.text = names[1];
            }
            else
            {
                subtitlePanel.SetActive(false);
            }

            // show rare trait button
            if (FocusController.viewPlantAndPot.scanned && FocusController.viewPlantAndPot.rareTraitCount > 0)
            {
                extraPotColorPanel.SetActive(true);
                extraExtraPotColorPanel.SetActive(FocusController.viewPlantAndPot.rareTraitCount > 5);
                // Swatch i shows when the count is at least i+1; with 3 rare traits the first
                // three swatches show, and the extra panel above needs more than 5.
                for (int i = 0; i < extraPotColors.Count; i++)
                {
                    extraPotColors[i].SetActive(FocusController.viewPlantAndPot.rareTraitCount >= (i + 1));
                }
            } else
            {
                extraExtraPotColorPanel.SetActive(false);
                extraPotColorPanel.SetActive(false);
            }

            // Only plants get a tag, an info panel and the water/prize status; the info button is
            // disabled until the plant is scanned.
            FocusController.viewPlantAndPot.ActivateTag(true);
            plantInfoPanel.SetActive(true);
            plantInfoButton.disabled = !FocusController.viewPlantAndPot.scanned;
            UpdatePlantStatus();
        }
        else
        {
            titleText.text = FocusController.viewDoodad.title;
            plantInfoPanel.SetActive(false);
        }

        // Runs for plants and doodads alike, so the selected swatch and size buttons match the new
        // target's saved data.
        UpdateDataButtons();
    }

    void UpdatePlantStatus()
    {

        // Starts with every status panel queued to hide, then removes the one the status needs, so
        // exactly one shows; a status with no case leaves all of them hidden.
        List<GameObject> toDisable = new List<GameObject>(allPlantStatusPanels);
        string statusText;
        bool noShow;
        // statusText holds the prize count for prize statuses and the warning text for the
        // warning status.
        Focusable.status plantStatus = FocusController.viewPlantAndPot.GetStatus(out statusText, out noShow);
        switch (plantStatus)
        {
            case Focusable.status.leafPrize:
                toDisable.Remove(plantLeafPrizeButton);
                plantLeafPrizeButton.SetActive(true);
                plantLeafPrizeButtonCount.text = statusText;
                break;
            case Focusable.status.blossomPrize:
                toDisable.Remove(plantBlossomPrizeButton);
                plantBlossomPrizeButton.SetActive(true);
                plantBlossomPrizeButtonCount.text = statusText;
                break;
            case Focusable.status.growing:
                toDisable.Remove(plantHealthyPanel);
                plantHealthyPanel.SetActive(true);
                break;
            case Focusable.status.warning:
                toDisable.Remove(plantWarningPanel);
                plantWarningPanel.SetActive(true);
                plantWarningPanelDescription.text = statusText;
                break;
            case Focusable.status.water:
                toDisable.Remove(plantWaterButton);
                plantWaterButton.SetActive(true);
                break;
        }

        foreach (GameObject panel in toDisable)
        {
            panel.SetActive(false);
        }
    }

    public void CollectPrizes()
    {
        int leaves, blossoms;
        // The collected leaf and blossom counts come back through out parameters and feed both the
        // animation at the spawn point and the currency update that also saves.
        FocusController.viewPlantAndPot.CollectPrize(out leaves, out blossoms);
        StatusButtonControl.CreatePrizeCollectAnimation(spawnPrizeAnimationHere.transform.position, leaves, blossoms);
        StatusButtonControl.AddMoneyThenSave(leaves, blossoms);
        snipAudio.Play(1.3f);
    }

    public void SetPlantPotColor(int id)
    {
        if (isPlant)
        {
            FocusController.viewPlantAndPot.SetPotColor(id);
        } else
        {
            // Doodads take the same color id through their own setter, so the swatch buttons serve
            // both kinds of placeable.
            FocusController.viewDoodad.SetColor(id);
        }
        recolorAudio.Play(1.4f);
        // Re-evaluates the data buttons so the highlight moves to the new color.
        UpdateDataButtons();
    }

    public void SetPlantPotScale(int scale)
    {
        // The new scale is compared with the stored one before it is applied, so the sound shows
        // the direction; an equal value plays no sound.
        if (scale > FocusController.viewPlantAndPot.plantAndPotData.potScaleMod)
        {
            sizeUpAudio.Play();
        }
        else if (scale < FocusController.viewPlantAndPot.plantAndPotData.potScaleMod)
        {
            sizeDownAudio.Play();
        }
        FocusController.viewPlantAndPot.SetPotScaleMod(scale);
        UpdateDataButtons();
    }
    public void SetPotRotation(float value)
    {
        // Only applies the rotation; saving waits until OnSliderRelease so a drag does not save on
        // every step.
        FocusController.viewPlantAndPot.SetPotRotation(value);
    }

    public void OnSliderRelease()
    {
        SaveLoad.Save();
    }

    public void SetPotStyle(int change)
    {
        // Styles are treated as indices 0..N-1 and wrap both ways; with 4 styles, 3+1 becomes 0
        // and 0-1 becomes 3.
        int newStyle = (int)FocusController.viewPlantAndPot.plantAndPotData.potStyle + change;
        if(newStyle >= System.Enum.GetNames(typeof(Pot.PotStyles)).Length)
        {
            newStyle = 0;
        }
        if (newStyle < 0)
        {
            newStyle = System.Enum.GetNames(typeof(Pot.PotStyles)).Length - 1;
        }
        FocusController.viewPlantAndPot.SetPotStyle((Pot.PotStyles)newStyle);
    }

    public void WaterPlant()
    {
        FocusController.viewPlantAndPot.BumpGrowthStage(playSound: true);
    }

    public void OpenNameDialog() 
    {
        // Opens the input dialog with the current name prefilled, ValidatePlantName as the check
        // and NamePlant as the callback on confirm.
        InputView.inputView.Reveal("Enter a name!",
            "",
            NamePlant,
            ValidatePlantName,
            FocusController.viewPlantAndPot.plantAndPotData.name);
    }

    public string ValidatePlantName(string name)
    {
        // Every name is accepted, because the string returned is always empty.
        return ""; // empty string means it's valid
    }

    public void NamePlant(string name)
    {
        FocusController.viewPlantAndPot.SetName(name);
        // Rebuilds the panel so the title and subtitle show the new name.
        OnNewPlaceableFocused();
    }

    public void OnPotRotationChange()
    {
        if (ignorePotSlideSound)
        {
            ignorePotSlideSound = false;
        }
        else
        {
            potSlideTime = Time.time + 0.125f;
        }

        FocusController.viewPlantAndPot.SetPotRotation(rotationSlider.value);
        // The shared debug value follows the rotation slider as well.
        growthTimeDebug = rotationSlider.value;

    }

    public static bool useGrowthTimeDebug;
    public void OnGrowthTimeDebugChange()
    {
        // Once set, the flag stays true for the session; nothing here clears it.
        useGrowthTimeDebug = true;
        growthTimeDebug = growthDebugSlider.value;

    }

}
