/*
 * Exposes this object's AudioSource statically; it is null until Start runs.
 */
using UnityEngine;

public class PrizeCollectAudio : MonoBehaviour
{
    public static AudioSource audioSource;

    void Start()
    {
      audioSource = GetComponent<AudioSource>();
    }
}
