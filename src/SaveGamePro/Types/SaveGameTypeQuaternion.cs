using UnityEngine;

namespace SaveGamePro.Types
{
	/// <summary>
	/// Converter for Quaternion, stored as four floats in x, y, z, w order.
	/// </summary>
	public class SaveGameTypeQuaternion : SaveGameType
	{
		public SaveGameTypeQuaternion ()
			: base (typeof (Quaternion))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			// Arguments are evaluated left to right, so the four reads land in x, y, z, w as
			// written.
			return new Quaternion (saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>());
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			Quaternion rot = (Quaternion)data;
			saveGameWriter.Write(rot.x);
			saveGameWriter.Write(rot.y);
			saveGameWriter.Write(rot.z);
			saveGameWriter.Write(rot.w);
		}
	}
}
