/*
 * Stores a Vector4 as four floats in x, y, z, w order and reads them back in the same order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SaveGamePro.Types
{
	public class SaveGameTypeVector4 : SaveGameType
	{
		public SaveGameTypeVector4 ()
			: base (typeof (Vector4))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			// Arguments evaluate left to right, so the four reads land in x, y, z, w exactly as
			// Write emitted them.
			return new Vector4(saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>());
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			Vector4 vec = (Vector4)data;
			saveGameWriter.Write(vec.x);
			saveGameWriter.Write(vec.y);
			saveGameWriter.Write(vec.z);
			saveGameWriter.Write(vec.w);
		}
	}
}
