/*
 * Context panel for the furniture held in FocusController.viewFurniture. OnNewFurnitureFocused
 * decides which panels, labels, slider and toggle values and change sounds apply to that object,
 * and the button, slider and toggle handlers then act on the same focused object. The color,
 * reroll and task handlers cast it to the matching subclass. Moving, stashing and plant pickup
 * clear the focus, and most data changes are followed by SaveLoad.Save. Clicks are refused while
 * any furniture or placeable is being carried.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class FurnitureView : View
{
    public List<MovePlantButton> plantMoveButtons = new List<MovePlantButton>();
    public MovePlantButton plantMoveButton;

    public GameObject moveableButtons;
    public GameObject dropPlantButton;

    public GameObject visualFloatZeroPanel;
    public GameObject visualBoolZeroPanel;
    public GameObject primaryColorPanel;
    public GameObject secondaryColorPanel;
    public GameObject rerollPanel;
    public GameObject taskZeroStartPanel;
    public GameObject taskZeroProgressPanel;
    public GameObject taskOneStartPanel;
    public GameObject taskOneProgressPanel;

    public TextMeshProUGUI backButtonText;
    public TextMeshProUGUI visualFloatZeroText;
    public TextMeshProUGUI visualBoolZeroText;
    public TextMeshProUGUI taskZeroTitle;
    public TextMeshProUGUI taskZeroVerb;
    public TextMeshProUGUI taskZeroDes;
    public TextMeshProUGUI taskOneTitle;
    public TextMeshProUGUI taskOneDes;
    public TextMeshProUGUI taskOneVerb;

    public Slider visualFloatZeroSlider;
    public Toggle visualBoolZeroToggle;

    public AudioSource windowCreakAudio;
    public AudioSource windowCloseAudio;
    public AudioSource stashAudio;
    public RandomAudioClip rerollAudio;
    public RandomAudioClip recolorAudio;
    public RandomAudioClip visualFloatZeroChangeAudio;
    public RandomAudioClip visualBoolZeroChangeAudio;
    /// <summary>
    /// Starts true, so the first SetVisualBoolZeroValue call plays no sound. That call clears it
    /// and it is never set again.
    /// </summary>
    private bool ignoreSound = true;

    public GlowingButton taskZeroButton;
    public GlowingButton taskOneButton;

    private static FurnitureView _furnitureView;
    public static FurnitureView furnitureView
    {
        get
        {
            if (_furnitureView == null)
            {
                _furnitureView = FindObjectOfType<FurnitureView>();
            }
            return _furnitureView;
        }
    }
    protected override void Awake()
    {
        base.Awake();
        _furnitureView = this;
    }

    void Update()
    {
        // The whole canvas is hidden while the HUD is in portrait mode, and this is rechecked
        // every frame.
        canvas.enabled = !HUD.portraitMode;
    }
    
    public void MovePlant(int id)
    {
        // Unknown ids are ignored. Otherwise the plant is picked up and the furniture focus is
        // cleared.
        var p = PlantAndPot.Find(id);
        if (p != null)
        {
            p.PickUp();
            FocusController.ChangeViewToFocusOn(null);
        }
    }

    public override bool IsClickable(Focusable f)
    {
        // The Focusable argument is not consulted; focusing is blocked only while something is
        // being carried.
        return Furniture.pickedUpFurniture == null && Placeable.pickedUpPlaceable == null;
    }

    public void MoveFurniture()
    {
        FocusController.viewFurniture.PickUp();
        FocusController.ChangeViewToFocusOn(null);
        SaveLoad.Save();
    }

    public void TryStashFurniture()
    {
        string text = "Put " + FocusController.viewFurniture.title +  " in inventory?";
        // The count is only used to add a warning. Stashing happens in StashFurniture, which runs
        // as the popup's yes callback.
        if (FocusController.viewFurniture.Placeables().Count() > 0){
            text += " This will also stash everything on it.";
        }
        ConfirmationView.confirmationView.Reveal(text, StashFurniture, null, true);
    }

    public void StashFurniture()
    {
        // A random pitch between 1 and 1.5 varies repeated stash sounds.
        stashAudio.pitch = Random.Range(1f, 1.5f);
        stashAudio.Play();
        FocusController.viewFurniture.Stash();
        FocusController.ChangeViewToFocusOn(null);
        SaveLoad.Save();
    }

    public void DropPlant()
    {
        // The drop button is only made visible when a placeable was held at the time the furniture
        // was focused.
        Placeable.pickedUpPlaceable.Drop();
    }

    public void OnNewFurnitureFocused()
    {
        bool movable = FocusController.viewFurniture.movementType != Anchor.movementTypes.none;
        moveableButtons.SetActive(movable);
        dropPlantButton.SetActive(Placeable.pickedUpPlaceable != null);

        string text;
        AudioClip visualFloatZeroChangeSound;
        // UseVisualFloatZeroUI decides whether the slider applies and supplies its label and one
        // change sound. That sound replaces the slider's clip list.
        if (FocusController.viewFurniture.UseVisualFloatZeroUI(out text, out visualFloatZeroChangeSound)){
            visualFloatZeroChangeAudio.clips = new List<AudioClip> {visualFloatZeroChangeSound};
            visualFloatZeroPanel.SetActive(true);
            visualFloatZeroText.text = text;
            // The slider starts at the stored value, so the difference check in
            // OnVisualFloatZeroChange measures only the user's movement from it.
            visualFloatZeroSlider.value = FocusController.viewFurniture.furnitureData.visualFloatZero;
        } else{
            visualFloatZeroPanel.SetActive(false);
        }

        List<AudioClip> visualBoolClips;
        if (FocusController.viewFurniture.UseVisualBoolZeroUI(out text, out visualBoolClips)){
            visualBoolZeroChangeAudio.clips = visualBoolClips;
            visualBoolZeroPanel.SetActive(true);
            visualBoolZeroText.text = text;
            visualBoolZeroToggle.isOn = FocusController.viewFurniture.furnitureData.visualBoolZero;
        } else{
            visualBoolZeroPanel.SetActive(false);
        }

        primaryColorPanel.SetActive(FocusController.viewFurniture.UsePrimaryColorUI());
        secondaryColorPanel.SetActive(FocusController.viewFurniture.UseSecondaryColorUI());
        rerollPanel.SetActive(FocusController.viewFurniture.UseRerollUI());
        if (FocusController.viewFurniture is TaskFurniture taskFurniture){
            var tasks = taskFurniture.GetTasks();
            bool hasTask = tasks.Count() > 0;
            // A completed task is confirmed here, before the panels are built, so the
            // CurrentTaskIndex calls below are made after TaskConfirmed has run.
            if (taskFurniture.taskFurnitureData.taskWasCompleted){
                taskFurniture.TaskConfirmed(taskFurniture.CurrentTaskIndex());
            }
            if (hasTask)
            {
                // task0
                if (taskFurniture.CurrentTaskIndex() == 0){
                    taskZeroProgressPanel.SetActive(true);
                    taskZeroStartPanel.SetActive(false);
                    taskZeroVerb.text = tasks[0].titleAsVerb;
                }
                else{
                    taskZeroStartPanel.SetActive(true);
                    taskZeroProgressPanel.SetActive(false);
                    taskZeroTitle.text = tasks[0].ButtonTitle();
                    taskZeroDes.text = tasks[0].description;
                    taskZeroButton.disabled = !taskFurniture.CanStartTask(0, out _);
                }
            }
            else
            {
                taskZeroStartPanel.SetActive(false);
                taskZeroProgressPanel.SetActive(false);
            }
            // Slot 1 follows the same rule but only when at least two tasks exist. Tasks past
            // index 1 get no panel.
            if (tasks.Count() > 1)
            {
                // task1
                if (taskFurniture.CurrentTaskIndex() == 1){
                    taskOneProgressPanel.SetActive(true);
                    taskOneStartPanel.SetActive(false);
                    taskOneVerb.text = tasks[1].titleAsVerb;
                }
                else{
                    taskOneProgressPanel.SetActive(false);
                    taskOneStartPanel.SetActive(true);
                    taskOneTitle.text = tasks[1].ButtonTitle();
                    taskOneDes.text = tasks[1].description;
                    taskOneButton.disabled = !taskFurniture.CanStartTask(1, out _);
                }
            }
            else
            {
                taskOneStartPanel.SetActive(false);
                taskOneProgressPanel.SetActive(false);
            }
        }else{
            // Furniture that is not TaskFurniture hides all four task panels.
            taskZeroStartPanel.SetActive(false);
            taskZeroProgressPanel.SetActive(false);
            taskOneStartPanel.SetActive(false);
            taskOneProgressPanel.SetActive(false);
        }

        UpdateDataButtons();
    }

    public void OnVisualFloatZeroChange()
    {
        // The sound plays only if a clip exists, the slider is more than 0.15 away from the stored
        // value and the previous sound has finished. For example, with 0.5 stored, a slider value
        // of 0.6 is silent and 0.7 plays.
        if (visualFloatZeroChangeAudio.clips.Count() > 0 && Mathf.Abs(FocusController.viewFurniture.furnitureData.visualFloatZero - visualFloatZeroSlider.value) > 0.15f && !visualFloatZeroChangeAudio.audioSource.isPlaying){
            visualFloatZeroChangeAudio.Play(1.4f);
        }
        FocusController.viewFurniture.SetVisualFloatZero(visualFloatZeroSlider.value);
        if (FocusController.viewFurniture is Window)
        {
            // For windows, a slider at either end (below 0.0001 or above 0.999) plays the close
            // sound at a pitch between 1 and 1.2, on every change event while it stays there.
            if (visualFloatZeroSlider.value < 0.0001f || visualFloatZeroSlider.value > 0.999f)
            {
                windowCloseAudio.pitch = Random.Range(1f, 1.2f);
                windowCloseAudio.Play();
            }
        }
    }
    public void OnSliderRelease()
    {
        // Slider changes are not saved individually; one save happens on release.
        SaveLoad.Save();
    }

    public void SetPrimaryColor(int id)
    {
        (FocusController.viewFurniture as ArtFurniture).SetPrimaryColor(id);
        UpdateDataButtons();
        recolorAudio.Play(1.4f);
    }

    public void SetSecondaryColor(int id)
    {
        (FocusController.viewFurniture as ArtFurniture).SetSecondaryColor(id);
        UpdateDataButtons();
        recolorAudio.Play(1.4f);
    }

    public void TryRunTask(int id)
    {
        var taskFurniture = FocusController.viewFurniture as TaskFurniture;
        string lockedReason;
        // A task that cannot start shows its locked reason in an OK-only popup with no callbacks.
        if (taskFurniture.CanStartTask(id, out lockedReason)){
            taskFurniture.InitializeTask(id);
        } else{
            ConfirmationView.confirmationView.Reveal(lockedReason, null, null);
        }
    }

    public void CancelTask(int id)
    {
        (FocusController.viewFurniture as TaskFurniture).CancelTask(id);
    }

    public void Reroll()
    {
        (FocusController.viewFurniture as ArtFurniture).Reroll();
        rerollAudio.Play(1.4f);
    }

    public void PlayWindowCreak()
    {
        if (FocusController.viewFurniture is Window){
            windowCreakAudio.Play();
        }
    }

    public void SetVisualBoolZeroValue()
    {
        // The sound is skipped on the first call and whenever no clips were supplied for this
        // furniture.
        if (!ignoreSound){
            if (visualBoolZeroChangeAudio.clips.Count() > 0)
            {
                visualBoolZeroChangeAudio.Play(1.4f);
            }
        }
        // Unlike the slider, the toggle value is written straight into furnitureData and saved
        // immediately.
        FocusController.viewFurniture.furnitureData.visualBoolZero = visualBoolZeroToggle.isOn;
        SaveLoad.Save();
        if (ignoreSound)
        {
            ignoreSound = false;
        }
    }
}
