/*
 * Two mesh utilities for this object's MeshFilter. One logs the largest vertex distance from the
 * origin and the z extent. The other replaces the mesh with a cube of side 4 centred on the
 * origin. The cube has only eight shared corners, so each normal points diagonally out from the
 * centre, or in when reverse is set, which gives smooth rather than flat shading.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshHelper : MonoBehaviour
{
    void Start()
    {
        
    }

    public void FindHighestMagnitudePoint()
    {
        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;

        // maxMag starts at 0, so an empty mesh logs 0 together with infinite z bounds.
        float maxMag = 0;
        float maxZ = Mathf.NegativeInfinity;
        float minZ = Mathf.Infinity;

        foreach (var v in mesh.vertices)
        {
            if (v.magnitude > maxMag)
            {
                maxMag = v.magnitude;
            }

            if (v.z > maxZ)
            {
                maxZ = v.z;
            }

            if (v.z < minZ)
            {
                minZ = v.z;
            }
        }
        
        H.L(maxMag, maxZ, minZ);

    }


    public void MakeLightCube(bool reverse = false)
    {
        Mesh mesh = new Mesh();

        var vertices = new List<Vector3>();

        vertices.Add(new Vector3(-2f, -2f, 2f));
        vertices.Add(new Vector3(-2f, 2f, 2f));
        vertices.Add(new Vector3(-2f, -2f, -2f));
        vertices.Add(new Vector3(-2f, 2f, -2f));
        vertices.Add(new Vector3(2f, -2f, 2f));
        vertices.Add(new Vector3(2f, 2f, 2f));
        vertices.Add(new Vector3(2f, -2f, -2f));
        vertices.Add(new Vector3(2f, 2f, -2f));

        var normals = new List<Vector3>();

        foreach (var vert in vertices)
        {
            // For example, corner (2,2,2) gets normal (0.577, 0.577, 0.577), or its negative when
            // reverse is set.
            normals.Add(vert.normalized * (reverse ? -1 : 1));
        }

        var triangles = new List<int>();

        // Twelve triangles, two per face; reverse flips only the normals, not this winding.
        triangles.Add(1);
        triangles.Add(2);
        triangles.Add(0);
        triangles.Add(1);
        triangles.Add(3);
        triangles.Add(2);
        triangles.Add(3);
        triangles.Add(1);
        triangles.Add(5);
        triangles.Add(7);
        triangles.Add(3);
        triangles.Add(5);
        triangles.Add(7);
        triangles.Add(5);
        triangles.Add(4);
        triangles.Add(6);
        triangles.Add(7);
        triangles.Add(4);
        triangles.Add(6);
        triangles.Add(4);
        triangles.Add(0);
        triangles.Add(2);
        triangles.Add(6);
        triangles.Add(0);
        triangles.Add(1);
        triangles.Add(0);
        triangles.Add(4);
        triangles.Add(5);
        triangles.Add(1);
        triangles.Add(4);
        triangles.Add(7);
        triangles.Add(6);
        triangles.Add(2);
        triangles.Add(3);
        triangles.Add(7);
        triangles.Add(2);

        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.triangles = triangles.ToArray();

        // The new mesh replaces sharedMesh, so the filter no longer references its previous mesh.
        GetComponent<MeshFilter>().sharedMesh = mesh;
    }
}
