using UnityEngine;

/// <summary>
/// Renders its camera into a new texture made like baseTexture.
/// </summary>
public class SnapshotCamera : MonoBehaviour
{
    public RenderTexture baseTexture;

    public Texture TakeSnapShot()
    {
        Camera cam = GetComponent<Camera>();
        RenderTexture tex = new RenderTexture(baseTexture);
        cam.targetTexture = tex;
        cam.Render();
        cam.targetTexture = null;
        return tex;
    }
}
