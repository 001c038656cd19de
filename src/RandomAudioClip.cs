using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one of its clips, picked at random, on its audio source.
/// </summary>
public class RandomAudioClip : MonoBehaviour
{
    public List<AudioClip> clips = new List<AudioClip>();
    public AudioSource audioSource;

    // The pitch is picked between 1 and the given pitch, so repeats do not sound the same.
    public void Play(float pitch = 1f)
    {
        PlayAtPitch(Random.Range(1f, pitch));
    }

    public void PlayAtPitch(float pitch)
    {
        audioSource.clip = clips[Random.Range(0, clips.Count)];
        audioSource.pitch = pitch;
        audioSource.Play();
    }
}
