using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering;

public class Inventory : MonoBehaviour
{
    private static Inventory _inventory;

    public static Inventory inventory
    {
        get
        {
            if (_inventory == null)
            {
                _inventory = FindObjectOfType<Inventory>();
            }
            return _inventory;
        }
    }

    public void AddToInventory(Focusable focusable)
    {
        // The flag is set before the object is destroyed, so the save data remains and is listed
        // in the inventory.
        focusable.saveData.inInventory = true;
        DestroyImmediate(focusable.gameObject);
    }

    /// <summary>
    /// Clearing anchor ids detaches the item from any furniture it sat on before storage.
    /// </summary>
    public Focusable MoveFromInventory(SaveData saveData)
    {
        saveData.inInventory = false;
        saveData.roomID = RoomControl.currentRoom.id;
        Focusable grabbedFocusable = null;

        switch (saveData.type)
        {
            case "Doodad":
                (saveData as DoodadData).furnitureId = -1;
                (saveData as DoodadData).furnitureAnchorId = -1;
                Doodad doodad = Doodad.Load(saveData as DoodadData);
                doodad.PickUp();
                FocusController.ChangeViewToFocusOn(null);
                grabbedFocusable = doodad;
                break;
            case "PlantAndPot":
                (saveData as PlantAndPotData).furnitureId = -1;
                (saveData as PlantAndPotData).furnitureAnchorId = -1;
                PlantAndPot plantAndPot = PlantAndPot.Load(saveData as PlantAndPotData);
                plantAndPot.PickUp();
                FocusController.ChangeViewToFocusOn(null);
                grabbedFocusable = plantAndPot;
                break;
            case "ArtFurniture":
            case "TimeFurniture":
            case "Furniture":
                (saveData as FurnitureData).anchorID = -1;
                Furniture furniture = Furniture.Load(saveData as FurnitureData, false);
                furniture.PickUp();
                FocusController.ChangeViewToFocusOn(null);
                grabbedFocusable = furniture;
                break;
            // An unknown type leaves inInventory false and still saves, so the entry leaves the
            // inventory without an object in the room.
            default:
                Debug.LogError("didnt know how to move object of this type from inventory.");
                break;
        }
        
        if (grabbedFocusable != null)
        {
            // The grabbed object is parked far off-screen until the pick-up logic moves it under
            // the cursor.
            grabbedFocusable.transform.position = Vector3.one * -100;
        }

        SaveLoad.Save();
        return grabbedFocusable;
    }

    public void Delete(SaveData saveData)
    {
        // Only the save entry is removed; an unknown type is just saved unchanged.
        if (saveData.type == "PlantAndPot")
        {
            SaveLoad.gameState.plantData.Remove(saveData as PlantAndPotData);
        }
        else if (saveData.type == "Furniture" || saveData.type == "ArtFurniture" || saveData.type == "TimeFurniture")
        {
            SaveLoad.gameState.furnitureData.Remove(saveData as FurnitureData);
        }
        else if (saveData.type == "Doodad")
        {
            SaveLoad.gameState.doodadData.Remove(saveData as DoodadData);
        }
        SaveLoad.Save();
    }

    public List<PlantAndPotData> PlantInventory()
    {
        return SaveLoad.gameState.plantData.Where(x => x.inInventory).ToList();
    }
    public List<FurnitureData> FurnitureInventory()
    {
        // Art furniture, to-do lists and mirrors are left out here because DoodadInventory lists
        // them instead; the two lists never overlap.
        return SaveLoad.gameState.furnitureData.Where(x => x.inInventory && x.type != "ArtFurniture" && x.subType != "Todolist" && x.subType != "Mirror").ToList();
    }
    public List<SaveData> DoodadInventory()
    {
        List<SaveData> saveDatas = SaveLoad.gameState.doodadData.Where(x => x.inInventory).Select(x=> (SaveData)x).ToList();
        saveDatas.AddRange(SaveLoad.gameState.furnitureData.Where(x => x.inInventory && (x.type == "ArtFurniture" || x.subType == "Todolist" || x.subType == "Mirror")));
        return saveDatas;
    }
}

public class InventoryCamera : MonoBehaviour
{
    private static InventoryCamera _inventoryCamera;
    public Transform movePlantHere;
    public static InventoryCamera inventoryCamera
    {
        get
        {
            if (_inventoryCamera == null)
            {
                _inventoryCamera = FindObjectOfType<InventoryCamera>();
            }
            return _inventoryCamera;
        }
    }
    public GameObject plantBackground, furnitureBackground, doodadBackground;
    public Light inventoryLight;

    List<KeyValuePair<SaveData, Action<RenderTexture>>> snapshotQueue = new List<KeyValuePair<SaveData, Action<RenderTexture>>>();

	public RenderTexture baseTexture;

    /// <summary>
    /// Requests are queued and rendered one per frame by a single coroutine; a running coroutine
    /// picks up new requests.
    /// </summary>
    public void RequestSnapShot(SaveData data, Action<RenderTexture> callback)
    {
        snapshotQueue.Add(new KeyValuePair<SaveData, Action<RenderTexture>>(data, callback));
        if (coroutineIsRunning == false)
        {
            StartCoroutine(SnapshotCoroutine());
        }
    }

    private bool coroutineIsRunning = false, firstSnapShot = true;

    IEnumerator SnapshotCoroutine()
    {
        coroutineIsRunning = true;
        if (snapshotQueue.Count > 0)
        {
            // The first snapshot waits for end of frame, presumably so the scene is fully set up
            // before rendering off-screen.
            if (firstSnapShot)
            {
                yield return new WaitForEndOfFrame();
                firstSnapShot = false;
            }
            // The preview flag is only set for the duration of TakeSnapshot and cleared right
            // after.
            snapshotQueue[0].Key.preview = true;

            TakeSnapshot(snapshotQueue[0].Key, snapshotQueue[0].Value);
            snapshotQueue[0].Key.preview = false;
            snapshotQueue.RemoveAt(0);
            yield return new WaitForEndOfFrame();
            // Each pass restarts itself rather than looping, keeping coroutineIsRunning true until
            // the queue is empty.
            StartCoroutine(SnapshotCoroutine());
        }
        else
        {
            coroutineIsRunning = false;
        }
    }

    public Camera cam;

    private void TakeSnapshot(SaveData data,Action<RenderTexture> callback)
    {
        // Room light is swapped for the inventory light during the render so thumbnails get
        // consistent lighting, then restored.
        RoomLight.roomLight.lite.enabled = false;
        inventoryLight.enabled = true;

        // Each snapshot makes a new RenderTexture that the callback owns; InventoryItemButton
        // destroys it in OnDestroy.
        RenderTexture tex = new RenderTexture(baseTexture);
        cam.targetTexture = tex;

        GameObject objectToDestroy = null;

        if (data.type == "PlantAndPot")
        {
            plantBackground.SetActive(true);
            furnitureBackground.SetActive(false);
            doodadBackground.SetActive(false);
            (data as PlantAndPotData).preview = true;
            PlantAndPot plantAndPot = PlantAndPot.Load(data as PlantAndPotData);
            plantAndPot.transform.position = movePlantHere.position;
            plantAndPot.PositionViewCamera();
            cam.transform.position = plantAndPot.viewCamera.transform.position;
            cam.transform.rotation = plantAndPot.viewCamera.transform.rotation;
            // Plant framing is scaled from the plant's own view camera. Example: a size of 2 gives
            // 2 × 0.35 + 0.5 = 1.2.
            cam.orthographicSize = plantAndPot.viewCamera.orthographicSize * 0.35f + 0.5f;
            objectToDestroy = plantAndPot.gameObject;
        }
        else if (data.type == "Furniture" || data.type == "TimeFurniture")
        {
            plantBackground.SetActive(false);
            furnitureBackground.SetActive(FurnitureData.UsesDoodadBackgroundBySubtype(data.subType) == false);
            doodadBackground.SetActive(FurnitureData.UsesDoodadBackgroundBySubtype(data.subType) == true);
            Furniture furniture = Furniture.Load(data as FurnitureData, false);
            furniture.transform.position = movePlantHere.transform.position;
            // Condensation children are hidden so they do not show in the thumbnail.
            Condensation[] condensation = furniture.GetComponentsInChildren<Condensation>();
            foreach (var item in condensation)
            {
                item.gameObject.SetActive(false);
            }

            if (furniture.shopCamera != null)
            {
                cam.transform.position = furniture.shopCamera.transform.position;
                cam.orthographicSize = furniture.shopCamera.orthographicSize;
                cam.transform.rotation = furniture.shopCamera.transform.rotation;
            }

            objectToDestroy = furniture.gameObject;
        }
        else if (data.type == "Doodad")
        {
            doodadBackground.SetActive(true);
            plantBackground.SetActive(false);
            furnitureBackground.SetActive(false);
            Doodad doodad = Doodad.Load(data as DoodadData);
            doodad.transform.position = movePlantHere.transform.position;
            cam.transform.position = doodad.shopCamera.transform.position;
            cam.orthographicSize = doodad.shopCamera.orthographicSize;
            cam.transform.rotation = doodad.shopCamera.transform.rotation;

            objectToDestroy = doodad.gameObject;
        }
        else if(data.type == "ArtFurniture")
        {
            plantBackground.SetActive(false);
            furnitureBackground.SetActive(false);
            doodadBackground.SetActive(true);
            Furniture artFurniture = Furniture.Load(data as ArtFurnitureData, false);
            artFurniture.transform.position = movePlantHere.position;
            artFurniture.PositionViewCamera();
            cam.transform.position = artFurniture.viewCamera.transform.position;
            cam.transform.rotation = artFurniture.viewCamera.transform.rotation;
            // The shop camera, when present, overrides the view-camera framing just set.
            cam.orthographicSize = artFurniture.viewCamera.orthographicSize *0.5f + 0.5f;

            if (artFurniture.shopCamera != null)
            {
                cam.transform.position = artFurniture.shopCamera.transform.position;
                cam.orthographicSize = artFurniture.shopCamera.orthographicSize;
                cam.transform.rotation = artFurniture.shopCamera.transform.rotation;
            }
            Condensation[] condensation = artFurniture.GetComponentsInChildren<Condensation>();
            foreach (var item in condensation)
            {
                item.gameObject.SetActive(false);
            }
            objectToDestroy = artFurniture.gameObject;
        }

        cam.Render();
		cam.targetTexture = null;

        // The temporary object is destroyed immediately so it is never drawn by the main camera.
        DestroyImmediate(objectToDestroy);

        RoomLight.roomLight.lite.enabled = true;
        inventoryLight.enabled = false;

		callback(tex);
    }
}

public class InventoryItemButton : MonoBehaviour
{
    public SaveData saveData;
    public TextMeshProUGUI title;
    public Image image;
    public Image border;
    public RawImage rawImg;
    public Color selectedColor;

    private Color unselectedColor;

    public void AssignData(SaveData data, bool useRenderTexture = false)
    {
        saveData = data;
        image.enabled = false;
        title.text = Title();

        // The border colour at assignment time becomes the unselected colour, so AssignData must
        // run before any selection tint is applied.
        unselectedColor = border.color;
    }

    private RenderTexture plantPreview = null;

    void Update()
    {
        border.color = InventoryView.selectedItem == this ? selectedColor : unselectedColor;
    }

    public string Title()
    {
        string title;
        if (saveData.data.ContainsKey("name") && saveData.data["name"].Length > 0)
        {
            title = saveData.data["name"];
        }
        else
        {
            // Without a non-empty name the title comes from the type, also for the to-do list,
            // which no shop item sells.
            title = saveData.GetTitleFromType();
        }
        
        // Rare-trait count is shown with a sprite tag, only when positive.
        if (saveData.data.ContainsKey("rareTraitCount") && int.Parse(saveData.data["rareTraitCount"]) > 0)
        {
            title += " <sprite=2>x" + saveData.data["rareTraitCount"];
        }

        return title;
    }

    public void Select()
    {
        InventoryView.inventoryView.SelectItem(this);
    }

    void OnDestroy()
    {
        if (plantPreview != null)
        {
            Destroy(plantPreview);
        }
    }

    private void OnEnable()
    {
        RequestImage();
    }
    /// <summary>
    /// Re-enabling the button never queues a second snapshot.
    /// </summary>
    private bool imageRequested = false;
    public void RequestImage()
    {
        if (imageRequested)
        {
            return;
        }
        imageRequested = true;

        InventoryCamera.inventoryCamera.RequestSnapShot(saveData, AssignImage);
    }
    public void AssignImage(RenderTexture tex)
    {
        // A button destroyed while its request waited releases the texture itself.
        if (this == null)
        {
            Destroy(tex);
            return;
        }
        plantPreview = tex;
        if (rawImg != null)
        {
              rawImg.texture = tex;
        }
    }
}

public class InventoryPanel : MonoBehaviour
{
    public List<InventoryItemButton> buttons;
    public int perPanel = 4;

    public void AssignDatas(List<FurnitureData> saveDatas)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            InventoryItemButton button = buttons[i];
            // Buttons beyond the data count are destroyed, so a panel shows at most buttons.Count
            // items and its surplus buttons cannot be reused.
            if (i >= saveDatas.Count)
            {
                Destroy(button.gameObject);
                continue;
            }

            button.AssignData(saveDatas[i], saveDatas[i].type == "ArtFurniture");
        }
    }

    public void AssignDatas(List<PlantAndPotData> saveDatas)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            InventoryItemButton button = buttons[i];
            if (i >= saveDatas.Count)
            {
                Destroy(button.gameObject);
                continue;
            }

            button.AssignData(saveDatas[i], true);
        }
    }
    public void AssignDatas(List<SaveData> saveDatas)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            InventoryItemButton button = buttons[i];
            if (i >= saveDatas.Count)
            {
                Destroy(button.gameObject);
                continue;
            }

            button.AssignData(saveDatas[i]);
        }
    }
}
