/*
 * A camera post-effect that sets a pixelation material's aspect ratio and density each frame and
 * blits the screen through it, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class PixelateImageEffect : MonoBehaviour {

    public Material material;
	
    public int pixelDensity = 80;

    public int pixelDensityRange;
    public float pixelDensityTime = 1f;

 

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Vector2 aspectRatioMultiplier;

        //free up extra space when going all horizontal or all vertical since the shader doesn't care
        if (Screen.height > Screen.width)
        {
            // The shorter side is scaled down; for example, 1080x1920 portrait gives (0.5625, 1).
            aspectRatioMultiplier = new Vector2((float)Screen.width / Screen.height, 1);
        }
        else
        {
            aspectRatioMultiplier = new Vector2(1, (float)Screen.height / Screen.width);
        }

        material.SetVector("_AspectRatioMultiplier", aspectRatioMultiplier);

        // Density swings by up to pixelDensityRange around pixelDensity; for example, 80 with
        // range 10 moves between 70 and 90.
        int density = pixelDensity + Mathf.FloorToInt(Mathf.Sin(PDTime.time * pixelDensityTime) * pixelDensityRange);
        material.SetInt("_PixelDensity", density);
        Graphics.Blit(source, destination, material);
    }
}
