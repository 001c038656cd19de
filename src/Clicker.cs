using System;
using UnityEngine;

public class Clicker : MonoBehaviour
{
	public static Clicker clicker;
	public static Vector3 worldPos;
	//The point in the world that the mouse clicked.
	public GameObject mouseClicker;
	
	private void Awake()
	{
		clicker = this;
	}
	
	private void Update()
	{
		DoMouseInput();
	}
	
	public void DoMouseInput()
	{
		//It would be better to cast a ray from the camera position,
		//but we can't easily do that with our LookAt camera setup.
		Vector2 normalizedMousePos = new Vector2(Input.mousePosition.x / Screen.width,
			Input.mousePosition.y / Screen.height);
		// Maps the normalized mouse position onto the orthographic view; with size 5 the view is
		// 10 units tall, and a 16:9 screen makes it about 17.8 wide.
		float worldScreenHeight = Camera.main.orthographicSize * 2;
		float worldScreenWidth = worldScreenHeight * Screen.width / Screen.height;
		mouseClicker.transform.localPosition = new Vector2(worldScreenWidth * (normalizedMousePos.x - 0.5f),
			worldScreenHeight * (normalizedMousePos.y - 0.5f));
		worldPos = mouseClicker.transform.position;
		
		//With the mouseClicker in the appropriate position, cast rays through the mouse
		//to see what furniture is being clicked.
		Vector3 viewportMousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		// Every collider along the ray is flagged, not just the nearest, so stacked detectors can
		// all receive the click.
		foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ViewportPointToRay(viewportMousePos)))
		{
			ClickDetector3D detector = hit.collider.gameObject.GetComponent<ClickDetector3D>();
			
			if (detector != null)
			{
				detector.mouseOverThisFrame = true;
				if (Input.GetMouseButtonDown(0))
				{
					detector.OnClick(new EventArgs());
				}
			}
		}
	}
	
	/// <summary>
	/// Set by the first focusable that handles a click and cleared in LateUpdate, so one mouse
	/// press changes focus at most once per frame.
	/// </summary>
	public static bool clickThisFrame = false;
	private void LateUpdate() {
		clickThisFrame = false;
	}
	public static void SetClickThisFrame() {
		clickThisFrame = true;
	}
	public static bool ClickThisFrame() {
		return clickThisFrame;
	}
}
