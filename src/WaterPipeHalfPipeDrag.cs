using UnityEngine;

/// <summary>
/// Sits on a water pipe's half-pipe spot and says whether a new pipe may be dragged from it.
/// </summary>
public class WaterPipeHalfPipeDrag : MonoBehaviour {
	public bool _canDragFrom;
}
