/*
 * Settings popup that mirrors the general data in SaveLoad.gameState. Reveal copies stored values
 * into the controls and hides the settings for the other platform, and each control handler writes
 * its value back. The popup also resets the game, imports a save through a native file picker, and
 * exports the game state either as a base64 browser download or as a file on the desktop.
 * Resetting and importing ask for confirmation first, passing the real action as the yes callback.
 * Afterwards focus is cleared, settings are reapplied and room 0 is shown.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SFB;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SettingsView : View
{
    /// <summary>
    /// Three window sizes. SetWindowSize clamps generalData.resolution to 0..2, which matches the
    /// three labels in SetWindowSizeLabel.
    /// </summary>
    public static List<Vector2Int> resolutions = new List<Vector2Int>{
        new Vector2Int(960, 540),
        new Vector2Int(1440, 810),
        new Vector2Int(1920, 1080),
    };

    private static SettingsView _settingsView;
    public static SettingsView settingsView
    {
        get
        {
            if (_settingsView == null)
            {
                _settingsView = FindObjectOfType<SettingsView>();
            }
            return _settingsView;
        }

    }

    public Toggle watermarkToggle;
    public Toggle plantTagToggle;
    public Toggle fullScreenToggle;
    public Slider volumeSlider;
    public TextMeshProUGUI windowSizeLabel;

    public List<GameObject> desktopOnlySettings;
    public List<GameObject> browserOnlySettings;

    void Awake()
    {
        _settingsView = this;
        // Hides itself on start so the popup begins closed.
        Hide();
    }

    public override void Reveal()
    {
        HUD.lastOpenedPopup = this;
        watermarkToggle.isOn = SaveLoad.gameState.generalData.showWatermark;
        plantTagToggle.isOn = SaveLoad.gameState.generalData.showPlantTags;
        fullScreenToggle.isOn = SaveLoad.gameState.generalData.fullScreen;
        volumeSlider.value = SaveLoad.gameState.generalData.sfxVolume;

        // WebGL builds hide desktop-only controls, and every other platform hides browser-only
        // ones. These objects are only ever deactivated here.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            foreach (var obj in desktopOnlySettings){
                obj.SetActive(false);
            }
        } else{
            foreach (var obj in browserOnlySettings){
                obj.SetActive(false);
            }
        }
        SetWindowSizeLabel();
        base.Reveal();
    }

    public void TryResetGame()
    {
        ConfirmationView.confirmationView.Reveal("Erase all save data? This can't be undone.", ResetGame, null, true, false);
    }

    public void ResetGame()
    {
        FocusController.ChangeViewToFocusOn(null);
        // Focus is cleared both before and after reloading and switching to room 0, so nothing
        // stays focused from the previous state.
        SaveLoad.Load(true);
        SaveLoad.saveLoad.LoadSettings();
        RoomControl.roomController.SwitchToRoom(0);
        FocusController.ChangeViewToFocusOn(null);
        Hide();
    }

    public void TryLoadFromFile()
    {
        ConfirmationView.confirmationView.Reveal("Are you sure you want to load save from file?\nThis will overwrite your current save, and can't be undone.", LoadFromFile, null, true, false);
    }

    public void LoadFromFile()
    {
        // Only one file may be picked. An empty result leaves the current save untouched.
        var paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", "", false);
        if (paths.Length != 0)
        {
            BinaryFormatter bf = new BinaryFormatter { Binder = new SaveBinder() };
            GameState newGameState;
            using (FileStream file = File.Open (paths[0], FileMode.Open))
            {
                newGameState = (GameState)bf.Deserialize (file);
            }

            SaveLoad.gameState = newGameState;
            // The imported state is first written over the persistent save file and only then
            // reloaded with Load(false), followed by reapplying the settings.
            SaveLoad.saveLoad.WriteGameStateToFile(SaveLoad.saveLoad.PersistentDataPath("1.1") + SaveLoad.saveLoad.gameStatePath);

            FocusController.ChangeViewToFocusOn(null);
            SaveLoad.Load(false);
            SaveLoad.saveLoad.LoadSettings();
            RoomControl.roomController.SwitchToRoom(0);
            FocusController.ChangeViewToFocusOn(null);
            Hide();
        }
    }

    public void DownloadSave()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        // The state is serialized into memory and passed base64-encoded to the JavaScript bridge,
        // along with a file name, MIME type and extension.
        bf.Serialize(ms, SaveLoad.gameState);
        
        RunJS.runJS.FileDownload(System.Convert.ToBase64String(ms.ToArray()), "plantdaddy", "application/octet-stream", ".savegame");
    }

    public void SaveToFile()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, SaveLoad.gameState);

        string fileName = "plantdaddy";
        // Existing files are not overwritten. If the base name is taken on the desktop, numbered
        // suffixes from 1 upward are tried; for example, with the base name and -1 taken, the file
        // gets -2.
        if (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" + fileName + ".savegame"))
        {
            int i = 0;
            do{
                ++i;
                fileName = "plantdaddy-" + i;
            }while(File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" + fileName + ".savegame"));
        }
        
        File.WriteAllBytes(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" + fileName + ".savegame", ms.ToArray());
        // The confirmation shows the full path that was written.
        ConfirmationView.confirmationView.Reveal("Saved your game to "+ System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" + fileName + ".savegame.", null, null);
    }

    public void SwitchToShop()
    {
        Hide();
        ShopView.shopView.Reveal();
    }

    public void SwitchToInventory()
    {
        Hide();
        InventoryView.inventoryView.Reveal();
    }

    public void SetWatermarkValue()
    {
        SaveLoad.gameState.generalData.showWatermark = watermarkToggle.isOn;
        SaveLoad.Save();
    }

    public void SetWindowedToggle()
    {
        SaveLoad.gameState.generalData.fullScreen = fullScreenToggle.isOn;
        SaveLoad.Save();
        SaveLoad.saveLoad.LoadSettings();
    }

    public void SetPlantTagsValue()
    {
        SaveLoad.gameState.generalData.showPlantTags = plantTagToggle.isOn;
        SaveLoad.Save();
    }

    public void SetWindowSize(int val)
    {
        // Steps the index by val and then clamps it: from 2, +1 stays at 2, and from 0, -1 stays
        // at 0. The new size is applied and labelled but not saved here.
        SaveLoad.gameState.generalData.resolution += val;
        SaveLoad.gameState.generalData.resolution = Mathf.Clamp(SaveLoad.gameState.generalData.resolution, 0, 2);
        SaveLoad.saveLoad.LoadSettings();
        SetWindowSizeLabel();
    }

    public void SetWindowSizeLabel()
    {
        // 2 shows Big, 1 shows Med, and any other value shows Tiny.
        if (SaveLoad.gameState.generalData.resolution == 2)
        {
            windowSizeLabel.text = "Big";
        } else if (SaveLoad.gameState.generalData.resolution == 1)
        {
            windowSizeLabel.text = "Med";
        } else
        {
            windowSizeLabel.text = "Tiny";
        }
    }

    public void OnSFXVolumeChange()
    {
        SaveLoad.gameState.generalData.sfxVolume = volumeSlider.value;
        // Every slider change is saved immediately.
        SaveLoad.Save();
    }
}
