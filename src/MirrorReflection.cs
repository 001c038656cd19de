/*
 * Gives each mirror its own copy of the render texture and material, so this camera's image shows
 * only on this renderer; OnDestroy releases both copies.
 */
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
	public RenderTexture baseTexture;

	private RenderTexture rTexture;

	private Material mat;

	public MeshRenderer reflectionRenderer;

	private void Awake()
	{
		rTexture = new RenderTexture(baseTexture);
		GetComponent<Camera>().targetTexture = rTexture;
		mat = new Material(reflectionRenderer.sharedMaterial);
		mat.SetTexture("_MainTex", rTexture);
		reflectionRenderer.sharedMaterial = mat;
	}

	private void OnDestroy()
	{
		Object.Destroy(mat);
		Object.Destroy(rTexture);
	}
}
