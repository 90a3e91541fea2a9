/*
 * Each time the object is enabled, plays a randomly chosen clip from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioClipRandomizer : MonoBehaviour {

	public List<AudioClip> _audioPossibilities = new List<AudioClip>();

	void OnEnable () {
		// Integer Random.Range excludes its maximum, so the index stays within 0..Count-1.
		transform.GetComponent<AudioSource>().clip = _audioPossibilities[Random.Range(0,_audioPossibilities.Count)];
		transform.GetComponent<AudioSource>().Play();
	}
}
