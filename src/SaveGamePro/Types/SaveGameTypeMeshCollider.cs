/*
 * Saves a MeshCollider's convex flag, its shared mesh and its trigger flag, with the mesh stored
 * inline between the two flags. Read without a target gets a collider through GetOrCreate and
 * passes it to the two-argument Read.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeMeshCollider : SaveGameType
    {
        public SaveGameTypeMeshCollider() : base(typeof(MeshCollider)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            var outputObj = GetOrCreate<MeshCollider>();
            Read(saveGameReader, outputObj);
            return outputObj;
        }

        public override void Read(SaveGameReader saveGameReader, object outputObj)
        {
            MeshCollider outColl = (MeshCollider)outputObj;
            outColl.convex = saveGameReader.Read<bool>();
            // The mesh is read back between the two flags, at the same place Write stores it.
            outColl.sharedMesh = saveGameReader.Read<Mesh>();
            outColl.isTrigger = saveGameReader.Read<bool>();
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            MeshCollider meshCollider = (MeshCollider)data;
            saveGameWriter.Write(meshCollider.convex);
            saveGameWriter.Write(meshCollider.sharedMesh);
            saveGameWriter.Write(meshCollider.isTrigger);
        }
    }
}
