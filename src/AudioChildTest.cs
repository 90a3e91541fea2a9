/*
 * Flags set in the Inspector trigger one-time actions on every direct child: playing each child's
 * clip, or activating each child.
 */
using UnityEngine;

public class AudioChildTest : MonoBehaviour {

	public bool _playAudioChildren;
	public bool _activateGOChildren;

	void Update () {
		if(_playAudioChildren){
			foreach (Transform t in transform){
				t.GetComponent<AudioSource>().PlayOneShot(t.GetComponent<AudioSource>().clip);
			}
			// Clearing the flag makes each request run once per time it is set.
			_playAudioChildren = false;
		}

		if(_activateGOChildren){
			foreach (Transform t in transform){
				t.gameObject.SetActive(true);
			}
			_activateGOChildren = false;
		}
	}
}
