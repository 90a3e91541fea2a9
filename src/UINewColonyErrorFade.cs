/*
 * Shows an error fully opaque for two seconds after it is enabled, then fades text and background
 * and deactivates itself once the background's alpha drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewColonyErrorFade : MonoBehaviour
{
    public Image _backImage;
    public Text _backText;

    private float _initialDisplayTime;
    /// <summary>
    /// Alpha lost per second: the background at 0.8 needs 1.25 s after the hold, so the error hides
    /// about 3.25 s after enabling, the text having faded slightly sooner.
    /// </summary>
    private float _textFadeSpeed = 0.88f;
    private float _backFadespeed = 0.8f;

	// Update is called once per frame
	void Update ()
    {
        _initialDisplayTime -= Time.deltaTime;

        if (_initialDisplayTime < 0)
        {
            _backText.color = new Color(_backText.color.r, _backText.color.g, _backText.color.b, _backText.color.a - Time.deltaTime * _textFadeSpeed);
            _backImage.color = new Color(_backImage.color.r, _backImage.color.g, _backImage.color.b, _backImage.color.a - Time.deltaTime * _backFadespeed);

            if (_backImage.color.a < 0)
            {
                gameObject.transform.gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        // Reset on every enable so the error can be shown again at full opacity.
        _initialDisplayTime = 2.00f;
        _backText.color = new Color(_backText.color.r, _backText.color.g, _backText.color.b, 1.00f);
        _backImage.color = new Color(_backImage.color.r, _backImage.color.g, _backImage.color.b, 1.00f);
    }

    private void OnDisable()
    {
        gameObject.transform.gameObject.SetActive(false);
    }
}
