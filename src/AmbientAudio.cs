/*
 * Drives the outdoor ambient sound each frame from the shared weather state and the current view
 * focus. The rain and wind sources scale their inspector volumes by the rain lerp and by wind
 * magnitude over its maximum, and pause when that amount is zero. The town loop starts at a random
 * point in its clip. The outdoor mixer group's volume is then set in decibels from whether any
 * window is open and whether the view is on an open window.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public class AmbientAudio : MonoBehaviour{
    public AudioMixerGroup outdoorsGroup;
    public AudioSource rainAudio;
    public AudioSource windAudio;
    public AudioSource townAudio;
    float maxRainAudio;
    float maxWindAudio;
    float windowProximityVal;

    void Start(){
        // The inspector volumes are captured once as ceilings, and Update multiplies them by the
        // weather amounts.
        maxRainAudio = rainAudio.volume;
        maxWindAudio = windAudio.volume;

        townAudio.time = townAudio.clip.length*UnityEngine.Random.value;
        townAudio.Play();
    }

    void Update(){
        float rainAmount = Weather.weather.GetRainLerp();
        if(rainAmount > 0){
            if(!rainAudio.isPlaying) rainAudio.Play();
            rainAudio.volume = rainAmount*maxRainAudio;
        }
        else if(rainAudio.isPlaying){
            rainAudio.Pause();
        }

        float windAmount = Weather.weather.outsideWindMag/Weather.weather.maxWindMag;
        if (windAmount>0){
            if(!windAudio.isPlaying) windAudio.Play();
            windAudio.volume = windAmount*maxWindAudio;
        }
        else if(windAudio.isPlaying){
            windAudio.Pause();
        }

        bool windowFocused = FocusController.viewFocus is Window || FocusController.viewPlaceable?.furniture is Window;

        Window window = null;
        if(windowFocused) window = (FocusController.viewFocus is Window)?FocusController.viewFocus as Window :  FocusController.viewPlaceable?.furniture as Window;
        float targetWindowProximityVal = (window != null && window.furnitureData.open && window.furnitureData.visualFloatZero > 0)?1:0;
        // Eases toward 0 or 1 at 3 units per second, so a full fade takes about a third of a
        // second.
        windowProximityVal =  Mathf.MoveTowards(windowProximityVal, targetWindowProximityVal, Time.deltaTime*3);

        float hasOpenWindows = Window.allWindows.Where(x=>x.OpenedAndPaneUp()).Count() > 0 ?1:0;

        // The gain never reaches zero, so Log10 stays finite. With no open window it is between
        // 0.75*0.25 = 0.1875 and 0.25. With the view on an open window it is 1*1 = 1.
        float vol = ((windowProximityVal*0.25f)+0.75f)*(0.25f+0.75f*hasOpenWindows);
        // 20*log10 turns linear gain into decibels: 1 gives 0 dB and 0.1875 gives about -14.5 dB.
        outdoorsGroup.audioMixer.SetFloat("OutsideVolume", Mathf.Log10(vol) * 20);
    }
}
