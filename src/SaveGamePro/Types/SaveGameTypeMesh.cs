using UnityEngine;

namespace SaveGamePro.Types
{
    /// <summary>
    /// Stores a mesh's bind poses, bone weights, bounds, colours, normals, tangents, first UV set
    /// and vertices.
    /// </summary>
    public class SaveGameTypeMesh : SaveGameType
    {
        public SaveGameTypeMesh() : base(typeof(Mesh)) { }

        /// <summary>
        /// The initializer sets the properties in source order, so the read order matches Write.
        /// Vertices are assigned last, after the per-vertex arrays.
        /// </summary>
        public override object Read(SaveGameReader saveGameReader)
        {
            return new Mesh()
            {
                bindposes = saveGameReader.ReadArray<Matrix4x4>(),
                boneWeights = saveGameReader.ReadArray<BoneWeight>(),
                bounds = saveGameReader.Read<Bounds>(),
                colors32 = saveGameReader.ReadArray<Color32>(),
                normals = saveGameReader.ReadArray<Vector3>(),
                tangents = saveGameReader.ReadArray<Vector4>(),
                uv = saveGameReader.ReadArray<Vector2>(),
                vertices = saveGameReader.ReadArray<Vector3>()
            };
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
