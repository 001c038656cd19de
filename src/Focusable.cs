using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Focusable : Saveable
{
	// Static methods used to cache ALL existing Focusables.
	static private List<Focusable> allFocusables = new();
	public static List<Focusable> All()
		{ return allFocusables; }
	protected virtual void OnEnable()
	{
		// Guards keep the registry free of duplicates when enable and disable run repeatedly.
		if(!allFocusables.Contains(this)) allFocusables.Add(this);
    }
	protected virtual void OnDisable()
	{
		if(allFocusables.Contains(this)) allFocusables.Remove(this);
	}
	
	//For focusing the camera on whatever.
	public Camera viewCamera;
	
	[HideInInspector] public bool pickupPlacementGood;
	
	BoxCollider boxCollider;
	public bool mouseOver;
	public ClickDetector3D clickDetector;
	private Placeable placeable;
	
	//Focusables can have color adjustments applied.
	public List<MeshRenderer> meshRenderers;
	protected Dictionary<int, Material> materials;
	
	
	//Focusables can play some audio that fades in when the item is in focus.
	private float baseAudioSourceVol;
	public AudioSource audioSource;
	
	
	//Focusables can be larger than their tile anchor size.
	public Vector2Int anchorSize = Vector2Int.one;
	
	protected virtual void Awake()
	{
		boxCollider = GetComponent<BoxCollider>();
		clickDetector = GetComponent<ClickDetector3D>();
		placeable = GetComponent<Placeable>();
		// Requires a ClickDetector3D on the same object; Awake throws without one.
		clickDetector.clicked += OnClick;
		
		// The inspector volume is kept as the fade-in target.
		baseAudioSourceVol = audioSource != null ? audioSource.volume : 0;
	}
	
	protected virtual void OnClick(object sender, EventArgs e)
	{
		// Only the first eligible focusable per frame takes the click, even if several detectors
		// were hit.
		if (ViewControl.viewControl.IsClickable(this) && ViewControl.viewControl.MouseClear() && !Clicker.ClickThisFrame() && PlaceableNotPickedUp()) {
			Clicker.SetClickThisFrame();
			FocusController.ChangeViewToFocusOn(this);
		}
	}
	
	bool PlaceableNotPickedUp() {
		return placeable == null || !placeable.placeableData.pickedUp;
	}
	
	void Update()
	{
		FocusableUpdate();
	}
	
	public virtual void FocusableUpdate()
	{
		//Here, we adjust the audioSources volume up if playing, and down if paused.
		if (audioSource != null) 
		{
			if (AudioShouldPlay())
			{
				if (!audioSource.isPlaying) { audioSource.Play(); }
				// Volume moves 3 units per second, so a full-volume source fades in or out in
				// about a third of a second.
				audioSource.volume = Mathf.MoveTowards(audioSource.volume, baseAudioSourceVol, Time.deltaTime * 3);
			}
			else 
			{
				// Pausing rather than stopping lets playback resume where it left off.
				if (audioSource.isPlaying) { audioSource.Pause(); }
				audioSource.volume = Mathf.MoveTowards(audioSource.volume, 0, Time.deltaTime * 3);
			}
		}
	}
	
	public void InstantiateMaterials()
	{
		// Renderers sharing one material get one shared copy keyed by the original's instance id,
		// so tinting this object leaves other objects using that material untouched.
		materials = new Dictionary<int, Material>();
		foreach (var mr in meshRenderers)
		{
			if (materials.ContainsKey(mr.sharedMaterial.GetInstanceID()))
			{
				 // The lookup runs on the original material, before sharedMaterial is replaced
				 // with the copy.
				 mr.sharedMaterial =
					materials[mr.sharedMaterial.GetInstanceID()];
			} else
			{
				Material newMaterial = new Material(mr.sharedMaterial);
				materials[mr.sharedMaterial.GetInstanceID()] = newMaterial;
				
				mr.sharedMaterial = newMaterial;
			}
		}
	}
	
	public virtual void SetMaterialsPlacementTint(Color color)
	{
		// InstantiateMaterials must run first; materials is null until then.
		foreach (int key in materials.Keys)
		{
			materials[key].SetColor("_PlacementTint", color);
		}
	}
	
	public virtual void OnStatusButtonFocusClick()
	{
		FocusController.ChangeViewToFocusOn(this);
	}
	
	public enum status
	{
		leafPrize,
		blossomPrize,
		warning,
		water,
		growing,
		none,
		notification,
		working,
		workDone
	}
	
	public virtual status GetStatus(/* Let the status tell us what it wants to be displayed and if we should display it. */
		out string text, out bool noShow)
	{
		noShow = false;
		text = "";
		return status.none;
	}
	
	public virtual bool HideStatus() {
		return false;
	}
	
	public virtual Vector3 StatusButtonPosition() {
		return transform.position;
	}
	
	protected virtual bool AudioShouldPlay()
	{
		return false;
	}
	
	public virtual bool SaveMe () {
		return true;
	}
}
