/*
 * Gives one renderer its own copy of its material so alpha can be set per column, and destroys
 * that copy with the object. PrepMaterials must run before SetAlpha.
 */
using UnityEngine;

public class LightColumnRenderer : MonoBehaviour
{
    private Material mat;
    private MeshRenderer meshRenderer;

    public void PrepMaterials()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        mat = new Material(meshRenderer.sharedMaterial);
        meshRenderer.sharedMaterial = mat;
    }

    public void SetAlpha(float a)
    {
        mat.SetFloat("_alpha", a);
    }

    void OnDestroy()
    {
        Destroy(mat);
    }
}
