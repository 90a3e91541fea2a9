using UnityEngine;

public class AudioSourceStopperTest : MonoBehaviour {

	public bool _requestDebugBreakTrain;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Disables every AudioSource component on active objects. The sources stay attached and can be
	/// re-enabled.
	/// </summary>
	private void DisableAllAudio(){
		AudioSource[] trains = (AudioSource[])GameObject.FindObjectsOfType<AudioSource>();
		foreach(AudioSource train in trains){
			train.enabled = false;
		}
	}

	// Update is called once per frame
	void Update () {
	    
	
	}
}
