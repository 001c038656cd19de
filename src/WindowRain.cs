/*
 * Waits until Weather has created its rain materials, then assigns the near or far one to this
 * mesh once.
 */
using UnityEngine;

// Apply appropriate material for rain.
public class WindowRain : MonoBehaviour
{
   public bool near;
   private bool materialAssigned;

   void Update()
   {
      if (Weather.rainMat != null && !materialAssigned)
      {
         GetComponent<MeshRenderer>().sharedMaterial = near ? Weather.rainMat : Weather.farRainMat;
         materialAssigned = true;
      }

   }
}
