/*
 * Scrolls the main texture diagonally on a private copy of its material every physics step.
 */
using UnityEngine;

public class TilingTest : MonoBehaviour {

	public Material _myMat;

	void Awake () {
		// Copying first keeps the offset changes off the shared material asset.
		_myMat = Instantiate(_myMat) as Material;
		transform.GetComponent<MeshRenderer>().material = _myMat;
	}

	void FixedUpdate () {
		_myMat.mainTextureOffset += new Vector2(0.01f, 0.01f);
	}
}
