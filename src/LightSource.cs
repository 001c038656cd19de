/*
 * Tags an object with how much light it gives: none, dim or high.
 */
using UnityEngine;

public class LightSource : MonoBehaviour
{
    public enum LightAmount
    {
        none,
        dim,
        high
    }
    
    public LightAmount lightAmount;
}
