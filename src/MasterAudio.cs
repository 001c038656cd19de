/*
 * Fades master volume in from silence over about a second, scaled by the saved sound-effect
 * volume.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MasterAudio : MonoBehaviour
{
    public AudioMixerGroup masterGroup;
    private float currentVolume;

    private void Awake()
    {
        masterGroup.audioMixer.SetFloat("MasterVolume", -80);
    }

    private void Update()
    {
        float targetVolume = 1;

        currentVolume = Mathf.MoveTowards(currentVolume, targetVolume, Time.deltaTime);

        // Converts linear gain to decibels: 0.5 gives about -6 dB, and zero gives negative
        // infinity.
        masterGroup.audioMixer.SetFloat("MasterVolume", Mathf.Log10(currentVolume * SaveLoad.gameState.generalData.sfxVolume) * 20);


    }

}
