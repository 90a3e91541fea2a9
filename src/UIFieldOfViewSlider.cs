/*
 * Applies the slider to the main camera's field of view and saves it under PlayerPrefs
 * "fieldOfView" as a truncated int. AwakeCode restores a saved value; Awake is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFieldOfViewSlider : MonoBehaviour
{
	public void AwakeCode()
	{
		if (PlayerPrefs.HasKey("fieldOfView"))
		{
			this._masterAudioSlider.value = (float)PlayerPrefs.GetInt("fieldOfView");
			Camera.main.fieldOfView = this._masterAudioSlider.value;
		}
	}

	private void Awake()
	{
	}

	public void SetValue()
	{
		Camera.main.fieldOfView = this._masterAudioSlider.value;
		PlayerPrefs.SetInt("fieldOfView", (int)this._masterAudioSlider.value);
		PlayerPrefs.Save();
	}

	public Slider _masterAudioSlider;
}
