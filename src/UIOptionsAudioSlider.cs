/*
 * Links a slider to the AudioMixer parameter named by _useString, which is also the PlayerPrefs
 * key. The saved integer, or _myDefaultValue when none is saved, sets the slider, and
 * SetMasterVolumeValue stores it and converts it to a logarithmic mixer level.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class UIOptionsAudioSlider : MonoBehaviour
{
    public AudioMixer _audioMixer;
    public Slider _masterAudioSlider;

    public float _myDefaultValue = 42;
    public string _useString = "EffectMaster_vol";

    /// <summary>
    /// Awake is empty, so slider and mixer are set only when this or SetVolumeFromOutsideClass is
    /// called.
    /// </summary>
    public void AwakeCode()
    {
        Debug.Log("set hereA");
        if (PlayerPrefs.HasKey(_useString) == true)
        {
            _masterAudioSlider.value = PlayerPrefs.GetInt(_useString);
            SetMasterVolumeValue();
        }
        else
        {   
            float vol = 0;
            _audioMixer.GetFloat(_useString, out vol);

            // With nothing saved, the slider starts at _myDefaultValue.
            vol = _myDefaultValue;

            _masterAudioSlider.value = vol;
            SetMasterVolumeValue();
        }
    }

    private void Awake()
    {
    }

    public void SetVolumeFromOutsideClass()
    {
        if (PlayerPrefs.HasKey(_useString) == true)
        {
            _masterAudioSlider.value = PlayerPrefs.GetInt(_useString);
            SetMasterVolumeValue();
        }
        else
        {
            float vol = 0;
            _audioMixer.GetFloat(_useString, out vol);

            vol = _myDefaultValue;

            _masterAudioSlider.value = vol;
            SetMasterVolumeValue();
        }
    }

    public void SetMasterVolumeValue()
    {
        // The slider value is truncated, then mapped: 42 gives 1.6801, log10 0.2253, times 33.22 ≈
        // 7.49; 25 gives about 0; 0 gives log10(0.0001) = -4, about -132.9, the 0.0001 keeping the
        // logarithm finite.
        int intValue = (int) _masterAudioSlider.value;

        PlayerPrefs.SetInt(_useString, intValue);

        float newValue = ((float) intValue)/ 100.00f;

        float adjustment = newValue  * 4.00f + 0.0001f;

        float log10 = Mathf.Log10(adjustment) * 33.22f;


        _audioMixer.SetFloat(_useString, log10);
        Debug.Log(_useString + " " + log10);
    }
}
