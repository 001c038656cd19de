/*
 * Drives the room's weather from a per-hour schedule of fifteen-second sections, each sunny or
 * rain, looked up by the wall clock. Every change blends the sky, light and rain colours and the
 * global _OutsideLight shader value over weatherChangeDuration seconds. Static fields expose the
 * current and previous types and the blend amount, which WindowPane and GetRainLerp read, and
 * static rain materials that WindowRain assigns. Wind drifts through two nested targets, and the
 * openness of the two windows sets how much of it reaches inside. The shower state drives the
 * global _Steamy value.
 */
using UnityEngine;

public class Weather : MonoBehaviour
{
   /// <summary>
   /// Lazily found on first access and cached afterwards.
   /// </summary>
   private static Weather _weather;
   public static Weather weather
   {
      get
      {
         if (_weather == null)
         {
            _weather = FindObjectOfType<Weather>();
         }
         return _weather;
      }
   }

   public static WeatherTypes prevWeatherType = WeatherTypes.sunny;
   public static WeatherTypes weatherType = WeatherTypes.sunny;
   public static float weatherTypeLerp = 1f; // From 0 to 1
   /// <summary>
   /// Time.time of the last SetWeatherType call; -100 makes the blend count as already finished.
   /// </summary>
   public static float weatherChangeTime;
   public static float weatherChangeDuration = 6f; // In seconds
   public enum WeatherTypes {sunny, rain};
   public Color sunnySkyColor;
   public Color rainySkyColor;
   public Color sunnyLightColor;
   public Color rainyLightColor;
   private Color prevSkyColor;
   private Color prevLightColor;
   private Color skyColor;
   private Color lightColor;
   public MeshRenderer skyRenderer;

   public static float currentCondensation = 0f;
   public static float targetCondensation = 0f;

   public Vector3 windVelocity = Vector3.right;
   public float windMag;
   public Vector3 outsideWindVelocity = Vector3.right;
   public float outsideWindMag;
   public float maxWindMag = 0.3f;
   public float windTimeSpeed;
   public float outsideWindTimeSpeed;
   /// <summary>
   /// outsideWindTargetTarget is the long-term goal, outsideWindTarget steps toward it at each
   /// change, and outsideWind eases toward outsideWindTarget every frame.
   /// </summary>
   private Vector3 outsideWindTarget;
   private Vector3 outsideWind;
   private Vector3 outsideWindTargetTarget;
   private Material skyMat;
   /// <summary>
   /// Starts in the past so the first Update picks wind targets at once.
   /// </summary>
   private float windChangeTime = -100f;
   private readonly float deltaWindTargetPerChange = 0.2f;
   private readonly float deltaWindPerSecond = 0.025f;

   // Light responds to weather.
   public Light lightSource;

   // Make dynamic rain
   public static Material rainMat;
   public static Material farRainMat;
   public Material baseRainMat;
   public Material baseFarRainMat;
   public Color rainColor;
   public Color farRainColor;
   public Color currentRainColor;
   public Color currentFarRainColor;
   public Color prevRainColor;
   public Color prevFarRainColor;

   void Start()
   {
      // Works on a copy so colour changes do not alter the shared material asset.
      skyMat = new Material(skyRenderer.sharedMaterial);
      skyRenderer.sharedMaterial = skyMat;

      // Static copies are shared with WindowRain; the colours read from them are the full rain
      // colours used while raining.
      rainMat = new Material(baseRainMat);
      farRainMat = new Material(baseFarRainMat);

      rainColor = rainMat.GetColor("_Color");
      farRainColor = farRainMat.GetColor("_Color");

      GenerateWeatherSections();
      int currentIndex = GetCurrentSectionIndex();
      // The second call copies the colours just set into the prev fields, so the blend runs
      // between identical colours and nothing fades in from default colours at startup.
      SetWeatherType(weatherForHourSections[currentIndex]);
      SetWeatherType(weatherForHourSections[currentIndex]);
      weatherTypeLerp = 1f;
      weatherChangeTime = -100f;

      // Condensation
      Shower.CheckSteamyBathroom();
      // Starts fully fogged if the bathroom is already steamy, skipping the ten-second build-up.
      currentCondensation = Shower.steamyBathroom ? 1f : 0f;
   }

   private static bool manualWeather = false;
   public static void ManuallySetWeather(WeatherTypes type)
   {
      weather.SetWeatherType(type);
      // Turns the clock schedule off; nothing shown turns it back on.
      manualWeather = true;
   }

   private int prevSectionIndex = -1;
   void Update()
   {
      if (!manualWeather)
      {
         int sectionIndex = GetCurrentSectionIndex();
         // The index only drops when the clock wraps into a new hour (239 to 0), so a fresh
         // schedule is built for it.
         if (sectionIndex < prevSectionIndex)
         {
            GenerateWeatherSections();
         }
         prevSectionIndex = sectionIndex;

         // Only calls on a real change, so the blend is not restarted every frame.
         if (weatherType != weatherForHourSections[sectionIndex])
         {
            SetWeatherType(weatherForHourSections[sectionIndex]);
         }
      }

      // Lerp between weather.
      if (Time.time < weatherChangeTime + weatherChangeDuration)
      {
         // For example, 3 s after a change with a 6 s duration gives 0.5.
         weatherTypeLerp = Mathf.Clamp01((Time.time - weatherChangeTime) / weatherChangeDuration);
      }
      else
      {
         weatherTypeLerp = 1f;
      }
      if (weatherType == WeatherTypes.sunny)
      {
         // Ends at 0 when sunny and at 1 when rainy, blending in from the other end.
         Shader.SetGlobalFloat("_OutsideLight", 1f-weatherTypeLerp);
      }
      else
      {
         Shader.SetGlobalFloat("_OutsideLight", weatherTypeLerp);
      }

      skyMat.SetColor("_Color", Color.Lerp(prevSkyColor, skyColor, weatherTypeLerp));
      lightSource.color = Color.Lerp(prevLightColor, lightColor, weatherTypeLerp);

      // Sunny targets are clear, so the rain fades out through its colour, alpha included.
      rainMat.SetColor("_Color", Color.Lerp(prevRainColor, currentRainColor, weatherTypeLerp));
      farRainMat.SetColor("_Color", Color.Lerp(prevFarRainColor, currentFarRainColor, weatherTypeLerp));

      // Wind is a global shader variable.
      if (Time.time > windChangeTime)
      {
         // A new long-term goal is picked only once the stepped target has caught up with the old
         // one.
         if (Vector3.Distance(outsideWindTarget, outsideWindTargetTarget) < 0.01f)
         {
            outsideWindTargetTarget = new Vector3(
               Random.Range(-0.3f, 0.3f), Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f));
            if (weatherType != WeatherTypes.rain) outsideWindTargetTarget *= 0.5f;

            // Caps the goal's length at maxWindMag.
            if (outsideWindTargetTarget.magnitude > maxWindMag)
            {
               outsideWindTargetTarget = outsideWindTargetTarget.normalized * maxWindMag;
            }
         }
         // Moves at most 0.2 per change, so going from 0 to a goal of 0.3 takes two changes.
         outsideWindTarget = Vector3.MoveTowards(outsideWindTarget, outsideWindTargetTarget, deltaWindTargetPerChange);
         // The next change comes 5 to 20 seconds later.
         windChangeTime = Time.time + 5f + Random.value * 15f;
      }
      // At 0.025 per second, a shift of 0.2 takes 8 seconds.
      outsideWind = Vector3.MoveTowards(outsideWind, outsideWindTarget, deltaWindPerSecond * Time.deltaTime);
      outsideWindMag = outsideWind.magnitude;
      float outsideWindShaderWindSpeed = Mathf.Max(5f, outsideWindMag * 5f);
      outsideWindTimeSpeed = Mathf.MoveTowards(outsideWindTimeSpeed, outsideWindShaderWindSpeed, Time.deltaTime * 0.5f);
      outsideWindVelocity = outsideWind;

      // Inside wind is whittled having windows closed.
      windVelocity = outsideWind;
      Window leftWindow = Window.LeftWindow();
      Window rightWindow = Window.RightWindow();
      Window outsideWindow;
      Window insideWindow;
      // Wind with positive x blows from the left, so the left window is upwind.
      if (outsideWind.x > 0)
      {
         outsideWindow = leftWindow;
         insideWindow = rightWindow;
      }
      else
      {
         outsideWindow = rightWindow;
         insideWindow = leftWindow;
      }
      Vector3 outsideWindowSourceVelocity = Vector3.zero;
      if (outsideWindow != null)
      {
         // An open upwind window, one whose value is above zero, lets in a tenth of the wind.
         outsideWindowSourceVelocity = outsideWindow.furnitureData.visualFloatZero > 0f ? windVelocity * 0.1f : Vector3.zero;
      }
      float insideWindStrength = 0f;
      if (insideWindow != null)
      {
         // Lerp clamps this factor, so a downwind openness of 0.4 or more passes the full wind;
         // 0.2 gives halfway between the upwind share and the full wind, and with both windows
         // closed the result is zero.
         insideWindStrength = insideWindow.furnitureData.visualFloatZero / 0.4f;
      }
      windVelocity = Vector3.Lerp(outsideWindowSourceVelocity, windVelocity, insideWindStrength);

      windMag = windVelocity.magnitude;
      float shaderWindSpeed = Mathf.Max(5f, windMag * 5f);
      windTimeSpeed = Mathf.MoveTowards(windTimeSpeed, shaderWindSpeed, Time.deltaTime * 0.5f);

      // Steamy windows
      targetCondensation = Shower.steamyBathroom ? 1f : 0f;
      // At 0.1 per second the fog takes ten seconds to build or clear.
      currentCondensation = Mathf.MoveTowards(currentCondensation, targetCondensation, Time.deltaTime * 0.1f);
      Shader.SetGlobalFloat("_Steamy", currentCondensation);
   }

   public void SetWeatherType(WeatherTypes type)
   {
      // The previous target colours become the start of the new blend.
      prevWeatherType = weatherType;
      weatherType = type;
      weatherChangeTime = Time.time;
      prevSkyColor = skyColor;
      prevLightColor = lightColor;
      prevRainColor = currentRainColor;
      prevFarRainColor = currentFarRainColor;
      if (weatherType == WeatherTypes.sunny)
      {
         skyColor = sunnySkyColor;
         lightColor = sunnyLightColor;
         currentRainColor = Color.clear;
         currentFarRainColor = Color.clear;
      }
      else
      {
         skyColor = rainySkyColor;
         lightColor = rainyLightColor;
         currentRainColor = rainColor;
         currentFarRainColor = farRainColor;
      }
   }

   private WeatherTypes[] weatherForHourSections;
   public int currentHour;
   public void GenerateWeatherSections()
   {
      System.DateTime t = System.DateTime.Now;
      // The seed is built only from the year, day of month and hour.
      System.Random rnd = new System.Random(int.Parse(string.Concat(t.Year, t.Day, t.Hour)));

      // Weather can change every 15 seconds.
      int numSections = (int)((60f /15f)*60f);
      weatherForHourSections = new WeatherTypes[numSections];
      // Rain covers between 48 and 144 of the 240 sections.
      int numRainMin = Mathf.RoundToInt(numSections / 5f);
      int numRainMax = Mathf.RoundToInt((numSections*3f) / 5f);
      int numRain = Mathf.RoundToInt(Mathf.Lerp(numRainMin, numRainMax, (float)rnd.NextDouble()));
      int stormLengthMin = 2;
      int stormLengthMax = 8;
      // Since numRain never exceeds 144, a sunny section always remains and the search below ends.
      while (numRain > 0)
      {
         int rainPeriodLength = Mathf.RoundToInt(Mathf.Lerp(stormLengthMin, stormLengthMax, (float)rnd.NextDouble()));
         rainPeriodLength = System.Math.Min(rainPeriodLength, numRain);
         // Picks a start from 0 to 238, then walks forward, wrapping around, to the first sunny
         // section.
         int tryStart =  Mathf.FloorToInt((float)rnd.NextDouble() * (numSections - 1f));

         while (weatherForHourSections[tryStart] != WeatherTypes.sunny)
         {
            tryStart += 1;
            if (tryStart >= numSections)
            {
               tryStart = 0;
            }
         }
         // A stretch stops at existing rain or at the array end, and the rest is placed by later
         // passes.
         for (int i = tryStart; i - tryStart < rainPeriodLength && i < numSections; i++)
         {
            if (weatherForHourSections[i] != WeatherTypes.sunny)
            {
               break;
            }
            else
            {
               weatherForHourSections[i] = WeatherTypes.rain;
               numRain--;
            }
         }
      }
   }

   int GetCurrentSectionIndex()
   {
      System.DateTime t = System.DateTime.Now;
      // Returns 0 to 239; for example, 12:37:50 gives 37*4 + 3 = 151.
      return t.Minute * 4 + t.Second / 15;
   }

   void OnDestroy()
   {
      Destroy(skyMat);
      Destroy(rainMat);
      Destroy(farRainMat);
   }

   // Used by wall Rain
   public float GetRainLerp()
   {
      // Gives the rain amount from 0 to 1, rising during a change into rain and falling during a
      // change out of it.
      if (weatherType == WeatherTypes.rain)
      {
         return weatherTypeLerp;
      }
      else if (prevWeatherType == WeatherTypes.rain)
      {
         return 1f-weatherTypeLerp;
      }
      return 0f;
   }
}
