/*
 * Stores a Matrix4x4 as four Vector4 columns, column 0 through 3, and rebuilds the matrix by
 * setting those columns in the same order.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeMatrix4x4 : SaveGameType
    {
        public SaveGameTypeMatrix4x4() : base(typeof(Matrix4x4)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            Matrix4x4 matrix4X4 = new Matrix4x4();
            // The matrix starts as all zeros and every column is overwritten, so each of the
            // sixteen entries comes from the stream.
            matrix4X4.SetColumn(0, saveGameReader.Read<Vector4>());
            matrix4X4.SetColumn(1, saveGameReader.Read<Vector4>());
            matrix4X4.SetColumn(2, saveGameReader.Read<Vector4>());
            matrix4X4.SetColumn(3, saveGameReader.Read<Vector4>());
            return matrix4X4;
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Matrix4x4 matrix = (Matrix4x4)data;
            // Columns, not rows, are written, so Read must use SetColumn to match.
            saveGameWriter.Write(matrix.GetColumn(0));
            saveGameWriter.Write(matrix.GetColumn(1));
            saveGameWriter.Write(matrix.GetColumn(2));
            saveGameWriter.Write(matrix.GetColumn(3));
        }
    }
}
