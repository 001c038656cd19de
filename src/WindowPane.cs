/*
 * Scales a window's rain-spatter particle emission by the weather blend, from zero up to the rate
 * set in the editor, rising into rain, falling out of it, and off otherwise.
 */
using UnityEngine;

public class WindowPane : MonoBehaviour
{
   // Make it rain.
   public ParticleSystem spatter;
   private float baseSpatterRate;

   void Start()
   {
      // Caches the editor-set rate as the full-rain rate.
      baseSpatterRate = spatter.emission.rateOverTime.constant;
   }

   void Update()
   {
      ParticleSystem.EmissionModule em = spatter.emission;
      if (Weather.weatherType == Weather.WeatherTypes.rain)
      {
         em.rateOverTime = Mathf.Lerp(0f, baseSpatterRate, Weather.weatherTypeLerp);
      }
      else if (Weather.prevWeatherType == Weather.WeatherTypes.rain)
      {
         em.rateOverTime = Mathf.Lerp(0f, baseSpatterRate, 1f-Weather.weatherTypeLerp);
      }
      else
      {
         em.rateOverTime = 0f;
      }
   }
}
