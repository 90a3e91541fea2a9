/*
 * On each physics step, swaps the main and normal textures on every child's material between set A
 * and set B.
 */
using UnityEngine;

public class TextureScroll : MonoBehaviour {

	public Texture _texA;
	public Texture _texB;
	public Texture _normA;
	public Texture _normB;

	private float _scrollSpeed = 1f;
	private float _offset = 1f;
	private int _count;

	void FixedUpdate () {
		_count += 1;

		// Even counts use set A and odd counts use set B, so the pair flips every fixed step.
		if (_count%2 == 0) {
			foreach (Transform t in transform) {
				Material mat = t.GetComponent<MeshRenderer>().material;
				mat.SetTexture("_MainTex", _texA);
				mat.SetTexture ("_BumpMap", _normA);
			}
		}

		else {
			foreach (Transform t in transform) {
				Material mat = t.GetComponent<MeshRenderer>().material;
				mat.SetTexture("_MainTex", _texB);
				mat.SetTexture ("_BumpMap", _normB);
			}
		}
	}

}
