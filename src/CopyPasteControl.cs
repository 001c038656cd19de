/*
 * Gives a lazily found shared instance and, on WebGL only, asks RunJS to add a click listener on
 * Awake.
 */
using UnityEngine;

public class CopyPasteControl : MonoBehaviour
{
   private static CopyPasteControl _copyPasteControl;
   public static CopyPasteControl copyPasteControl
   {
      get
      {
         if (_copyPasteControl == null)
         {
            _copyPasteControl = FindObjectOfType<CopyPasteControl>();
         }
         return _copyPasteControl;
      }
   }

   void Awake()
   {
      if (Application.platform == RuntimePlatform.WebGLPlayer)
      {
         RunJS.runJS.AddClickListener();
      }
   }
}
