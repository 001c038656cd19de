/*
 * Animates a minifridge door and its cold particle effect: the door opens while anything is
 * carried, the fridge is the focus, or the viewed placeable sits on coldAnchor, and closes
 * otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Minifridge : Furniture
{
	public GameObject doorJoint;

	private bool prevOpenState;

	private float openAnimationDuration = 0.5f;

	private float openDoorAngle = -145f;

	/// <summary>
	/// Starts far in the past, so on the first frame t is 1 and the door goes straight to its
	/// current state.
	/// </summary>
	private float transitionTime = -100f;

	public Anchor coldAnchor;

	public ParticleSystem coldParticleSystem;

	private float baseEmissionRate;

	private void Start()
	{
		baseEmissionRate = coldParticleSystem.emission.rateOverTime.constant;
	}

	public override void FocusableUpdate()
	{
		base.FocusableUpdate();
		bool doorOpen = Placeable.pickedUpPlaceable != null || FocusController.viewFocus == this || (FocusController.viewPlaceable != null && FocusController.viewPlaceable.furnitureAnchor == coldAnchor);
		if (doorOpen != prevOpenState)
		{
			transitionTime = Time.time;
		}
		// t climbs from 0 to 1 over openAnimationDuration after each state change; e.g. 0.25 s
		// after opening, t is 0.5, and each frame lerps from the current angle toward the target
		// by t.
		float t = Mathf.Clamp01((Time.time - transitionTime) / openAnimationDuration);
		float targetAngle = doorOpen ? openDoorAngle : 0f;
		doorJoint.transform.localEulerAngles = new Vector3(doorJoint.transform.localEulerAngles.x, Mathf.LerpAngle(doorJoint.transform.localEulerAngles.y, targetAngle, t), doorJoint.transform.localEulerAngles.z);
		ParticleSystem.EmissionModule emission = coldParticleSystem.emission;
		emission.rateOverTime = Mathf.MoveTowards(emission.rateOverTime.constant, doorOpen ? baseEmissionRate : 0f, 2f * baseEmissionRate / t * Time.deltaTime);
		prevOpenState = doorOpen;
	}

	protected override bool AudioShouldPlay()
	{
		// Sound plays only while the door is open and nothing is being carried.
		return prevOpenState && Placeable.pickedUpPlaceable == null;
	}
}
