/*
 * Gives each panel its own material copy with a random texture offset so patterns differ, and
 * destroys the copy with the panel.
 */
using UnityEngine;

public class CondensationPanel : MonoBehaviour
{
   private Material mat;
   private MeshRenderer m;

   void Start()
   {
      m = GetComponent<MeshRenderer>();
      mat = new Material(m.sharedMaterial);
      mat.SetTextureOffset("_MainTex", new Vector2(Random.value, Random.value));
      m.sharedMaterial = mat;
   }

   void OnDestroy()
   {
      Destroy(mat);
   }
}
