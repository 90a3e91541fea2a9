/*
 * Saves a WheelFrictionCurve as five floats (asymptote slip and value, extremum slip and value,
 * then stiffness) and reads them back in that order.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
	public class SaveGameTypeWheelFrictionCurve : SaveGameType
	{
		public SaveGameTypeWheelFrictionCurve()
			: base(typeof(WheelFrictionCurve))
		{
		}

		public override object Read (SaveGameReader saveGameReader)
		{
			// A new curve is filled field by field in Write's order, so the stream position ends
			// just past the five floats.
			WheelFrictionCurve outputObj = new WheelFrictionCurve();

			outputObj.asymptoteSlip = saveGameReader.Read<float> ();
			outputObj.asymptoteValue = saveGameReader.Read<float> ();
			outputObj.extremumSlip = saveGameReader.Read<float> ();
			outputObj.extremumValue = saveGameReader.Read<float> ();
			outputObj.stiffness = saveGameReader.Read<float> ();

			return outputObj;
		}

		public override void Read (SaveGameReader saveGameReader, object outputObj)
		{
			// This overload also consumes the same five floats, so the stream stays aligned for
			// whatever is read next.
			WheelFrictionCurve friction = (WheelFrictionCurve) outputObj;

			friction.asymptoteSlip = saveGameReader.Read<float> ();
			friction.asymptoteValue = saveGameReader.Read<float> ();
			friction.extremumSlip = saveGameReader.Read<float> ();
			friction.extremumValue = saveGameReader.Read<float> ();
			friction.stiffness = saveGameReader.Read<float> ();

		}

		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			var friction = (WheelFrictionCurve)data;
			
			saveGameWriter.Write (friction.asymptoteSlip);
			saveGameWriter.Write (friction.asymptoteValue);
			saveGameWriter.Write (friction.extremumSlip);
			saveGameWriter.Write (friction.extremumValue);
			saveGameWriter.Write (friction.stiffness);

		}

	}
}
