/*
 * Sits on the main camera so AudioManager can read the master volume slider through it.
 */
using UnityEngine;

public class AudioOptionsReference : MonoBehaviour {

	public UIOptionsAudioSlider _audioSliderReference;
}
