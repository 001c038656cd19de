/*
 * Saves the game state to a binary file and restores it, through one scene instance that is found
 * on first use. Save lets each Focusable in the current room, or any that opts in, write itself
 * into the static gameState before the state is written to disk. When more than five minutes have
 * passed since the last backup, a second save also writes the backup file. Load reads the main or
 * backup file under the "1.1" path, then tries the "1.0" path. It builds a default state when
 * nothing is found, stops on saves from a newer app version and migrates pre-1.1 saves. It then
 * clears the live objects before gameState.LoadAll rebuilds them. A save that exists but cannot be
 * read is kept, and the player is prompted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.UI;

public class SaveLoad : MonoBehaviour
{
    private static SaveLoad _saveLoad;
    public static SaveLoad saveLoad
    {
        // The static Save and Load calls go through this lookup, so a SaveLoad must exist in the
        // scene.
        get
        {
            if (_saveLoad == null)
            {
                _saveLoad = FindObjectOfType<SaveLoad>();
            }
            return _saveLoad;
        }
    }

    /// <summary>
    /// The leading slash joins these names onto Application.persistentDataPath.
    /// </summary>
    public string gameStatePath = "/gameState.gd";
    public string backupPath = "/gameState-backup.gd";
    /// <summary>
    /// Starts at object creation, so the first backup is written by the first Save made more than
    /// five minutes later.
    /// </summary>
    public DateTime lastBackupTime = DateTime.Now;
    private static int backupMinutes = 5;

    public static GameState gameState;

    public void Awake()
    {
        // Load must run first, because LoadSettings reads the resolution from gameState.
        Load();
        LoadSettings();
    }

    private void Update()
    {
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            // Escape opens a quit confirmation unless one is already showing; this is skipped on
            // WebGL.
            if (Input.GetKeyDown(KeyCode.Escape) && !ConfirmationView.confirmationView.IsOpen())
            {
                // Can't call web gl quit so only list if not web gl
                ConfirmationView.confirmationView.Reveal("Quit the game?", QuitGame, null, true);
            }
        }
    }

    public static void Save()
    {
        saveLoad._Save();
        // For example, a Save six minutes after the last backup writes the main file, then runs a
        // second save that writes the main file again plus the backup and resets the timer.
        if (DateTime.Now > saveLoad.lastBackupTime.AddMinutes(backupMinutes))
        {
            saveLoad._Save(true);
        }
    }

    public static void Load(bool forceNewGame = false)
    {
        saveLoad._Load(false, forceNewGame);
    }

    public static void LoadBackup()
    {
        saveLoad._Load(true);
        // After a backup is loaded, the view is reset so that nothing is focused.
        FocusController.ChangeViewToFocusOn(null);
    }
    #region Instance

    public void _Save(bool backup = false)
    {
        // Current-room data is cleared before objects write themselves back through SaveObj.
        gameState.ClearInCurrentRoomData();

        foreach (Focusable focusable in Focusable.All())
        {
            if (focusable.SaveMe())
            {
                // Always save items who are in this room
                // This includes items in the game inventory as their saveData.roomeID
                // was set when they were taken out of a room
                if (focusable.saveData.roomID == gameState.generalData.roomID || focusable.saveData.SaveIfNotInRoom())
                {
                    focusable.SaveObj();
                }
            }
        }
        // Writes always go to the "1.1" path, even when the state was read from the "1.0" path.
        WriteGameStateToFile(PersistentDataPath("1.1") + gameStatePath);
        if (backup)
        {
            Debug.Log("backing up");
            lastBackupTime = DateTime.Now;
            WriteGameStateToFile(PersistentDataPath("1.1") + backupPath);
        }

        // On WebGL, RunJS.runJS.SyncFS is called after the writes.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            RunJS.runJS.SyncFS();
        }
    }

    public void WriteGameStateToFile(string filepath)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file at the path.
        FileStream file = File.Create(filepath);
        bf.Serialize(file, gameState);
        file.Close();
    }

    public void _Load(bool loadBackup, bool forceNewGame = false)
    {
        // Only loading sets a SaveBinder as the formatter's Binder; writing does not.
        BinaryFormatter bf = new BinaryFormatter { Binder = new SaveBinder() };

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // On WebGL the versioned folder is created here if it is missing.
            if (!Directory.Exists(PersistentDataPath("1.1")))
            {
                Directory.CreateDirectory(PersistentDataPath("1.1"));
            }
        }

        string specificPath;
        if (loadBackup)
        {
            specificPath = PersistentDataPath("1.1") + backupPath;
        }
        else
        {
            specificPath = PersistentDataPath("1.1") + gameStatePath;
        }

        // Both a missing file and one that fails to deserialize come back as null, so the old
        // "1.0" location is tried in either case.
        gameState = FindGameStateAtPath(bf, specificPath);
        // also check for previous game states in previous persistancedatapaths
        if (gameState == null)
        {
            gameState = FindGameStateAtPath(bf, PersistentDataPath("1.0") + gameStatePath);
        }

        // A save that is there but can't be read, or a backup that isn't there, is not erased
        // unasked: the player is offered the backup, then to erase the save or quit.
        bool unreadable = gameState == null && !forceNewGame && (loadBackup || File.Exists(specificPath));
        if (gameState == null || forceNewGame)
        {
            if (!unreadable)
            {
                _ClearSave();
            }
            // A forced new game always takes this branch and deletes the save files before the
            // defaults are built.
            gameState = new GameState();
            gameState.AssignDefaults();
        }

        // A newer save stops loading here, before migration and before the scene is rebuilt.
        if (OutdatedVersionCheck(gameState))
        {
            return;
        }

        // Migration reads the stored version before it is overwritten with the running app's
        // version.
        MigrationCheck(gameState.generalData.version);
        gameState.generalData.version = Application.version;

        // HACK to trigger migration in PlantAndPot.cs
        foreach (PlantAndPot plant in PlantAndPot.AllPlantAndPots().ToList()) { Destroy(plant.gameObject); }

        // I HAAATE THIS
        foreach (Furniture furn in Furniture.AllFurniture().ToList()) { if (furn.nonStatic) { Destroy(furn.gameObject); } }

        foreach (Doodad doodad in Doodad.AllDoodads().ToList()) { Destroy(doodad.gameObject); }

        // Occupancy is cleared so that LoadAll can seat the reloaded items on these anchors again.
        foreach (Anchor anchor in Anchor.AllAnchors().ToList()) { anchor.occupiedBy = null; }

        StatusButtonControl.statusButtonControl.allButtons.Clear();

        gameState.LoadAll();

        if (unreadable)
        {
            ConfirmationView.confirmationView.hideOnStart = false;
            // The flag selects which prompt to show: the one for a failed backup, or the offer to
            // load the backup.
            if (GameState.attemptedLoadFromBackup)
            {
                gameState.BackupFailedConfirmation();
            }
            else
            {
                gameState.LoadBackupConfirmation();
            }
        }
    }

    private GameState FindGameStateAtPath(BinaryFormatter bf, string path)
    {
        if (File.Exists(path))
        {
            try
            {
                using (FileStream file = File.Open(path, FileMode.Open))
                {
                    return (GameState)bf.Deserialize(file);
                }
            }
            catch (Exception)
            {
                // catch version issues 
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public void _ClearSave()
    {
        // Deletes the main save at both version paths; the backup file is left in place.
        if (File.Exists(PersistentDataPath("1.1") + gameStatePath))
        {
            File.Delete(PersistentDataPath("1.1") + gameStatePath);
        }

        if (File.Exists(PersistentDataPath("1.0") + gameStatePath))
        {
            File.Delete(PersistentDataPath("1.0") + gameStatePath);
        }
    }

    public void LoadSettings()
    {
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            // The saved resolution is an index into SettingsView.resolutions.
            Vector2Int res = SettingsView.resolutions[gameState.generalData.resolution];
            Screen.SetResolution(res.x, res.y, gameState.generalData.fullScreen);
        }
    }

    private void OnApplicationQuit()
    {
        // The state is saved whenever the application quits.
        Save();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    // Get path string for platform - using their default is best for standalone (no version path)
    // For web gl we need a version number that won't change to maintain save data in library
    public string PersistentDataPath(string versionStr)
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // WebGL uses a fixed folder per version string under idbfs.
            return "idbfs/plantdaddy" + versionStr + "/";
        }
        else
        {
            return Application.persistentDataPath;
        }
    }

    #endregion

    private void MigrationCheck(string saveVersion)
    {
        // For a version such as "1.0.3", the major part is 1 and the minor part is 0, so migration
        // runs, and "0.9" migrates as well. When the major part is 1, a minor part must be
        // present.
        string[] versionParts = saveVersion.Split('.');
        int majorVersion = int.Parse(versionParts[0]);
        if (majorVersion < 1 || (majorVersion == 1 && int.Parse(versionParts[1]) < 1))
        {
            Debug.Log("MIGRATING TO 1.1.0 previous version (" + saveVersion + ")");
            Debug.Log("ADDING 'STATIC' KEY TO ALL SAVE DATA");
            foreach (var furniture in gameState.furnitureData)
            {
                // Only Window furniture becomes static; every furniture record also gets
                // visualBoolZero set to "False".
                if (furniture.subType == "Window")
                {
                    furniture.data["static"] = "True";
                } 
                else 
                {
                    furniture.data["static"] = "False";
                }
                furniture.data["visualBoolZero"] = "False";
            }
            foreach (var plant in gameState.plantData)
            {
                plant.data["name"] = "";
                plant.data["static"] = "False";
            }
            foreach (var doodad in gameState.doodadData)
            {
                doodad.data["static"] = "False";
            }
            Debug.Log("ADDING BATHROOM STATIC OBJECTS");
            // Bathroom static furniture and bathroom tutorials are appended once, during this
            // migration.
            gameState.furnitureData.AddRange(GameState.GetBathroomStaticFurniture());
            Debug.Log("ADDING BATHROOM TUTORIALS");
            gameState.tutorialData.AddRange(GameState.GetBathroomTutorialData());
        }
    }

    // check if the save data was generated by a newer version of the game
    // don't prevent from opening, warn the user 
    private bool OutdatedVersionCheck(GameState gameState)
    {
        bool outdatedVersion = false;
        // Compares the two versions part by part until one part differs. A save of "1.2.0" against
        // an app of "1.1.5" is outdated at the second part. A save of "1.1" against "1.1.3" is
        // not, since the loop ends after the save's two parts.
        string[] splitSaveDataVersion = gameState.generalData.version.Split('.');
        string[] splitAppVersion = Application.version.Split('.');

        for (int i = 0; i < splitSaveDataVersion.Length; i++)
        {
            // if the first version # is bigger, we have a newer version. done.
            if (int.Parse(splitSaveDataVersion[i]) > int.Parse(splitAppVersion[i]))
            {
                outdatedVersion = true;
                break;
            }
            else if (int.Parse(splitSaveDataVersion[i]) < int.Parse(splitAppVersion[i]))
            {
                break;
            }
        }

        if (outdatedVersion)
        {
            string message = "<size=24>Hmm.. looks like your save is from a newer version of plant daddy.\nAre you sure you opened the right version?</size>";
            message += "\n\n";
            message += "<size=24>Your save version: " + gameState.generalData.version + "\nThis app's version: " + Application.version + "</size>";
            // The notice is shown at startup and blocks nothing; the caller returns early when
            // this method reports true.
            ConfirmationView.confirmationView.hideOnStart = false;
            ConfirmationView.confirmationView.Reveal(message, null, null, false, true);
        }

        return outdatedVersion;
    }
}
