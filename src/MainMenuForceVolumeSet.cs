/*
 * On Start, runs the setup code of two audio sliders, _slider first and then _slider2.
 */
using UnityEngine;

public class MainMenuForceVolumeSet : MonoBehaviour
{
	public UIOptionsAudioSlider _slider;
	public UIOptionsAudioSlider _slider2;
	// Use this for initialization
	void Start ()
	{
		_slider.AwakeCode ();
		_slider2.AwakeCode ();
	}
}
