/*
 * Runs the on-screen HUD. Every frame it decides which buttons show, based on open popups, film
 * mode, portrait mode, held objects and status flags, and it animates the leaf and blossom
 * counters up toward the saved totals. Its button callbacks call into StatusButtonControl, reopen
 * the last popup and switch portrait mode. Taking a screenshot first sets static quest flags from
 * what the cameras can see, then starts a coroutine. The coroutine hides the UI, reads the
 * finished frame into a PNG, and either downloads it on WebGL or writes it to the desktop.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Rendering;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Cached instance behind the hUD property; it stays null until the first lookup finds a HUD.
    /// </summary>
    private static HUD _HUD;

    public Canvas canvas;
    public List<GameObject> stuffToHide, cameraCorners;
    public GameObject collectAllPrizesButton, waterAllButton, portraitModeButton, moneyCountBar, shopButton, watermark, takePictureButton, backPortraitModeButton, portraitModeLeftbutton, portraitModeRightButton, portratModeParent, changeRoomButton;
    public StateCountUI leafCount, blossomCount;
    public SnapshotCamera screenshotCamera;
    public AudioSource screenshotAudiosource, openShopSound;
    public RandomAudioClip snipAudio;
    private float currentLeafCount, targetLeafCount, currentBlossomCount, targetBlossomCount;

    public static HUD hUD
    {
        get
        {
            // The lookup runs again on every access while no HUD exists, so calls made before the
            // object is in the scene keep returning null.
            if (_HUD == null)
            {
                _HUD = FindObjectOfType<HUD>();
            }
            return _HUD;
        }
    }

    /// <summary>
    /// Starting the displayed counts at the saved totals stops Update from counting up from zero on
    /// load.
    /// </summary>
    void Start()
    {
        currentLeafCount = SaveLoad.gameState.generalData.leaves;
        currentBlossomCount = SaveLoad.gameState.generalData.blossoms;
    }

    /// <summary>
    /// OpenMenu reopens this view and falls back to the shop when it is null.
    /// </summary>
    public static View lastOpenedPopup = null;

    void Update()
    {
        // Film mode hides the same HUD elements as an open popup.
        bool popUpIsOpen = ViewControl.viewControl.APopUpIsOpen() || CheatManager.filmMode;

        foreach (var item in stuffToHide)
        {
            item.SetActive(popUpIsOpen == false);
        }

        // This method only ever turns this button off, never on.
        if (RoomControl.RoomUnlocked(1) == false)
        {
            changeRoomButton.SetActive(false);
        }
        takePictureButton.SetActive(portraitMode);
        // The back button needs a focused placeable or piece of furniture as well as portrait
        // mode.
        backPortraitModeButton.SetActive(portraitMode && (FocusController.viewPlaceable != null || FocusController.viewFurniture != null));
        portraitModeLeftbutton.SetActive(portraitMode && FocusController.viewPlaceable != null && PlaceableView.placeableView.prevButton.activeSelf);
        portraitModeRightButton.SetActive(portraitMode && FocusController.viewPlaceable != null && PlaceableView.placeableView.nextButton.activeSelf);

        // This block runs after the general rules, so portrait mode overrides them for the money
        // bar, shop and room buttons.
        if (portraitMode)
        {
            moneyCountBar.SetActive(false);
            shopButton.SetActive(false);
            changeRoomButton.SetActive(false);

            foreach (var item in cameraCorners)
            {
                item.SetActive(SaveLoad.gameState.generalData.showWatermark);
            }
        }

        // The button is first shown when any doodad has the WateringCan subtype; the checks below
        // can then hide it.
        waterAllButton.SetActive(Doodad.AllDoodads().Where(x => x.doodadData.subType == "WateringCan").FirstOrDefault() != null);

        if (StatusButtonControl.statusButtonControl.thereAreWater == false || FocusController.viewFocus is PlantAndPot)
        {
            waterAllButton.SetActive(false);
        }

        // This reads waterAllButton.activeSelf, so it must run after the watering checks above.
        // When both buttons could show, watering wins. The prizes button is only ever hidden here.
        if (StatusButtonControl.statusButtonControl.thereArePrizes == false || FocusController.viewFocus is PlantAndPot || waterAllButton.activeSelf == true)
        {
            collectAllPrizesButton.SetActive(false);
        }

        if (Furniture.pickedUpFurniture != null || Placeable.pickedUpPlaceable != null)
        {
            shopButton.SetActive(false);
            portraitModeButton.SetActive(false);
        }

        targetLeafCount = SaveLoad.gameState.generalData.leaves;
        targetBlossomCount = SaveLoad.gameState.generalData.blossoms;
        // Catch-up speed per second is four times the gap, with a floor of 25. With a gap of 100
        // the speed is 400, so a 0.02 s frame moves the count by 8. With a gap of 5 the speed is
        // 25, a step of 0.5. A drop in the total snaps the count down at once.
        if (targetLeafCount > currentLeafCount)
        {
            float speed = Mathf.Max(25, (targetLeafCount - currentLeafCount) * 4f);    
            currentLeafCount = Mathf.MoveTowards(currentLeafCount, targetLeafCount, speed * Time.deltaTime);
        }
        else
        {
            currentLeafCount = targetLeafCount;
        }

        if (targetBlossomCount > currentBlossomCount)
        {
            float speed = Mathf.Max(25, (targetBlossomCount - currentBlossomCount) * 4f);
            currentBlossomCount = Mathf.MoveTowards(currentBlossomCount, targetBlossomCount, speed * Time.deltaTime);
        }
        else
        {
            currentBlossomCount = targetBlossomCount;
        }
        // Rounding keeps the partly animated float from showing decimals.
        leafCount.text.SetText(Mathf.RoundToInt(currentLeafCount).ToString());
        blossomCount.text.SetText(Mathf.RoundToInt(currentBlossomCount).ToString());
    }

    public void CollectAllPrizes()
    {
        snipAudio.Play(1.3f);
        StatusButtonControl.statusButtonControl.CollectAllPrizes();
        Clicker.SetClickThisFrame();
    }

    public void WaterAllPlants()
    {
        StatusButtonControl.statusButtonControl.WaterAllPlants();
        Clicker.SetClickThisFrame();
    }

    public void OpenMenu()
    {
        if (lastOpenedPopup == null)
        {
            lastOpenedPopup = ShopView.shopView;
        }
        lastOpenedPopup.Reveal();
        openShopSound.Play();
    }

    public static bool portraitMode = false;

    public void TogglePortraitMode()
    {
        portraitMode = !portraitMode;
    }

    public static bool pictureOfPlantTook = false;
    public static bool miscPictureTaken = false, fancyPotPictureTaken = false, sameSeedPictureTaken = false, threeRarePlantsPictureTaken = false ;

    public void DownloadScreenshot()
    {
        screenshotAudiosource.Play();
        // Any focused plant counts, whatever else is in view.
        if (FocusController.viewPlantAndPot != null)
        {
            pictureOfPlantTook = true;
        }
        // For quest 104, a pot, an art piece and a light-source doodad must all be visible in the
        // same shot. Art and doodads are tested by their first mesh renderer only.
        if (SaveLoad.gameState.generalData.questsActive.Contains(104))
        {
            bool plantVisible = false, artVisible = false, doodadVisible = false;
            foreach (var item in PlantAndPot.AllPlantAndPots())
            {
                if (item.pot.meshRenderer.isVisible)
                {
                    plantVisible = true;
                    break;
                }
            }
            foreach (var item in ArtFurniture.AllArtFurniture())
            {
                if (item.meshRenderers[0].isVisible)
                {
                    artVisible = true;
                    break;
                }
            }
            foreach (var item in LightSourceDoodad.AllLightSourceDoodads())
            {
                if (item.meshRenderers[0].isVisible)
                {
                    doodadVisible = true;
                    break;
                }
            }

            miscPictureTaken = plantVisible && doodadVisible && artVisible;
        }

        if (SaveLoad.gameState.generalData.questsActive.Contains(223) && FocusController.viewPlantAndPot != null)
        {
            // A pot colour index at or past the standard palette length counts as a fancy pot.
            if (FocusController.viewPlantAndPot.plantAndPotData.potColor >= Constants.standardColorPalleteLength)
            {
                fancyPotPictureTaken = true;
            }
        }

        if (SaveLoad.gameState.generalData.questsActive.Contains(228))
        {
            // A group with more than two members means at least three visible plants share one
            // seed.
            sameSeedPictureTaken = PlantAndPot.AllPlantAndPots().Where(x => x.pot.meshRenderer.isVisible).GroupBy(x => x.plantAndPotData.plantSeed).Where(grp => grp.Count() > 2).Count() > 0;
        }
        if (SaveLoad.gameState.generalData.questsActive.Contains(251))
        {
            // Needs visible plants with rareTraitCount above 1 from at least three different
            // seeds; extra plants of the same seed do not add to the count.
            threeRarePlantsPictureTaken = PlantAndPot.AllPlantAndPots().Where(x => x.pot.meshRenderer.isVisible && x.rareTraitCount > 1).GroupBy(x=> x.plantAndPotData.plantSeed).Count() >= 3;
        }
        StartCoroutine(UploadPNG());
    }

    public static byte[] ssData = new byte[1] { 1 };
    public static string imageFilename = "";

    IEnumerator UploadPNG()
    {
        // The UI is hidden before the frame is read, so it is left out of the capture.
        portratModeParent.SetActive(false);

        foreach (var item in stuffToHide)
        {
            item.SetActive(false);
        }
        // We should only read the screen after all rendering is complete
        yield return new WaitForEndOfFrame();

        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 drops alpha, and false turns off mipmaps for this one-off texture.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        // The texture is destroyed right after encoding because only the PNG bytes are kept.
        Destroy(tex);

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // In the browser the bytes go to RunJS as base64 for a file download.
            RunJS.runJS.FileDownload(Convert.ToBase64String(bytes), "plantdaddy-screenshot", "image/png", ".png");
        }
        else
        {
            // This local shadows the static imageFilename, which stays unchanged.
            string imageFilename = "plantdaddy-screenshot";
            // If plantdaddy-screenshot.png exists, the loop tries plantdaddy-screenshot-1, then
            // -2, and so on, and takes the first name that is free on the desktop.
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/" + imageFilename + ".png"))
            {
                int i = 0;
                do
                {
                    i++;
                    imageFilename = "plantdaddy-screenshot-" + i;
                } while (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/" + imageFilename + ".png"));
            }
            File.WriteAllBytes(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/" + imageFilename + ".png", bytes);
        }

        // Everything in stuffToHide is switched back on here, whatever the popup state; Update
        // re-applies the popup rule on each later frame.
        portratModeParent.SetActive(true);

        foreach (var item in stuffToHide)
        {
            item.SetActive(true);
        }
    }

    private float leafCollectTime = Mathf.NegativeInfinity, blossomCollectTime = Mathf.NegativeInfinity;
    private float pickupCollectAnimationDuration = 0.5f;
}
