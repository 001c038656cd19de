using System.Linq;
using UnityEngine;

public class FocusController : MonoBehaviour
{
	//Keeps track of where we're focusing on.
	private static FocusController _focusController;
	public static FocusController focusController { 
		get {
			if (_focusController == null) { _focusController = GameObject.FindObjectOfType<FocusController>(); }
			return _focusController; 
		}
	}
	public static Focusable viewFocus;
	public static Doodad viewDoodad { get { return viewFocus as Doodad; } }
	public static PlantAndPot viewPlantAndPot { get { return viewFocus as PlantAndPot; } }
	public static Placeable viewPlaceable { get { return viewFocus as Placeable; } }
	public static Furniture viewFurniture { get { return viewFocus as Furniture; } }
	
	//The cameras involved in focusing.
	public Camera mainCam;
	
	public static Furniture mouseOverFurniture;
	public static Placeable mouseOverPlaceable;
	
	public Camera viewCam;
	public Camera loadingCam;
	
	void Awake()
	{
	}
	
	public static void ChangeViewToFocusOn (Focusable focusOn) {
		focusController._ChangeViewToFocusOn(focusOn);
	}
	
	//This results in the camera changing its subject and position to be focused on the furniture.
	public void _ChangeViewToFocusOn (Focusable focusOn)
	{
		//The new original camera size is the old camera size when moving to a furniture view.
		//This means we support changing focus between multiple furnitures even though the camera
		//won't always the original size you started with.
		originalCameraSize = mainCam.orthographicSize;
		
		viewFocus = focusOn;
		if (focusOn == null)
		{
			// A null focus means the top-level room view.
			viewCam = RoomControl.currentRoom.roomCamera;
		}
		else if (focusOn is Furniture)
		{
			viewCam = (focusOn as Furniture).viewCamera;
			FurnitureView.furnitureView.OnNewFurnitureFocused();
		}
		else if (focusOn is Placeable)
		{
			viewCam = (focusOn as Placeable).viewCamera;
			PlaceableView.placeableView.OnNewPlaceableFocused();
			
			// The plant's highest point is recalculated before placing its view camera, since the
			// plant may have grown.
			if (focusOn is PlantAndPot) {
				(focusOn as PlantAndPot).HighestPoint(force: true);
				(focusOn as PlantAndPot).PositionViewCamera();
			}
		}
		else if (focusOn is Doodad)
		{
			viewCam = (focusOn as Doodad).viewCamera;
		}
		
		// Runs after viewFocus and viewCam are set so the active view reads the new focus.
		ViewControl.viewControl.SetActiveView();
	}
	
	public void _ChangeViewToTopLevel () {
		ChangeViewToFocusOn(null);
	}
	
    // Update is called once per frame
    void Update()
    {
		if (CheatManager.filmMode)
			return;
		
		//Here, we tilt the current camera towards the new camera.
		float tilt = 3;
		float speedMult = 1;
		if (initialSnap)
		{
			// On the first frame an infinite factor makes the lerp reach the target at once,
			// snapping the camera instead of gliding from its scene position.
			speedMult = float.PositiveInfinity;
			initialSnap = false;
		}
		
		// Frame-rate dependent easing: each frame closes about 3 * deltaTime of the remaining gap,
		// roughly 5% at 60 fps.
		mainCam.orthographicSize = Mathf.Lerp(mainCam.orthographicSize, viewCam.orthographicSize, tilt * Time.deltaTime * speedMult);
		mainCam.transform.position = Vector3.Lerp(mainCam.transform.position, viewCam.transform.position, tilt * Time.deltaTime * speedMult);
		// Depth is pinned so the camera stays in front of the room regardless of the view camera's
		// z.
		mainCam.transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, -100);
		
		// Cleared every frame so nothing stays highlighted while a popup is open or nothing is
		// hit.
		mouseOverFurniture = null;
		mouseOverPlaceable = null;
		if (!ViewControl.viewControl.APopUpIsOpen())
		{
			// Cast from the mouse's world point along the camera's forward direction, matching the
			// projection built in Clicker.
			foreach (RaycastHit hit in Physics.RaycastAll(new Ray(Clicker.worldPos, Camera.main.transform.forward), 
				10000,	//Arbitrarily long cast distance.
				Constants.FURNITURE_AND_PLANT_AND_POT_AND_DOODAD_LAYERMASK).OrderBy(x => x.distance)) 
				//Sort them from closest to furthest.
			{
				GameObject obj = hit.collider.gameObject;
				Furniture f = obj.GetComponent<Furniture>();
				if (f != null)
				{
					// Hits are sorted nearest first, so the first match of each kind wins.
					if (mouseOverFurniture == null) { mouseOverFurniture = f; }
				} else {
					Placeable p = obj.GetComponent<Placeable>();
					// Picked-up placeables are skipped so the object under a carried item can be
					// found.
					if (p != null && !p.placeableData.pickedUp)
					{
						if (mouseOverPlaceable == null) { mouseOverPlaceable = p; }
					}
				}
			}
		}
    }
	
	bool initialSnap = true;
	
	private float originalCameraSize;
	
	public Vector3 roomCamTopLeft;
	void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position, roomCamTopLeft);
	}
}
