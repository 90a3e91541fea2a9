using UnityEngine;

namespace SaveGamePro.Types
{
	/// <summary>
	/// Converter for Vector2, stored as two floats in x, y order.
	/// </summary>
	public class SaveGameTypeVector2 : SaveGameType
	{
		public SaveGameTypeVector2 ()
			: base (typeof (Vector2))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			// C# evaluates constructor arguments left to right, so the reads map to x, y.
			return new Vector2 (saveGameReader.Read<float>(),
			                   saveGameReader.Read<float>());
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			Vector2 vec = (Vector2)data;
			saveGameWriter.Write(vec.x);
			saveGameWriter.Write(vec.y);
		}
	}
}
