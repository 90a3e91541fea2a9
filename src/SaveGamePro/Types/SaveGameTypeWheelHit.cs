/*
 * Saves a WheelHit as a fixed mix of floats and Vector3s: force, forward direction and slip,
 * normal, point, then sideways direction and slip.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
	public class SaveGameTypeWheelHit : SaveGameType
	{
		public SaveGameTypeWheelHit()
			: base(typeof(WheelHit))
		{
		}

		public override object Read (SaveGameReader saveGameReader)
		{
			// Reads must follow Write's sequence exactly; because Vector3s are interleaved among
			// floats, one swap misreads every later field, not just one.
			WheelHit outputObj = new WheelHit ();

			outputObj.force = saveGameReader.Read<float> ();
			outputObj.forwardDir = saveGameReader.Read<Vector3> ();
			outputObj.forwardSlip = saveGameReader.Read<float> ();
			outputObj.normal = saveGameReader.Read<Vector3> ();
			outputObj.point = saveGameReader.Read<Vector3> ();
			outputObj.sidewaysDir = saveGameReader.Read<Vector3> ();
			outputObj.sidewaysSlip = saveGameReader.Read<float> ();

			return outputObj;
		}

		public override void Read (SaveGameReader saveGameReader, object outputObj)
		{
			// This overload consumes the same seven values, so the stream ends at the same
			// position as after the one-argument Read.
			WheelHit wh = (WheelHit) outputObj;

			wh.force = saveGameReader.Read<float> ();
			wh.forwardDir = saveGameReader.Read<Vector3> ();
			wh.forwardSlip = saveGameReader.Read<float> ();
			wh.normal = saveGameReader.Read<Vector3> ();
			wh.point = saveGameReader.Read<Vector3> ();
			wh.sidewaysDir = saveGameReader.Read<Vector3> ();
			wh.sidewaysSlip = saveGameReader.Read<float> ();

		}

		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			var wh = (WheelHit)data;
			
			saveGameWriter.Write (wh.force);
			saveGameWriter.Write (wh.forwardDir);
			saveGameWriter.Write (wh.forwardSlip);
			saveGameWriter.Write (wh.normal);
			saveGameWriter.Write (wh.point);
			saveGameWriter.Write (wh.sidewaysDir);
			saveGameWriter.Write (wh.sidewaysSlip);

		}

	}
}
