// Stands in for NormalSolver, an outside helper script that recalculates a mesh's normals with a
// smoothing angle: faces meeting at a sharper angle keep a hard edge.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NormalSolver
{
    /// <summary>
    /// Each triangle corner gets the area-weighted sum of its own face normal and those of the
    /// other triangles at the same position whose normals lie within angle degrees of it. The
    /// mesh keeps its vertices, so a vertex shared by triangles that disagree keeps the normal of
    /// the last of them.
    /// </summary>
    public static void RecalculateNormals(Mesh mesh, float angle)
    {
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        float cosAngle = (float)Math.Cos(angle * Math.PI / 180.0);

        // Unnormalised face normals: their length is twice the triangle's area
        Vector3[] faceNormals = new Vector3[triangles.Length / 3];
        Dictionary<Vector3, List<int>> facesAtPosition = new Dictionary<Vector3, List<int>>();
        for (int f = 0; f < faceNormals.Length; f++)
        {
            Vector3 a = vertices[triangles[f * 3]];
            Vector3 b = vertices[triangles[f * 3 + 1]];
            Vector3 c = vertices[triangles[f * 3 + 2]];
            faceNormals[f] = Vector3.Cross(b - a, c - a);

            for (int k = 0; k < 3; k++)
            {
                Vector3 position = vertices[triangles[f * 3 + k]];
                List<int> faces;
                if (!facesAtPosition.TryGetValue(position, out faces))
                {
                    faces = new List<int>();
                    facesAtPosition.Add(position, faces);
                }
                faces.Add(f);
            }
        }

        Vector3[] normals = new Vector3[vertices.Length];
        for (int f = 0; f < faceNormals.Length; f++)
        {
            Vector3 ownNormal = faceNormals[f].normalized;
            for (int k = 0; k < 3; k++)
            {
                int vertex = triangles[f * 3 + k];
                Vector3 sum = faceNormals[f];
                foreach (int other in facesAtPosition[vertices[vertex]])
                {
                    if (other != f && Vector3.Dot(ownNormal, faceNormals[other].normalized) >= cosAngle)
                    {
                        sum += faceNormals[other];
                    }
                }
                normals[vertex] = sum.normalized;
            }
        }

        mesh.normals = normals;
    }
}
