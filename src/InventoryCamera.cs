/*
 * Renders inventory previews one at a time through a queue of record and callback pairs.
 * RequestSnapShot queues a request and starts SnapshotCoroutine when no run is active. Each run
 * takes the first request and snapshots it, then waits for the frame's end and starts the next
 * run. TakeSnapshot loads a temporary copy of the item at movePlantHere and switches the lights
 * and the backgrounds. It aims cam from the item's own camera, renders into a new texture and
 * destroys the copy. Finally it hands the texture to the callback, which then owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryCamera : MonoBehaviour
{
    private static InventoryCamera _inventoryCamera;
    public Transform movePlantHere;
    /// <summary>
    /// Found in the scene on first use and cached until Unity's == reports it destroyed.
    /// </summary>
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

    /// <summary>
    /// Served first in, first out, so previews arrive in request order.
    /// </summary>
    List<KeyValuePair<SaveData, Action<RenderTexture>>> snapshotQueue = new List<KeyValuePair<SaveData, Action<RenderTexture>>>();

	public RenderTexture baseTexture;

    public void RequestSnapShot(SaveData data, Action<RenderTexture> callback)
    {
        snapshotQueue.Add(new KeyValuePair<SaveData, Action<RenderTexture>>(data, callback));
        // StartCoroutine runs the coroutine at once, up to its first yield, so the flag is already
        // true for later requests. For example, three buttons enabled in one frame start one run
        // and queue the other two.
        if (coroutineIsRunning == false)
        {
            StartCoroutine(SnapshotCoroutine());
        }
    }

    /// <summary>
    /// firstSnapShot makes only the component's first snapshot wait for the end of a frame. Later
    /// snapshots render at once, inside the call that starts the run.
    /// </summary>
    private bool coroutineIsRunning = false, firstSnapShot = true;

    IEnumerator SnapshotCoroutine()
    {
        coroutineIsRunning = true;
        if (snapshotQueue.Count > 0)
        {
            if (firstSnapShot)
            {
                yield return new WaitForEndOfFrame();
                firstSnapShot = false;
            }
            snapshotQueue[0].Key.preview = true;

            TakeSnapshot(snapshotQueue[0].Key, snapshotQueue[0].Value);
            // The preview flag is set only while the snapshot is taken.
            snapshotQueue[0].Key.preview = false;
            snapshotQueue.RemoveAt(0);
            yield return new WaitForEndOfFrame();
            // Each run handles one request and then chains a new run, so the queue drains one item
            // per frame. The flag stays true until a run finds the queue empty.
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
        // Only the inventory light lights the snapshot, and the room light is turned back on after
        // the render.
        RoomLight.roomLight.lite.enabled = false;
        inventoryLight.enabled = true;

        // Each snapshot gets a fresh texture with baseTexture's settings, and this method never
        // releases it.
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
            // The plant's view camera gives the pose, while the size is shrunk: a view size of 4
            // gives 4 × 0.35 + 0.5 = 1.9.
            cam.orthographicSize = plantAndPot.viewCamera.orthographicSize * 0.35f + 0.5f;
            objectToDestroy = plantAndPot.gameObject;
        }
        else if (data.type == "Furniture" || data.type == "TimeFurniture")
        {
            plantBackground.SetActive(false);
            // The subtype chooses between the furniture and doodad backgrounds, so exactly one of
            // them is active.
            furnitureBackground.SetActive(FurnitureData.UsesDoodadBackgroundBySubtype(data.subType) == false);
            doodadBackground.SetActive(FurnitureData.UsesDoodadBackgroundBySubtype(data.subType) == true);
            Furniture furniture = Furniture.Load(data as FurnitureData, false);
            furniture.transform.position = movePlantHere.transform.position;
            // Condensation children are switched off so they do not show in the preview.
            Condensation[] condensation = furniture.GetComponentsInChildren<Condensation>();
            foreach (var item in condensation)
            {
                item.gameObject.SetActive(false);
            }

            // Without a shopCamera, cam keeps the pose and size left by the previous snapshot.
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
            // For example, a view size of 3 gives 3 × 0.5 + 0.5 = 2, but a shopCamera, when
            // present, overrides the pose and size.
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

        // Render draws into tex at once. Clearing targetTexture afterwards keeps later renders of
        // cam out of this texture.
        cam.Render();
		cam.targetTexture = null;

        // DestroyImmediate removes the temporary copy now, before the scene lights are restored
        // and before the next snapshot loads another copy.
        DestroyImmediate(objectToDestroy);

        RoomLight.roomLight.lite.enabled = true;
        inventoryLight.enabled = false;

		// The callback runs last, with the scene restored, and receives ownership of tex.
		callback(tex);
    }
}
