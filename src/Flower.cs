/*
 * Sets up a flower's renderers. Petal shader values and materials are shared, while bloom timing
 * and gradient position are set per instance through a property block.
 */
using UnityEngine;

public class Flower : Branchable
{
	public float shaderBoostZ;
	public float shaderBoostY;
	public float shaderMinZ;//possibly will just leave these as constants, but let's give them Gene functionality since we can use a curve
	public float shaderMaxZ;
	public float shaderBloomScale;


	//different renderers so we can set all of them a different color or shape scale
	public MeshRenderer centerRenderer;
	public MeshRenderer[] petalRenderers;
	public MeshRenderer glowRenderer;
	public Transform scaleThis;

	/// <summary>
	/// Writes straight onto the material, so every renderer sharing petalMat changes at once.
	/// </summary>
	public void ApplyChangesToPetalMaterial(Material petalMat)//used for shared gene settings, and for looking good in the editor
	{
		petalMat.SetFloat("_BoostZ", shaderBoostZ);
		petalMat.SetFloat("_BoostY", shaderBoostY);
		petalMat.SetFloat("_minZ", shaderMinZ);
		petalMat.SetFloat("_maxZ", shaderMaxZ);
		petalMat.SetFloat("_bloomScale", shaderBloomScale);
	}

	public void ApplyMaterials(Material centerMat, Material petalMat, Material glowMat)//one of these could probably be shared
	{
		if(centerRenderer != null)
			centerRenderer.sharedMaterial = centerMat;
		
		foreach(MeshRenderer mr in petalRenderers)
			mr.sharedMaterial = petalMat;

		// A null glow material hides the glow object; glowRenderer itself must be set either way.
		if(glowMat != null)
			glowRenderer.sharedMaterial = glowMat;
		else
			glowRenderer.gameObject.SetActive(false);
	}

	//this one is per instance, not sharable, for timing and gradients
	public void SetInstanceVariables(float offsetVal, float gradientVal)
	{
		// For example, offsetVal 0.5 with offsetBlossomTimeBoost 2 gives a bloom mod of 1. When
		// blossomTime is under 0.001 the mod is forced to 0.
		float bloomTimeMod = offsetVal * plant.offsetBlossomTimeBoost;
		if(plant.blossomTime < 0.001f)
			bloomTimeMod = 0f;

		// A property block sets these per renderer without making material copies, so the shared
		// petal material is left untouched.
		MaterialPropertyBlock mpb = new MaterialPropertyBlock();
	   	mpb.SetFloat("_bloomMod", bloomTimeMod);
        mpb.SetFloat("_Color1Grad", gradientVal);
		foreach(MeshRenderer mr in petalRenderers)
			mr.SetPropertyBlock(mpb);
	}
}
