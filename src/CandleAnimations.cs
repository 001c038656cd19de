/*
 * Animates a candle each frame. A blend of Perlin noise and a sine wave scales the listed objects
 * and the flame relative to their starting sizes. Wind advances the wave's phase and tilts the
 * flame toward the wind direction. Start captures the original scales and rotation, and each frame
 * works from them, so changes never accumulate.
 */
using System.Collections.Generic;
using UnityEngine;

public class CandleAnimations : MonoBehaviour{

    public float scaleMin = 0.8f;
    public float scaleMax = 1.2f;
    public float sinStrength;
    public float baseScaleSpeed =3;

    public float windSpeedMod = 0.5f;
    public GameObject[] scaleThese;

    List<Vector3> originalScales;

    float windTime;
    public GameObject flame;
    Quaternion ogFlameLocalRotation;
    Vector3 ogFlameLocalScale;

    float offset;

    void Start(){
        originalScales = new List<Vector3>();
        foreach(GameObject obj in scaleThese){
            originalScales.Add(obj.transform.localScale);
        }

        ogFlameLocalRotation = flame.transform.localRotation;
        ogFlameLocalScale = flame.transform.localScale;
        offset = UnityEngine.Random.value;
    }

    void Update(){
        // Accumulating the wind into a phase makes the flicker speed up in stronger wind without
        // jumping when the wind changes.
        windTime += Weather.weather.windMag*windSpeedMod*Time.deltaTime;

        float perlinWave = Mathf.PerlinNoise(Time.time*baseScaleSpeed+windTime, 0);
        // The sine is mapped from -1..1 to 0..1 so it can be blended with the noise.
        float sinWave = Mathf.Sin(Time.time*baseScaleSpeed + windTime)/2 + 0.5f;
        // sinStrength 0 gives pure noise and 1 a pure sine. A blend value of 0.5 with the defaults
        // 0.8..1.2 gives a scale of 1.0.
        float scale = Mathf.Lerp(scaleMin, scaleMax, Mathf.Lerp(perlinWave, sinWave, sinStrength));

        for(int i = 0; i < scaleThese.Length; i++){
            scaleThese[i].transform.localScale = originalScales[i]*scale;
        }
        flame.transform.localScale = ogFlameLocalScale*scale;




        Vector3 windDirectionOfFlame = Weather.weather.windVelocity;
        // Near-zero wind is skipped, since LookRotation needs a direction.
        if(windDirectionOfFlame.sqrMagnitude > 0.0001f){
        	Quaternion windRotation = Quaternion.LookRotation(windDirectionOfFlame  + Vector3.one*0.000001f, Vector3.up);
        	// The lerp weight is windMag times a 0..1 sine whose phase is shifted by this candle's
        	// random offset, so candles sway out of step.
        	flame.transform.localRotation = Quaternion.Lerp(ogFlameLocalRotation, windRotation, Weather.weather.windMag*(0.5f+0.5f*Mathf.Sin(offset*2*Mathf.PI + Time.time*Weather.weather.windTimeSpeed)));
        }
        

    }
}
