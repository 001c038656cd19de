/*
 * Gives each panel its own material copy with a random texture offset so patterns differ, and
 * destroys the copy with the panel.
 */
using UnityEngine;

public class CondensationPanel : MonoBehaviour
{
   private Material mat;
   private MeshRenderer meshRenderer;

   void Start()
   {
      meshRenderer = GetComponent<MeshRenderer>();
      mat = new Material(meshRenderer.sharedMaterial);
      mat.SetTextureOffset("_MainTex", new Vector2(Random.value, Random.value));
      meshRenderer.sharedMaterial = mat;
   }

   void OnDestroy()
   {
      Destroy(mat);
   }
}
