/*
 * Shows a brief fading save notice: Activate resets both texts to full opacity and shows the
 * object, then Update lowers their alpha each frame until the front text reaches zero and hides it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
public class UISaveFlasher : MonoBehaviour
{

    public UnityEngine.UI.Text _foreText;
    public UnityEngine.UI.Text _backText;
    float _foreColorFadeSpeed = .7f;
    /// <summary>
    /// At 1 per second against 0.7, the back text fades out within one second while the front lasts
    /// about 1.43 seconds.
    /// </summary>
    float _backColorFadeSpeed = 1f;

    public void Activate()
    {
        _foreText.color = new Color(_foreText.color.r, _foreText.color.g, _foreText.color.b, 1f);
        _backText.color = new Color(_backText.color.r, _backText.color.g, _backText.color.b, 1f);
        this.transform.gameObject.SetActive(true);
    }


	void Update () 
    {
        if (_foreText.color.a > 0f)
        {
            _foreText.color = new Color(_foreText.color.r, _foreText.color.g, _foreText.color.b, _foreText.color.a - (Time.deltaTime * _foreColorFadeSpeed));
            _backText.color = new Color(_backText.color.r, _backText.color.g, _backText.color.b, _backText.color.a - (Time.deltaTime * _backColorFadeSpeed));

        }
        else
        {
            this.transform.gameObject.SetActive(false);
        }
	}
}
