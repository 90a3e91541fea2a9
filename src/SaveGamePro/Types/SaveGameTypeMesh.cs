/*
 * Saves a Mesh as bind poses, bone weights, bounds, 32-bit colors, normals, tangents, the first UV
 * set and vertices, and rebuilds a new mesh from them. Read takes every array off the stream
 * before building the mesh, because the vertices come last in the stored layout.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeMesh : SaveGameType
    {
        public SaveGameTypeMesh() : base(typeof(Mesh)) { }

        /// <summary>
        /// The values are read in the same order as Write.
        /// Vertices are assigned first, then the per-vertex arrays, then the bounds.
        /// </summary>
        public override object Read(SaveGameReader saveGameReader)
        {
            // These reads follow Write's order exactly, with the bounds between the bone weights
            // and the colors.
            Matrix4x4[] bindposes = saveGameReader.ReadArray<Matrix4x4>();
            BoneWeight[] boneWeights = saveGameReader.ReadArray<BoneWeight>();
            Bounds bounds = saveGameReader.Read<Bounds>();
            Color32[] colors32 = saveGameReader.ReadArray<Color32>();
            Vector3[] normals = saveGameReader.ReadArray<Vector3>();
            Vector4[] tangents = saveGameReader.ReadArray<Vector4>();
            Vector2[] uv = saveGameReader.ReadArray<Vector2>();
            Mesh mesh = new Mesh()
            {
                vertices = saveGameReader.ReadArray<Vector3>()
            };
            mesh.bindposes = bindposes;
            mesh.boneWeights = boneWeights;
            mesh.colors32 = colors32;
            mesh.normals = normals;
            mesh.tangents = tangents;
            mesh.uv = uv;
            // The bounds are set last, so the stored box is the one the mesh ends up with.
            mesh.bounds = bounds;
            return mesh;
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Mesh mesh = (Mesh)data;
            saveGameWriter.Write(mesh.bindposes);
            saveGameWriter.Write(mesh.boneWeights);
            saveGameWriter.Write(mesh.bounds);
            saveGameWriter.Write(mesh.colors32);
            saveGameWriter.Write(mesh.normals);
            saveGameWriter.Write(mesh.tangents);
            saveGameWriter.Write(mesh.uv);
            saveGameWriter.Write(mesh.vertices);
        }
    }
}
