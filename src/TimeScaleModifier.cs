/*
 * Its per-frame Update has no body, so it has no effect.
 */
using UnityEngine;

public class TimeScaleModifier : MonoBehaviour {

	void Update () {
	}
}
