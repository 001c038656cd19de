/*
 * Sways an object between its starting rotation and the wind direction, reading inside or outside
 * wind as insideOnly chooses.
 */
using UnityEngine;

public class MoveInWind : MonoBehaviour
{
	public bool insideOnly;

	public float windResistance = 1f;

	private Quaternion originalLocalRotation;

	private float windOffset;

	private void Start()
	{
		originalLocalRotation = transform.localRotation;
		// A random phase per object keeps objects from swaying in step.
		windOffset = Random.Range(0f, 1f);
	}

	private void Update()
	{
		float windMag = insideOnly ? Weather.weather.windMag : Weather.weather.outsideWindMag;
		Vector3 wind = insideOnly ? Weather.weather.windVelocity : Weather.weather.outsideWindVelocity;
		// Below this threshold the rotation is left where it last was.
		if (wind.sqrMagnitude > 0.0001f)
		{
			Quaternion target = Quaternion.LookRotation(wind + Vector3.one * 1E-06f, Vector3.up);
			// The lerp factor swings between 0 and windResistance times windMag along a sine wave.
			transform.localRotation = Quaternion.Lerp(originalLocalRotation, target, windResistance * windMag * (0.5f + 0.5f * Mathf.Sin(2f * windOffset * Mathf.PI + Time.time * (insideOnly ? Weather.weather.windTimeSpeed : Weather.weather.outsideWindTimeSpeed))));
		}
	}
}
