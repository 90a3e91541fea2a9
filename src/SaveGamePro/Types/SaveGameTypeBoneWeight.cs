/*
 * Converts a BoneWeight to and from eight values: the four bone indices as ints, then the four
 * weights as floats.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeBoneWeight : SaveGameType
    {
        public SaveGameTypeBoneWeight() : base(typeof(BoneWeight)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            // Object initializers run in textual order, so the fields take values off the stream
            // in the same sequence Write produced them.
            return new BoneWeight()
            {
                boneIndex0 = saveGameReader.Read<int>(),
                boneIndex1 = saveGameReader.Read<int>(),
                boneIndex2 = saveGameReader.Read<int>(),
                boneIndex3 = saveGameReader.Read<int>(),
                weight0 = saveGameReader.Read<float>(),
                weight1 = saveGameReader.Read<float>(),
                weight2 = saveGameReader.Read<float>(),
                weight3 = saveGameReader.Read<float>()
            };
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            BoneWeight boneWeight = (BoneWeight)data;
            // Indices go first, then weights, and Read relies on this exact order.
            saveGameWriter.Write(boneWeight.boneIndex0);
            saveGameWriter.Write(boneWeight.boneIndex1);
            saveGameWriter.Write(boneWeight.boneIndex2);
            saveGameWriter.Write(boneWeight.boneIndex3);
            saveGameWriter.Write(boneWeight.weight0);
            saveGameWriter.Write(boneWeight.weight1);
            saveGameWriter.Write(boneWeight.weight2);
            saveGameWriter.Write(boneWeight.weight3);
        }
    }
}
