/*
 * Shows a dollar amount that drifts upward and fades out, then deactivates itself. StartCashFly
 * sets the text, the colors and which icon is shown, and picks the start position or the faster
 * mouse speeds. After that, Update moves the object every frame. DecayAlpha lowers the alpha of
 * both texts and the active icon until the front text's alpha drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICashFly : MonoBehaviour {

	public Text _foreText;
	public Text _backText;
	public Color _gainColor;
	public Color _gainColorBack;
	public Color _lossColor;
	public Color _lossColorBack;
	public GameObject _electricSymbol;
	public GameObject _plusSymbol;

	private Vector3 _moveUpVector = new Vector3 (0, 8, 0);
	private Vector3 _startPositionRelativeToParent = new Vector3 (0, 0, 0);
	private float _alphaColorDecaySpeed = .3f;

	/// <summary>
	/// Positive amounts use the gain colors and the plus icon. Zero or negative amounts take the
	/// loss branch, which flips the sign so the text never shows a minus: -250 displays as $250
	/// with the electric icon.
	/// </summary>
	public void StartCashFly(int amount, bool mouseCashFly = false)
	{
		if (amount > 0)
		{
			_foreText.text = "$" + amount.ToString ("N0");
			_backText.text = "$" + amount.ToString ("N0");
			_foreText.color = _gainColor;
			_backText.color = _gainColorBack;
			if (_electricSymbol != null)
				_electricSymbol.gameObject.SetActive (false);
			if (_plusSymbol != null)
			{
				// The alpha is reset to opaque white because DecayAlpha may have faded this icon
				// during an earlier fly.
				_plusSymbol.transform.GetComponent<Image> ().color = Color.white;
				_plusSymbol.gameObject.SetActive (true);
			}
		}
		else
		{
			amount = amount * -1;
			_foreText.text = "$" + amount.ToString ("N0");
			_backText.text = "$" + amount.ToString ("N0");
			_foreText.color = _lossColor;
			_backText.color = _lossColorBack;
			if (_plusSymbol != null)
				_plusSymbol.gameObject.SetActive (false);
			if (_electricSymbol != null)
			{
				_electricSymbol.transform.GetComponent<Image> ().color = Color.white;
				_electricSymbol.gameObject.SetActive (true);
			}
		}
		// A normal fly snaps back to the parent's position. A mouse fly keeps the position the
		// caller set, fades about four times faster (1.15 against .3) and rises twice as fast.
		if (!mouseCashFly)
			transform.position = transform.parent.position + _startPositionRelativeToParent;
		else
		{
			_alphaColorDecaySpeed = 1.15f;
			_moveUpVector = new Vector3 (0, 16, 0);
		}
	}

	private void DecayAlpha()
	{
		_foreText.color = new Color (_foreText.color.r, _foreText.color.g, _foreText.color.b, _foreText.color.a - (_alphaColorDecaySpeed * Time.deltaTime));
		// The back text fades 10% faster than the front. At speed .3 and 60 frames per second, the
		// front loses 0.005 alpha per frame and the back loses 0.0055.
		_backText.color = new Color (_backText.color.r, _backText.color.g, _backText.color.b, _backText.color.a - ((_alphaColorDecaySpeed * Time.deltaTime) * 1.1f));
		if (_electricSymbol != null && _electricSymbol.gameObject.activeSelf == true)
		{
			var image = _electricSymbol.transform.GetComponent<Image>();
			image.color = new Color (image.color.r, image.color.g, image.color.b, (image.color.a - (_alphaColorDecaySpeed * Time.deltaTime)));
		}
		if (_plusSymbol != null && _plusSymbol.gameObject.activeSelf == true)
		{
			var image = _plusSymbol.transform.GetComponent<Image>();
			image.color = new Color (image.color.r, image.color.g, image.color.b, (image.color.a - (_alphaColorDecaySpeed * Time.deltaTime)));
		}
	}

	private void Update()
	{
		// The object rises at twice _moveUpVector per second: 16 units per second normally, 32 for
		// a mouse fly.
		transform.position = transform.position + _moveUpVector * Time.deltaTime * 2;
		DecayAlpha ();
		// Hiding the object once the front text is faded makes it inactive again, so the parent
		// can pick it for a later amount.
		if (_foreText.color.a < 0)
			transform.gameObject.SetActive (false);
	}
}
