/*
 * Saves a WheelCollider's torques, center, friction curves, mass, radius, steering, suspension,
 * damping and trigger flag as one fixed sequence, and loads them back onto an instance in that
 * sequence.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
	public class SaveGameTypeWheelCollider : SaveGameType
	{
		public SaveGameTypeWheelCollider()
			: base(typeof(WheelCollider))
		{
		}

		public override object Read (SaveGameReader saveGameReader)
		{
			// The target comes from SaveGameType.GetOrCreate and is then filled by the
			// two-argument overload, so both read paths share one field order.
			WheelCollider outputObj = SaveGameType.GetOrCreate<WheelCollider>();

			Read (saveGameReader, outputObj);

			return outputObj;
		}

		public override void Read (SaveGameReader saveGameReader, object outputObj)
		{
			WheelCollider wheelCollider = (WheelCollider) outputObj;

			// Each read must match the Write below position for position; swapping or dropping one
			// shifts every later value in the stream.
			wheelCollider.brakeTorque = saveGameReader.Read<float> ();
			wheelCollider.center = saveGameReader.Read<Vector3> ();
			wheelCollider.forceAppPointDistance = saveGameReader.Read<float> ();
			wheelCollider.forwardFriction = saveGameReader.Read<WheelFrictionCurve> ();
			wheelCollider.mass = saveGameReader.Read<float> ();
			wheelCollider.motorTorque = saveGameReader.Read<float> ();
			wheelCollider.radius = saveGameReader.Read<float> ();
			wheelCollider.sidewaysFriction = saveGameReader.Read<WheelFrictionCurve> ();
			wheelCollider.steerAngle = saveGameReader.Read<float> ();
			wheelCollider.suspensionDistance = saveGameReader.Read<float> ();
			wheelCollider.wheelDampingRate = saveGameReader.Read<float> ();
			wheelCollider.isTrigger = saveGameReader.Read<bool> ();

		}

		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			var col = (WheelCollider)data;

			saveGameWriter.Write (col.brakeTorque);
			// Write<T> chooses the handler from the static type, so center is written as a Vector3
			// and the friction curves as WheelFrictionCurve.
			saveGameWriter.Write (col.center);
			saveGameWriter.Write (col.forceAppPointDistance);
			saveGameWriter.Write (col.forwardFriction);
			saveGameWriter.Write (col.mass);
			saveGameWriter.Write (col.motorTorque);
			saveGameWriter.Write (col.radius);
			saveGameWriter.Write (col.sidewaysFriction);
			saveGameWriter.Write (col.steerAngle);
			saveGameWriter.Write (col.suspensionDistance);
			saveGameWriter.Write (col.wheelDampingRate);
			saveGameWriter.Write (col.isTrigger);

		}

	}
}
