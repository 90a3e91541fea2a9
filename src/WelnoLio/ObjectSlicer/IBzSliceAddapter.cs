/*
 * A mesh adapter contract for slicing: world positions by index, with or without mesh data, a
 * mesh-data check, a mesh rebuild with materials and renderer, and the object's world center.
 */
using UnityEngine;

namespace WelnoLio.ObjectSlicer
{
    public interface IBzSliceAddapter
    {
        Vector3 GetWorldPos(int index);
        Vector3 GetWorldPos(BzMeshData meshData, int index);
        bool Check(BzMeshData meshData);
        void RebuildMesh(Mesh mesh, Material[] materials, Renderer meshRenderer);
        Vector3 GetObjectCenterInWorldSpace();
    }
}
