/*
 * Stores a Vector3 as three floats in x, y, z order and reads them back in that order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SaveGamePro.Types
{
	public class SaveGameTypeVector3 : SaveGameType
	{
		public SaveGameTypeVector3 ()
			: base (typeof (Vector3))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			// C# evaluates arguments left to right, so the first float read becomes x, matching
			// Write.
			return new Vector3 (saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>());
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			Vector3 vec = (Vector3)data;
			saveGameWriter.Write(vec.x);
			saveGameWriter.Write(vec.y);
			saveGameWriter.Write(vec.z);
		}
	}
}
