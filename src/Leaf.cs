/*
 * Builds curled copies of a leaf mesh, picks one at random, and sways the leaf toward the wind.
 * GenerateMeshes must run before AssignMesh, which indexes the list it fills. Wind is reapplied
 * each frame only while the plant has view focus.
 */
using System.Collections.Generic;
using UnityEngine;


public class Leaf : Branchable
{
	public void AssignMesh(ref System.Random r)
	{
		FindComponents();
		// The upper bound of Next is exclusive, so every index in meshes can be picked.
		meshFilter.sharedMesh = meshes[r.Next(0, meshes.Count)];
	}

    public List<Mesh> meshes;
    private MeshFilter meshFilter;
    private bool cup;
    private float windOffset;
    Quaternion originalLocalRotation;
    

    private void Start()
    {
        originalLocalRotation = transform.localRotation;
        windOffset = plant.GetHandyRandomInRange(0f, 1f);
        ApplyWind();
    }

    public void GenerateMeshes(List<float> curlAmounts, bool _cup)
	{
		cup = _cup;
		FindComponents();
		Mesh main = meshFilter.sharedMesh;
		meshes = new List<Mesh>();
		
		// The largest squared distance over all vertices; it normalizes each vertex's curl weight.
		float biggestXYMag = 0f;
		foreach(Vector3 v in main.vertices)
		{
			if(GetXYMag(v) > biggestXYMag)
			{
				biggestXYMag = GetXYMag(v);
			}
		}

		foreach(float f in curlAmounts)
		{
			Mesh newMesh = new Mesh();
			List<Vector3> list = new List<Vector3>();
			Vector3 offset = new Vector3(0f, 0f, f);
			foreach(Vector3 v  in main.vertices)
			{
				// Each vertex moves along z by f times one minus its share of the largest
				// distance. With f 0.2, a vertex at a quarter of it moves 0.15, and the farthest
				// vertex does not move.
				Vector3 coilTweak = v + offset * Mathf.Abs(1f - (GetXYMag(v)/biggestXYMag));
				list.Add(coilTweak);
			}
			newMesh.vertices = list.ToArray();
			newMesh.triangles = main.triangles;
			newMesh.uv = main.uv;
			newMesh.normals = main.normals;
			meshes.Add(newMesh);
		}
	}

void FindComponents()
	{
		meshFilter = GetComponentInChildren<MeshFilter>();
	}

	private float GetXYMag(Vector3 v)
	{
		// Cup mode measures distance using both x and y; otherwise only y counts.
		if(cup)
			return new Vector2(v.x, v.y).sqrMagnitude;
		return new Vector2(0f, v.y).sqrMagnitude;
	}

	public void CleanUpMeshes()
	{
		foreach(Mesh m in meshes)
			DestroyImmediate(m);
	}

    private void Update()
    {
        if(FocusController.viewFocus == plant)
        {
            ApplyWind();
        }
    }

    void ApplyWind()
    {
        Vector3 newOrientation = Weather.weather.windVelocity;
        // The blend weight runs from 0 to windMag as the sine cycles. windOffset shifts each
        // leaf's phase by up to one full cycle.
        if(newOrientation.sqrMagnitude > 0.0001f)
        {
            Quaternion target = Quaternion.LookRotation(newOrientation + Vector3.one * 0.000001f, Vector3.up);
            //the 0.000001f thing is a hack which fixes the problem that if a leaf is pointed directly at the wind the rotation from a quaternion to a vector3 can result in a NAN value.

            //I don't know exactly why I need lower values for this % when NOT updating per frame , but it's not worth exploring again.
            transform.localRotation = Quaternion.Lerp(originalLocalRotation, target, Weather.weather.windMag * (0.5f + 0.5f * Mathf.Sin(2 * windOffset * Mathf.PI + Time.time * Weather.weather.windTimeSpeed)));
        }
    }
}
