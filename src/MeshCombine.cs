/*
 * Merges the meshes of child objects into this object's own mesh, and trims triangles from that
 * mesh. CombineChildrenMesh bakes every child's mesh with its transform into one new mesh, hides
 * the children's renderers and reuses the first child's materials. The three delete methods share
 * one scheme: they drop a number of leading triangle indices, rebuild the vertex list so that
 * vertices with equal positions are merged, write the new data back and recompute normals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MeshCombine : MonoBehaviour {
    int[] _triangleStore;
    Vector3[] _verticeStore;


    public void CombineChildrenMesh() {
        // The object is moved to the origin with no rotation so that each child's
        // localToWorldMatrix equals its placement relative to this object; the saved pose is put
        // back at the end.
        Quaternion savedRotation = this.transform.rotation;
        Vector3 savedPosition = this.transform.position;
        this.transform.rotation = Quaternion.identity;
        this.transform.position = Vector3.zero;


        // The result includes this object's own MeshFilter, whose slot is skipped below and keeps
        // a null mesh.
        MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        int i = 0;
        // Needs at least one child, and that first child must carry a MeshRenderer; its materials
        // become the combined mesh's materials.
        Material[] mats = transform.GetChild(0).GetComponent<MeshRenderer>().materials;

        while (i < meshFilters.Length) {
            if (meshFilters[i].transform != this.transform) {
                combine[i].mesh = meshFilters[i].sharedMesh;
                combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
                meshFilters[i].GetComponent<Renderer>().enabled = false;
            }
            i++;
        }
        // Drops the empty slots, such as the one left for this object itself.
        combine = combine.Where(c => c.mesh != null).ToArray();



        this.transform.GetComponent<MeshFilter>().mesh = new Mesh();
        this.transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        this.transform.GetComponent<MeshRenderer>().materials = mats;

        this.transform.rotation = savedRotation;
        this.transform.position = savedPosition;
    }

    /// <summary>
    /// Removes the first count triangles and keeps UVs. count becomes an index count: with count 2,
    /// indices 0 to 5 are skipped and index 6 is written to newTriangles[0], because j keeps the
    /// original 6 as the offset.
    /// </summary>
    public void DeleteteTrianglesBlendCount(int count) {
        count *= 3;
        Vector3[] oldVertices = GetComponent<MeshFilter>().mesh.vertices;
        Vector2[] oldUV = GetComponent<MeshFilter>().mesh.uv;
        int[] oldTriangles = GetComponent<MeshFilter>().mesh.triangles;
        int[] newTriangles = new int[oldTriangles.Length - count];


        List<Vector3> storeVertices = new List<Vector3>();
        List<Vector2> storeUV = new List<Vector2>();

        for (int i = 0, j = count; i < oldTriangles.Length; i++) {
            if (count > 0) {
                count--;
            }
            else {
                // Vertices are merged by position: a position already stored reuses its new index,
                // so shared corners point at one vertex.
                int index = storeVertices.IndexOf(oldVertices[oldTriangles[i]]);
                if (index == -1) {
                    storeVertices.Add(oldVertices[oldTriangles[i]]);
                    // UVs are collected only when the mesh has them, and then in step with
                    // storeVertices.
                    if (oldUV.Length > 0) storeUV.Add(oldUV[oldTriangles[i]]);
                    newTriangles[i - j] = storeVertices.Count - 1;
                }
                else {
                    newTriangles[i - j] = index;
                }
            }
        }

        int[] newTrianglesArray = newTriangles.Distinct().ToArray();
        Vector3[] newVerticesArray = storeVertices.Distinct().ToArray();
        GetComponent<MeshFilter>().mesh.Clear();
        GetComponent<MeshFilter>().mesh.vertices = newVerticesArray;
        GetComponent<MeshFilter>().mesh.triangles = newTriangles;
        GetComponent<MeshFilter>().mesh.uv = storeUV.ToArray();
        NormalSolver.RecalculateNormals(GetComponent<MeshFilter>().mesh, 0);
    }

    /// <summary>
    /// Works like DeleteteTrianglesBlendCount but collects no UVs, so the rebuilt mesh carries no
    /// UV data after Clear.
    /// </summary>
    public void DeleteteTrianglesCount(int count) {
        count *= 3;
        Vector3[] oldVertices = GetComponent<MeshFilter>().mesh.vertices;
        Vector2[] oldUV = GetComponent<MeshFilter>().mesh.uv;
        int[] oldTriangles = GetComponent<MeshFilter>().mesh.triangles;
        int[] newTriangles = new int[oldTriangles.Length - count];


        List<Vector3> storeVertices = new List<Vector3>();

        for (int i = 0, j = count; i < oldTriangles.Length; i++) {
            if (count > 0) {
                count--;
            }
            else {
                int index = storeVertices.IndexOf(oldVertices[oldTriangles[i]]);
                if (index == -1) {
                    storeVertices.Add(oldVertices[oldTriangles[i]]);
                    newTriangles[i - j] = storeVertices.Count - 1;
                }
                else {
                    newTriangles[i - j] = index;
                }
            }
        }

        int[] newTrianglesArray = newTriangles.Distinct().ToArray();
        Vector3[] newVerticesArray = storeVertices.Distinct().ToArray();
        GetComponent<MeshFilter>().mesh.Clear();
        GetComponent<MeshFilter>().mesh.vertices = newVerticesArray;
        GetComponent<MeshFilter>().mesh.triangles = newTriangles;
        NormalSolver.RecalculateNormals(GetComponent<MeshFilter>().mesh, 89);
    }

    public void DeletetFromMeshInfo(MeshInfoHolder info) {
        // Only the length of the holder's list is used: that many leading indices are removed, not
        // a multiple of three.
        int count = info._triangleList.Count;
        Vector3[] oldVertices = GetComponent<MeshFilter>().mesh.vertices;
        Vector2[] oldUV = GetComponent<MeshFilter>().mesh.uv;
        int[] oldTriangles = GetComponent<MeshFilter>().mesh.triangles;
        int[] newTriangles = new int[oldTriangles.Length - count];

        List<Vector3> storeVertices = new List<Vector3>();

        for (int i = 0, j = count; i < oldTriangles.Length; i++) {
            if (count > 0) {
                count--;
            }
            else {
                int index = storeVertices.IndexOf(oldVertices[oldTriangles[i]]);
                if (index == -1) {
                    storeVertices.Add(oldVertices[oldTriangles[i]]);
                    newTriangles[i - j] = storeVertices.Count - 1;
                }
                else {
                    newTriangles[i - j] = index;
                }
            }
        }
        int[] newTrianglesArray = newTriangles.Distinct().ToArray();
        Vector3[] newVerticesArray = storeVertices.Distinct().ToArray();
        GetComponent<MeshFilter>().mesh.Clear();
        GetComponent<MeshFilter>().mesh.vertices = newVerticesArray;
        GetComponent<MeshFilter>().mesh.triangles = newTriangles;
        // Unlike the other two methods, normals come from Unity's own RecalculateNormals.
        GetComponent<MeshFilter>().mesh.RecalculateNormals();
    }

    /// <summary>
    /// Projects each vertex onto the XZ plane, scaled by the mesh bounds; for x 2 and a bounds
    /// width of 4 the u value is 0.5.
    /// </summary>
    Vector2[] CalculateUV(Vector3[] vertices, Mesh mesh) {
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++) {
            uvs[i] = new Vector2((vertices[i].x) / mesh.bounds.size.x, (vertices[i].z) / mesh.bounds.size.z);
        }
        return uvs;
    }
}
