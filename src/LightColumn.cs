/*
 * A light column whose collider mesh is widened at start, and which shares a once-per-frame camera
 * check with every enabled column. At start the collider's vertices are pushed out along their
 * normals by the material's scatter value, more the larger their x. Each renderer also gets its
 * own material. Each frame the first column to update casts a ray down through the camera position
 * and enables the back column only on columns the ray hit. LateUpdate clears the shared flag
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightColumn : LightSource
{
    public Window window;
    private static List<LightColumn> activeColumns = new List<LightColumn>();

    public GameObject backColumn;

    private void Start()
    {
        window = GetComponentInParent<Window>();

        MeshCollider meshCollider = GetComponent<MeshCollider>();

        Mesh mesh = new Mesh();
        List<Vector3> vertices = new List<Vector3>();

        float scatter = GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_Scatter");

        for(int i=0; i<meshCollider.sharedMesh.vertices.Length; i++)
        {
            Vector3 originalVertex = meshCollider.sharedMesh.vertices[i];
            Vector3 normal = meshCollider.sharedMesh.normals[i];
            // Only vertices with positive x move, and never along x. For example, scatter 0.5,
            // normal (0,1,0) and x 4 give offset (0,2,0).
            Vector3 offset = scatter * normal * Mathf.Max(0, originalVertex.x);
            offset.x = 0;

            vertices.Add(originalVertex + offset);

        }

        mesh.vertices = vertices.ToArray();
        mesh.triangles = meshCollider.sharedMesh.triangles;
        mesh.normals = meshCollider.sharedMesh.normals;


        // Only the collider gets the widened mesh; the rendered mesh is untouched.
        meshCollider.sharedMesh = mesh;

        foreach (var columnRenderer in lightColumnRenderers)
        {
            columnRenderer.PrepMaterials();
        }
    }

    void OnEnable()
    {
        activeColumns.Add(this);
    }

    void OnDisable()
    {
        activeColumns.Remove(this);
        SetBackColumnActive(false);
    }

    void Update()
    {
        // ranCheck lets only the first column that updates in a frame run the check.
        if (!ranCheck) EnableBackColumnCheck();
    }

    #region BackColumn

    static float castLength = 10f;
    private static Vector3 lastPosition;
    private static bool ranCheck = false;

    public static void EnableBackColumnCheck()
    {
        // Skipped when the camera has not moved, so back columns keep their last state.
        if (Camera.main.transform.position != lastPosition)
        {
            ranCheck = true;
            lastPosition = Camera.main.transform.position;

            Vector3 v3Length = Vector3.up * castLength;
            // The ray starts castLength above the camera and points down for castLength plus 1,
            // ending 1 unit below the camera and hitting only the light layer.
            RaycastHit[] hits = Physics.RaycastAll(new Ray(lastPosition + v3Length, -v3Length), v3Length.magnitude + 1, Constants.LIGHT_LAYERMASK);

            List<LightColumn> castedLightColumns = new List<LightColumn>();

            foreach (var hit in hits)
            {
                Color color = hit.collider.gameObject.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color");

                // A hit collider without a LightColumn adds null, which matches no column.
                castedLightColumns.Add(hit.collider.GetComponent<LightColumn>());
            }

            foreach (var column in activeColumns)
            {
                column.SetBackColumnActive(castedLightColumns.Contains(column));
            }
        }
    }

    private void LateUpdate()
    {
        // Each column clears the shared flag after all Updates, which arms the check for the next
        // frame.
        ranCheck = false;
    }

    void SetBackColumnActive(bool status)
    {
        backColumn.SetActive(status);
    }

    #endregion


    public List<LightColumnRenderer> lightColumnRenderers = new List<LightColumnRenderer>();

    public void SetAlphas(float a)
    {
        foreach (var columnRenderer in lightColumnRenderers)
        {
            columnRenderer.SetAlpha(a);
        }
    }
}
