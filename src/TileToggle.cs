/*
 * Holds a tile's on state, read by mesh combining and land flood-fill, plus links to its four
 * neighbouring fences and tiles.
 */
using UnityEngine;

public class TileToggle : MonoBehaviour {

	public bool _tileOn;
	public TileToggleFence _leftFence;
	public TileToggleFence _rightFence;
	public TileToggleFence _upFence;
	public TileToggleFence _downFence;

	public TileToggle _leftTile;
	public TileToggle _rightTile;
	public TileToggle _upTile;
	public TileToggle _downTile;
}
