/*
 * Links a slider to the depth-of-field focus distance of the main camera's post-processing profile
 * and keeps it in PlayerPrefs under "focusDistance". AwakeCode restores a saved value; Awake
 * itself does nothing.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class UIDOFFocusSlider : MonoBehaviour
{
	public void AwakeCode()
	{
		if (PlayerPrefs.HasKey("focusDistance"))
		{
			this._masterAudioSlider.value = (float)PlayerPrefs.GetInt("focusDistance");
			// The settings struct is copied out, changed and assigned back; changing only the copy
			// would leave the profile as it was.
			DepthOfFieldModel.Settings settings = Camera.main.transform.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings;
			settings.focusDistance = this._masterAudioSlider.value;
			Camera.main.transform.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings = settings;
		}
	}

	private void Awake()
	{
	}

	public void SetValue()
	{
		DepthOfFieldModel.Settings settings = Camera.main.transform.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings;
		settings.focusDistance = this._masterAudioSlider.value;
		Camera.main.transform.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings = settings;
		Debug.Log("set value:" + this._masterAudioSlider.value);
		// The value is stored as an int, so a fractional distance is truncated: 3.7 is saved, and
		// later restored, as 3.
		PlayerPrefs.SetInt("focusDistance", (int)this._masterAudioSlider.value);
		PlayerPrefs.Save();
	}

	public Slider _masterAudioSlider;
}
