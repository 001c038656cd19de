/*
 * A MonoBehaviour with empty Start and Update and no state.
 */
using UnityEngine;

public class StemUnit : MonoBehaviour
{
    
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
