/*
 * Holds a fence's on state, its side fences, its collider and its owning tile.
 */
using UnityEngine;

public class TileToggleFence : MonoBehaviour {

	public bool _on;

	public TileToggleFence _rightFence;
	public TileToggleFence _leftFence;

	public BoxCollider _myCollider;
	public TileToggle _myTile;
}
